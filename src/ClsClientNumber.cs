/*
 * Keeps a hospital's departments as WELDETECPaths rows, each filed under a client number, and
 * hands them to service callers through the ClientList and RemoveList data contracts. Each method
 * opens and disposes its own WELDETECEntities context, so no state carries over between calls.
 * Both writing methods turn a SaveChanges exception into a false result.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace SelmeLor
{
    /// <summary>
    /// A hospital's departments and their client numbers, kept in the WELDETECPaths table.
    /// </summary>
    public class ClsClientNumber
    {
        /// <summary>
        /// Written to WELDETECPath.Status for each new department; ClsDB's master lists filter on
        /// the same column.
        /// </summary>
        public const int Active = 1;

        /// <summary>
        /// Adds an active department to the hospital under the next client number free in all hospitals.
        /// </summary>
        public bool Insert_department(int HospitalID, string Dept)
        {
            using (WELDETECEntities db = new WELDETECEntities())
            {
                Hospital hospital = db.Hospitals.SingleOrDefault(x => x.HospitalID == HospitalID);
                // An unknown HospitalID adds nothing and returns false before any client number is
                // chosen.
                if (hospital == null) return false;
                List<string> used = db.WELDETECPaths.Select(x => x.ClientNumber).ToList();
                // Starts one past the count of stored numbers and steps up until the text is
                // unused in any hospital: with "1", "2", "4" stored it tries 4, finds it taken and
                // picks 5. Numbers are compared as strings, so a stored "05" does not block 5.
                int next = used.Count + 1;
                while (used.Contains(next.ToString())) next++;
                db.WELDETECPaths.Add(new WELDETECPath
                {
                    HospitalID = HospitalID,
                    Hospital = hospital.HospitalName,
                    ClientNumber = next.ToString(),
                    Department = Dept,
                    Status = Active
                });
                try
                {
                    db.SaveChanges();
                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns every department of the hospital whatever its Status, and an empty list for an
        /// unknown hospital.
        /// </summary>
        public List<ClientList> GetClients(int HospitalID)
        {
            using (WELDETECEntities db = new WELDETECEntities())
            {
                return db.WELDETECPaths.Where(x => x.HospitalID == HospitalID)
                    .Select(x => new ClientList { ClientNumber = x.ClientNumber, Department = x.Department }).ToList();
            }
        }

        public bool RemoveClient(List<RemoveList> RmList)
        {
            using (WELDETECEntities db = new WELDETECEntities())
            {
                // Each entry removes all rows matching both its hospital and its client number. An
                // entry that matches nothing is skipped, and an empty list still reaches
                // SaveChanges and returns true.
                foreach (RemoveList item in RmList)
                {
                    db.WELDETECPaths.RemoveRange(db.WELDETECPaths.Where(x => x.HospitalID == item.HospitalID && x.ClientNumber == item.ClientNumber));
                }
                try
                {
                    db.SaveChanges();
                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }
    }

    [DataContract]
    public class ClientList
    {
        string _ClientNumber;
        string _Department;

        [DataMember]
        public string ClientNumber
        {
            get { return _ClientNumber; }
            set { _ClientNumber = value; }
        }

        [DataMember]
        public string Department
        {
            get { return _Department; }
            set { _Department = value; }
        }
    }

    [DataContract]
    public class RemoveList
    {
        int _HospitalID;
        string _ClientNumber;

        [DataMember]
        public int HospitalID
        {
            get { return _HospitalID; }
            set { _HospitalID = value; }
        }

        [DataMember]
        public string ClientNumber
        {
            get { return _ClientNumber; }
            set { _ClientNumber = value; }
        }
    }
}
