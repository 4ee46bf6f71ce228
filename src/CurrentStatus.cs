/*
 * Defines five small data contracts for service replies: file and minute totals with finished and
 * pending counts, a three-way status count, two id/name pairs and a single status code. Each is a
 * set of pass-through properties over private fields. Only the [DataMember] properties belong to
 * the contract, so the backing fields themselves are never serialized by name.
 */
using System.Runtime.Serialization;

namespace SelmeLor
{
    [DataContract]
    public class ClientSummary
    {
        /// <summary>
        /// TotalFiles is not derived from Finished and Pending, and nothing here keeps it equal to
        /// their sum.
        /// </summary>
        int _TotalFiles;
        int _TotalMinutes;
        int _Finished;
        int _Pending;

        [DataMember]
        public int TotalFiles
        {
            get { return _TotalFiles; }
            set { _TotalFiles = value; }
        }

        [DataMember]
        public int TotalMinutes
        {
            get { return _TotalMinutes; }
            set { _TotalMinutes = value; }
        }

        [DataMember]
        public int Finished
        {
            get { return _Finished; }
            set { _Finished = value; }
        }

        [DataMember]
        public int Pending
        {
            get { return _Pending; }
            set { _Pending = value; }
        }
    }

    [DataContract]
    public class FrStautsSummary
    {
        int _Pending;
        int _Finished;
        int _Processing;

        [DataMember]
        public int Pending
        {
            get { return _Pending; }
            set { _Pending = value; }
        }

        [DataMember]
        public int Finished
        {
            get { return _Finished; }
            set { _Finished = value; }
        }

        [DataMember]
        public int Processing
        {
            get { return _Processing; }
            set { _Processing = value; }
        }
    }

    [DataContract]
    public class FrDepartment
    {
        /// <summary>
        /// FrDepartment keys its ID as a string, while FrHospital below uses an int ID, so the two
        /// ids are not interchangeable.
        /// </summary>
        string _ID;
        string _Department;

        [DataMember]
        public string ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        [DataMember]
        public string Department
        {
            get { return _Department; }
            set { _Department = value; }
        }
    }

    [DataContract]
    public class FrHospital
    {
        int _ID;
        string _Hospital;

        [DataMember]
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        [DataMember]
        public string Hospital
        {
            get { return _Hospital; }
            set { _Hospital = value; }
        }
    }

    [DataContract]
    public class FrUpdate
    {
        /// <summary>
        /// Status is 0 when never set, so a reply with no status assigned cannot be told apart from
        /// one that explicitly carries 0.
        /// </summary>
        int _Status;

        [DataMember]
        public int Status
        {
            get { return _Status; }
            set { _Status = value; }
        }
    }
}
