using System;

namespace SelmeLor
{
    // Minutes of audio a home transcriptionist takes on one day
    public class HTLimitMinute
    {
        public int ID { get; set; }
        public DateTime? Date { get; set; }
        public int? UserID { get; set; }
        public int? Minutes { get; set; }
    }
}
