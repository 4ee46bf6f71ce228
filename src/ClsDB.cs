/*
 * Reads ready tasks, active FR-role users and an FR line-count report from the WELDETECEntities
 * context. Each method opens its own context in a using block, so calls share no state and results
 * are fully loaded before the context is disposed. Queries select only the needed columns into
 * anonymous types, load them into memory, then copy them into the returned model lists.
 */
namespace SelmeLor
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    
    public partial class ClsDB
    {
        public List<ActiveTask> GetActiveTasks()
        {
            List<ActiveTask> activetaskmodel = new List<ActiveTask>();
            using (WELDETECEntities c = new WELDETECEntities())
            {
                // Rows with a null status never equal the constant, so the later status.Value only
                // sees matched rows.
                var tasks = c.Tasks.Where(x => x.status == ClsConstClass.Status_Ready)
                    .Select(p => new
                    {
                        p.TaskID,
                        p.status
                    }).ToList().Select(x => new ActiveTask
                    {
                        TaskId = x.TaskID,
                        Status = x.status.Value
                    }).ToList();

                activetaskmodel = tasks;

            }

            return activetaskmodel;
        }


        public List<FRUsers> GetFRUsers()
        {
            List<FRUsers> users = new List<FRUsers>();
            using (WELDETECEntities c = new WELDETECEntities())
            {

                // Only users with the FR role and Status 0 are returned, as ID and name pairs.
                var frUsers = c.Users.Where(x => x.Role == ClsConstClass.FR && x.Status == 0)
                    .Select(p => new
                    {
                        p.ID,
                        p.Name
                    }).ToList().Select(x => new FRUsers
                    {
                        UserID = x.ID,
                        Name = x.Name
                    }).ToList();

                users = frUsers;
            }

            return users;
        }

        public List<FrReport> GetFRReport(int UserID, DateTime DtFrom, DateTime DtTo)
        {
            List<FrReport> FRReport = new List<FrReport>();
            using (WELDETECEntities c = new WELDETECEntities())
            {
                // The inner join on FR equal to user ID drops workflow rows with no FR assigned.
                // AsEnumerable makes the date filter and formatting run in memory over every
                // joined row. A null FRDate fails both comparisons, so the DateTime cast only sees
                // dated rows. Both bounds are inclusive and include the time of day.
                var rows = c.InhouseWorkFlows.Join(c.Users, x => (int?)x.FR, x => x.ID, (i, u) => new
                {
                    i.TaskID,
                    i.FileName,
                    u.Name,
                    i.FR,
                    i.FRDate,
                    i.FRLC
                })
                    .AsEnumerable()
                    .Where(q => q.FRDate >= DtFrom && q.FRDate <= DtTo)
                    .Select(q => new { q.TaskID, q.FileName, q.Name, q.FR, DateStr = ((DateTime)q.FRDate).ToString("dd/MM/yyyy"), q.FRLC })
                    .ToList();
                // UserID 0 means no user filter; any other value keeps only rows whose FR equals
                // it.
                if (UserID == 0)
                    FRReport = rows.Select(x => new FrReport
                    {
                        TaskID = x.TaskID.Value,
                        FileName = x.FileName,
                        User = x.Name,
                        Date = x.DateStr,
                        Linecount = x.FRLC.Value,
                    }).ToList();

                else
                {
                   // The user filter runs on rows already in memory, not in the database.
                   var userRows = rows.Where(p => p.FR == UserID).Select(p => new { p.TaskID, p.FileName, p.Name, p.DateStr, p.FRLC }).ToList();
                    FRReport = userRows.Select(x => new FrReport
                    {
                        TaskID = x.TaskID.Value,
                        FileName = x.FileName,
                        User = x.Name,
                        Date = x.DateStr,
                        Linecount = x.FRLC.Value,
                    }).ToList();
                }
                return FRReport;
            }
        }

        
    }
}
