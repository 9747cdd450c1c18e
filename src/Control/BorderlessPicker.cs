using Xamarin.Forms;

namespace GarbeRo.Control
{
    /// <summary>
    /// Adds no members to Picker; only the type sets it apart.
    /// </summary>
    public class BorderlessPicker:Picker
    {
        public BorderlessPicker()
        {
        }
    }

    /// <summary>
    /// Local patient item with admissonID spelled as shown. It is a different class from
    /// GarbeRo.Models.PatientList.
    /// </summary>
    public class PatientList
    {
        private string _admissonID;

        public string admissonID
        {
            get { return _admissonID; }
            set { _admissonID = value; }
        }

        private string _patientName;

        public string patientName
        {
            get { return _patientName; }
            set { _patientName = value; }
        }

        private string _dob;

        public string dob
        {
            get { return _dob; }
            set { _dob = value; }
        }

    }
}
