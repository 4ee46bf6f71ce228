/*
 * Counts workflow records by processing stage for a date range and returns the counts as a
 * one-item list. Records are filtered by date and optionally by hospital, joined to their tasks,
 * loaded once, and then counted in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Data.Entity.Core.Objects;

namespace SelmeLor
{
    public partial class ClsDB
    {
        #region GetSummary
        public List<OverviewSummary> GetSummary(int HospitalID,DateTime DtFrom,DateTime DtTo)
        {
            WELDETECEntities db = new WELDETECEntities();
            List<OverviewSummary> lstSummary = new List<OverviewSummary>();
            OverviewSummary Obj = new OverviewSummary();
            // Both dates are passed through ClsConstClass helpers before filtering, and the bounds
            // are inclusive.
            var DtStart = ClsConstClass.AbsoluteStart(DtFrom);
            var DtEnd = ClsConstClass.AbsoluteEnd(DtTo);
            System.Linq.IQueryable<InhouseWorkFlow> WorkFlow;
            // A HospitalID of 0 selects records from every hospital.
            if (HospitalID == 0)
            {
                WorkFlow = db.InhouseWorkFlows.Where(x => x.Date >= DtStart && x.Date <= DtEnd);

            }
            else
            {
                WorkFlow = db.InhouseWorkFlows.Where(x => x.HospitalID == HospitalID && x.Date >= DtStart && x.Date <= DtEnd);
            }
            // This is an inner join, so a workflow row without a matching Task is left out of
            // every count. ToList runs the query once, and each count below works on that loaded
            // list.
            var list = WorkFlow.Join(db.Tasks, I => I.TaskID, K => K.TaskID, (I, T) => new
            {
                I.TaskID,
                I.HospitalID,
                I.WorkStatus,
                I.Inuse,
                I.Allotted,
                I.OutSourced,
                I.HomeTrans,
                T.status
            }).ToList();
            Obj.Uploaded_Files = list.Where(x => x.Inuse == 0 && x.Allotted == 0 && x.OutSourced == 0 && x.HomeTrans == 0 && x.WorkStatus == ClsConstClass.ReadyFor_MLS).Count();
            // Uses the same conditions as Uploaded_Files.
            var Filesin = list.Where(x => x.Inuse == 0 && x.Allotted == 0 && x.OutSourced == 0 && x.HomeTrans == 0 && x.WorkStatus == ClsConstClass.ReadyFor_MLS).Count();
            var Filesout = list.Where(x => x.WorkStatus != ClsConstClass.ReadyFor_FR && x.status != ClsConstClass.Status_Complete).Count();
            // Only the size of the difference is kept: with Filesin 3 and Filesout 5, Files is -2,
            // which becomes 2.
            var Files = Filesin - Filesout;
            if (Files < 0)
            {
                Files *= -1;
            }
            Obj.Files_in_Transcription = Files;
            Obj.Files_in_FR = list.Where(x => x.WorkStatus == ClsConstClass.ReadyFor_FR).Count();
            Obj.Files_Completed_Awaiting_Download = list.Where(x => x.status == ClsConstClass.Status_Ready).Count();
            Obj.Files_Completed = list.Where(x => x.status == ClsConstClass.Status_Complete).Count();
            // The returned list always holds exactly one summary.
            lstSummary.Add(Obj);
            return lstSummary;
        }
        #endregion  
    }
}
