/*
 * Keeps one record of values as get/set properties over private fields, with DateTime from System
 * as the only imported type; most property names start lower-case and wrap underscore-prefixed
 * fields.
 */
using System;

namespace SelmeLor
{
    // Tasks Table
    public class Task
    {
        private long taskId;
        private int? hospitalID;
        private DateTime? _date;
        private string _clientNumber;
        private string _fileName;
        /// <summary>
        /// fileSize is long?, so sizes above the int range of about 2.1 billion fit without
        /// overflow.
        /// </summary>
        private long? _fileSize;
        private string _department;
        private string _message;
        /// <summary>
        /// uploadStatus and downloadStatus differ from the properties uploadstatus and
        /// downloadstatus only by letter case; C# treats them as distinct names, so each property
        /// reads and writes its own field.
        /// </summary>
        private int? uploadStatus;
        private int? _uploadRetryCount;
        private int? downloadStatus;
        private int? _downloadRetryCount;
        private int? _status;
        public long TaskID { get => taskId; set => taskId = value; }
        public int? HospitalID { get => hospitalID; set => hospitalID = value; }
        public DateTime? date { get => _date; set => _date = value; }
        public string clientNumber { get => _clientNumber; set => _clientNumber = value; }
        public string fileName { get => _fileName; set => _fileName = value; }
        public long? fileSize { get => _fileSize; set => _fileSize = value; }
        public string department { get => _department; set => _department = value; }
        public string message { get => _message; set => _message = value; }
        public int? uploadstatus { get => uploadStatus; set => uploadStatus = value; }
        public int? uploadRetryCount { get => _uploadRetryCount; set => _uploadRetryCount = value; }
        public int? downloadstatus { get => downloadStatus; set => downloadStatus = value; }
        public int? downloadRetryCount { get => _downloadRetryCount; set => _downloadRetryCount = value; }
        public int? status { get => _status; set => _status = value; }
    }
}
