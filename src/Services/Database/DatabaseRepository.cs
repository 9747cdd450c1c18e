/*
 * Keeps added patients in a local SQLite table through one async connection opened on the given
 * path. The constructor creates the AddPatientDB table. After that, rows can be inserted, updated
 * or deleted by admission ID, cleared, or read back in full.
 */
using GarbeRo.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace GarbeRo.Services.Database
{
    public class DatabaseRepository
    {
        readonly SQLite.SQLiteAsyncConnection conn;

        public DatabaseRepository(string dbPath)
        {
            conn = new SQLite.SQLiteAsyncConnection(dbPath);
            // Wait blocks the constructor until the table exists, and any failure surfaces wrapped
            // in an AggregateException.
            conn.CreateTableAsync<AddPatientDB>().Wait();
        }

        /// <summary>
        /// Each call inserts a new row; AddPatientDB declares no key, so adding the same admission
        /// ID twice gives two rows.
        /// </summary>
        public async Task confirmAddUser(string _patientName, string _dob, string _gender, string _admissionId,int _payerId, DateTime _date)
        {

            AddPatientDB data = new AddPatientDB
            {
                patientName = _patientName,
                dob = _dob,
                admissionId = _admissionId,
                gender = _gender,
                date = _date,
                payerId = _payerId
            };

            await conn.InsertAsync(data);
        }

        /// <summary>
        /// Updates every row with this admission ID; the payer ID and other rows stay as they are.
        /// </summary>
        public async Task updatePatient(string _patientName, string _dob, string _gender, string _admissionId, DateTime _date)
        {
            await conn.ExecuteAsync("UPDATE AddPatientDB SET patientName = ?, dob = ?, gender = ?, date = ? WHERE admissionId = ?",
                _patientName, _dob, _gender, _date, _admissionId);
        }

        public async Task deletePatient(string _admissonId)
        {
            try
            {
                 // Removes every row whose admission ID equals the argument; if none match,
                 // nothing is deleted.
                 await conn.Table<AddPatientDB>().DeleteAsync(s => s.admissionId == _admissonId);
            }
            catch (Exception)
            {

            }
           
        }

        public async Task DeleteAllPatient()
        {
            await conn.DeleteAllAsync<AddPatientDB>();
        }

        public async Task<List<AddPatientDB>> FetchAllPAtientList()
        {
            return await conn.Table<AddPatientDB>().ToListAsync();
        }
    }
}
