/*
 * Holds one UrgentFile record as plain get-set properties over private fields, with no checks. ID
 * is a plain int and reads 0 until set, while TaskID, ClientNumber, Date and Status read null.
 */
using System;

namespace SelmeLor
{
    public class UrgentFile
    {
        int _ID;

        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        long? _TaskID;

        public long? TaskID
        {
            get { return _TaskID; }
            set { _TaskID = value; }
        }
        string _ClientNumber;

        public string ClientNumber
        {
            get { return _ClientNumber; }
            set { _ClientNumber = value; }
        }
        DateTime? _Date;

        public DateTime? Date
        {
            get { return _Date; }
            set { _Date = value; }
        }
        int? _Status;

        public int? Status
        {
            get { return _Status; }
            set { _Status = value; }
        }

    }
}
