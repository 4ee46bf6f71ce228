/*
 * Hospital row; ClsClientNumber copies HospitalName into each WELDETECPaths row it adds for the
 * hospital.
 */
namespace SelmeLor
{
    // Hospital table
    public class Hospital
    {
        public int HospitalID { get; set; }
        public string HospitalName { get; set; }
    }
}
