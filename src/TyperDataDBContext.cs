/*
 * Loads every row of the TasksList view through an ADO.NET provider picked by the provider name of
 * the TyperDataDBContext connection string, and turns each row into a TasksList object whose value
 * columns are nullable. The first access of the TasksList property runs the query and keeps the
 * rows in the instance, so every later access, and every LINQ query on it, works on that in-memory
 * list and never sees rows changed since.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Common;
using System.Linq;
using WELDETEC.DB.Models;

namespace WELDETEC.DB
{
    /// <summary>
    /// Read-only access to the TasksList view of the workflow database, named by the
    /// TyperDataDBContext connection string. Each instance reads the view once.
    /// </summary>
    public class TyperDataDBContext
    {
        /// <summary>
        /// Looked up once for the type. If the configuration has no entry of this name, Setting is
        /// null and the first read fails on Setting.ProviderName.
        /// </summary>
        private static readonly ConnectionStringSettings Setting = ConfigurationManager.ConnectionStrings["TyperDataDBContext"];
        /// <summary>
        /// Stays null until the first access of TasksList. An empty view leaves an empty list here,
        /// not null, so the view is not queried again.
        /// </summary>
        private List<TasksList> _TasksList;

        public IQueryable<TasksList> TasksList
        {
            get
            {
                if (_TasksList == null) _TasksList = Read();
                // AsQueryable over a List gives LINQ to Objects, so filters built on this property
                // run in memory.
                return _TasksList.AsQueryable();
            }
        }

        private static List<TasksList> Read()
        {
            List<TasksList> rows = new List<TasksList>();
            // The provider factory comes from the ProviderName of the setting, so this code does
            // not depend on one database engine. The using blocks close the reader, command and
            // connection even when mapping a row throws.
            using (DbConnection con = DbProviderFactories.GetFactory(Setting.ProviderName).CreateConnection())
            {
                con.ConnectionString = Setting.ConnectionString;
                con.Open();
                using (DbCommand cmd = con.CreateCommand())
                {
                    cmd.CommandText = "SELECT * FROM TasksList";
                    using (DbDataReader rd = cmd.ExecuteReader())
                    {
                        while (rd.Read())
                        {
                            // Columns are read by name, so their order in the view does not
                            // matter. `as string` yields null both for DBNull and for a value that
                            // is not a string, such as a DOB column stored as a date.
                            rows.Add(new TasksList
                            {
                                TaskID = Get<long>(rd, "TaskID"),
                                InUse = Get<int>(rd, "InUse"),
                                Allotted = Get<int>(rd, "Allotted"),
                                Outsourced = Get<int>(rd, "Outsourced"),
                                HomeTrans = Get<int>(rd, "HomeTrans"),
                                WorkStatus = Get<int>(rd, "WorkStatus"),
                                HospitalID = Get<int>(rd, "HospitalID"),
                                ClientNumber = rd["ClientNumber"] as string,
                                Hospital = rd["Hospital"] as string,
                                Department = rd["Department"] as string,
                                FileName = rd["FileName"] as string,
                                DictatorInitials = rd["DictatorInitials"] as string,
                                PatientName = rd["PatientName"] as string,
                                MRN = rd["MRN"] as string,
                                DOB = rd["DOB"] as string,
                                EnteredDate = Get<DateTime>(rd, "EnteredDate"),
                                DateCreated = Get<DateTime>(rd, "DateCreated"),
                                Duration = Get<int>(rd, "Duration"),
                                QCLC = Get<decimal>(rd, "QCLC")
                            });
                        }
                    }
                }
            }
            return rows;
        }

        /// <summary>
        /// Turns one column into a nullable struct: DBNull or null gives null. Any other value goes
        /// through Convert.ChangeType, so an int 5 read for TaskID becomes 5L. A value that cannot
        /// be converted, such as a number above int.MaxValue for an int field, throws and ends the
        /// whole read.
        /// </summary>
        private static T? Get<T>(DbDataReader Reader, string Column) where T : struct
        {
            object value = Reader[Column];
            if (value == null || value == DBNull.Value) return null;
            return (T)Convert.ChangeType(value, typeof(T));
        }
    }
}

namespace WELDETEC.DB.Models
{
    /// <summary>
    /// One row of the TasksList view: a workflow file with its hospital and department.
    /// </summary>
    public class TasksList
    {
        public long? TaskID { get; set; }
        public int? InUse { get; set; }
        public int? Allotted { get; set; }
        public int? Outsourced { get; set; }
        public int? HomeTrans { get; set; }
        public int? WorkStatus { get; set; }
        public int? HospitalID { get; set; }
        public string ClientNumber { get; set; }
        public string Hospital { get; set; }
        public string Department { get; set; }
        public string FileName { get; set; }
        public string DictatorInitials { get; set; }
        public string PatientName { get; set; }
        public string MRN { get; set; }
        public string DOB { get; set; }
        public DateTime? EnteredDate { get; set; }
        public DateTime? DateCreated { get; set; }
        public int? Duration { get; set; }
        public decimal? QCLC { get; set; }
    }
}
