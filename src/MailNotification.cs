/*
 * Holds one mail-notification record as a plain data object with no behaviour: each property reads
 * and writes its own backing field without checks.
 */
namespace SelmeLor { 
    
    public class MailNotification {
        
        private long _id;
        
        /// <summary>
        /// TaskID, Date and Status are nullable, so a record can exist with any of them unset,
        /// while ID is a plain long that reads 0 until set.
        /// </summary>
        private System.Nullable<long> _taskID;
        
        private string _clientNumber;
        
        private System.Nullable<System.DateTime> _date;
        
        private System.Nullable<int> _status;


        public long ID
        {
            get { return _id; }
            set { _id = value; }
        }
        

        public System.Nullable<long> TaskID
        {
            get { return _taskID; }
            set { _taskID = value; }
        }

        public string ClientNumber
        {
            get { return _clientNumber; }
            set { _clientNumber = value; }
        }

        public System.Nullable<System.DateTime> Date
        {
            get { return _date; }
            set { _date = value; }
        }

        public System.Nullable<int> Status
        {
            get { return _status; }
            set { _status = value; }
        }
    }
}
