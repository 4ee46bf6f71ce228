/*
 * Defines two data contracts: a hospital id/name pair, and a folder record tying a hospital to a
 * client number, department, folder name, password text and status code. Both use pass-through
 * properties with no checks. Every member, the Password string included, is a [DataMember] and so
 * goes out with each serialized instance.
 */
using System.Runtime.Serialization;

namespace SelmeLor
{
    [DataContract]
    public class HospitalList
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
    public class WELDETECPathList
    {
        int _ID;
        /// <summary>
        /// HospitalID and the Hospital name are stored side by side and never checked against each
        /// other, so they can disagree.
        /// </summary>
        int _HospitalID;
        string _Hospital;
        string _ClientNumber;
        string _Department;
        string _FolderName;
        string _Password;
        /// <summary>
        /// Status is a plain int that defaults to 0; no values for it are defined here.
        /// </summary>
        int _Status;

        [DataMember]
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        [DataMember]
        public int HospitalID
        {
            get { return _HospitalID; }
            set { _HospitalID = value; }
        }

        [DataMember]
        public string Hospital
        {
            get { return _Hospital; }
            set { _Hospital = value; }
        }

        [DataMember]
        public string ClientNumber
        {
            get { return _ClientNumber; }
            set { _ClientNumber = value; }
        }

        [DataMember]
        public string Department
        {
            get { return _Department; }
            set { _Department = value; }
        }

        [DataMember]
        public string FolderName
        {
            get { return _FolderName; }
            set { _FolderName = value; }
        }

        [DataMember]
        public string Password
        {
            get { return _Password; }
            set { _Password = value; }
        }

        [DataMember]
        public int Status
        {
            get { return _Status; }
            set { _Status = value; }
        }
    }
}
