using System;

namespace SelmeLor
{
    /// <summary>
    /// A workflow file offered for automatic home transcription allotment.
    /// </summary>
    public class AutoallotHTList
    {
        public int InHouseID { get; set; }
        public long? TaskID { get; set; }
        public DateTime? Date { get; set; }
        public string Folder { get; set; }
        public string FileName { get; set; }
        public int Duration { get; set; }
        public int? Priority { get; set; }
    }
}
