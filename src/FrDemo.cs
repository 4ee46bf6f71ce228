/*
 * Carries a patient's name, DOB, MRN and dictator initials as strings plus a decimal LC value as a
 * data contract; it has the same members as HTDemo, but the two are separate types and cannot
 * stand in for each other.
 */
using System.Runtime.Serialization;

namespace SelmeLor
{
    [DataContract]
    public class FrDemo
    {
        string _PatientName;
        string _DOB;
        string _MRN;
        string _DictatorInitials;
        /// <summary>
        /// LC stays 0 unless a caller sets it.
        /// </summary>
        decimal _LC;

        [DataMember]
        public string PatientName
        {
            get { return _PatientName; }
            set { _PatientName = value; }
        }

        [DataMember]
        public string DOB
        {
            get { return _DOB; }
            set { _DOB = value; }
        }

        [DataMember]
        public string MRN
        {
            get { return _MRN; }
            set { _MRN = value; }
        }

        [DataMember]
        public string DictatorInitials
        {
            get { return _DictatorInitials; }
            set { _DictatorInitials = value; }
        }

        [DataMember]
        public decimal LC
        {
            get { return _LC; }
            set { _LC = value; }
        }
    }
}
