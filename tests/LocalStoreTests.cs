/*
 * Checks the app's DatabaseRepository on its own against a new database file named by a GUID in
 * the temp folder: two patients are added, one updated, one deleted by admission ID, then
 * DeleteAllPatient empties the table.
 */
using GarbeRo.Services.Database;
using Xunit;

namespace GarbeRo.Tests
{
    public class LocalStoreTests
    {
        [Fact]
        public async Task SavesListsUpdatesAndDeletesPatients()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db3");
            var repository = new DatabaseRepository(path);
            await repository.confirmAddUser("John Smith", "03/15/1948", "Male", "A1001", 501, new DateTime(2026, 1, 2));
            await repository.confirmAddUser("Mary Johnson", "11/02/1952", "Female", "A1002", 502, new DateTime(2026, 1, 3));

            // updatePatient finds the row by admission ID and changes name, birth date, gender and
            // date, leaving payer 501 as added.
            await repository.updatePatient("John Smyth", "03/16/1948", "Female", "A1001", new DateTime(2026, 2, 1));
            var patients = await repository.FetchAllPAtientList();
            var john = patients.Single(p => p.admissionId == "A1001");
            Assert.Equal(("John Smyth", "03/16/1948", "Female", 501, new DateTime(2026, 2, 1)), (john.patientName, john.dob, john.gender, john.payerId, john.date));
            Assert.Equal("Mary Johnson", patients.Single(p => p.admissionId == "A1002").patientName);

            await repository.deletePatient("A1002");
            Assert.Equal(new[] { "A1001" }, (await repository.FetchAllPAtientList()).Select(p => p.admissionId));
            await repository.DeleteAllPatient();
            Assert.Empty(await repository.FetchAllPAtientList());
        }
    }
}
