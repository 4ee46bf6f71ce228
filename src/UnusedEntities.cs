namespace SelmeLor
{
    // Tables of the database that the service maps but does not read.
    public class Client
    {
        public int ID { get; set; }
    }

    public class Department
    {
        public int ID { get; set; }
    }

    public class FR
    {
        public int ID { get; set; }
    }

    public class InhouseTask
    {
        public int ID { get; set; }
    }

    public class AudioScrutiny
    {
        public int ID { get; set; }
    }

    public class AudioScrutinyData
    {
        public int ID { get; set; }
    }

    public class Email
    {
        public int ID { get; set; }
    }
}
