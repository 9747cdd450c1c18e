/*
 * Row type for the local patient table that DatabaseRepository creates, holding name, birth date,
 * gender, admission ID, payer ID and a date.
 */
using System;
using System.ComponentModel;

namespace GarbeRo.Services.Database
{
    public class AddPatientDB : INotifyPropertyChanged
    {
        public string patientName { get; set; }
        public string dob { get; set; }
        public string gender { get; set; }
        public string admissionId { get; set; }
        public int payerId { get; set; }
        public DateTime date { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
