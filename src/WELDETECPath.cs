/*
 * Carries a hospital, client number, department, folder name, password, status and contact names
 * for one entry as plain settable properties, with no validation or conversion.
 */
namespace SelmeLor
{
    
    
    public class WELDETECPath
    {
        
        private int _id;
        
        private System.Nullable<int> _hospitalID;
        
        private string _hospital;
        
        private string _clientNumber;
        
        private string _department;

        private string _folderName;

        private string _password;

        /// <summary>
        /// HospitalID, Status and SendMail are nullable ints, so an unset value reads as null
        /// rather than 0, while ID is a plain int that reads 0 until set.
        /// </summary>
        private System.Nullable<int> _status;

        private string _doctor;

        private string _secretary;

        /// <summary>
        /// SendMail is an int rather than a bool, so any integer value is accepted here; which
        /// values mean what is decided by the code that reads it.
        /// </summary>
        private System.Nullable<int> _sendMail;


        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }


        public System.Nullable<int> HospitalID
        {
            get { return _hospitalID; }
            set { _hospitalID = value; }
        }

        public string Hospital
        {
            get { return _hospital; }
            set { _hospital = value; }
        }

        public string ClientNumber
        {
            get { return _clientNumber; }
            set { _clientNumber = value; }
        }

        public string Department
        {
            get { return _department; }
            set { _department = value; }
        }

        public string FolderName
        {
            get { return _folderName; }
            set { _folderName = value; }
        }

        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        public System.Nullable<int> Status
        {
            get { return _status; }
            set { _status = value; }
        }


        public string Doctor
        {
            get { return _doctor; }
            set { _doctor = value; }
        }

        public string Secretary
        {
            get { return _secretary; }
            set { _secretary = value; }
        }

        public System.Nullable<int> SendMail
        {
            get { return _sendMail; }
            set { _sendMail = value; }
        }
    }
}
