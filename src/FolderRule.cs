namespace SelmeLor
{
    // Dictator folder rule: the folder of a dictator's initials at a hospital and client number
    public class FolderRule
    {
        public int ID { get; set; }
        public string Initials { get; set; }
        public int? HospitalID { get; set; }
        public string ClientNo { get; set; }
        public string Folder { get; set; }
    }
}
