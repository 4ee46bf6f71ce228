/*
 * Records one log entry: a user id, an IP string, a time, and type and status codes, each behind a
 * get-set property over a private field.
 */
using System;

namespace SelmeLor
{
    /// <summary>
    /// User log class
    /// </summary>
    public class UserLog
    {
        /// <summary>
        /// Only ID is non-nullable, so it reads 0 until assigned, while the other members read
        /// null.
        /// </summary>
        int _ID;

        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        int? _UserID;

        public int? UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }
        string _IP;

        public string IP
        {
            get { return _IP; }
            set { _IP = value; }
        }
        DateTime? _Time;

        public DateTime? Time
        {
            get { return _Time; }
            set { _Time = value; }
        }
        int? _Type;

        public int? Type
        {
            get { return _Type; }
            set { _Type = value; }
        }
        int? _Status;

        public int? Status
        {
            get { return _Status; }
            set { _Status = value; }
        }

    }
}
