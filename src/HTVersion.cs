namespace SelmeLor
{
    // Current version of the home transcription client
    public class HTVersion
    {
        public int ID { get; set; }
        public int? CurrentVersion { get; set; }
    }
}
