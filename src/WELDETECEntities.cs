/*
 * Exposes the database tables as EF6 DbSet properties on a DbContext whose model comes from
 * existing metadata rather than from Code First. The constructor reads the named connection
 * string, and queries and saves then go through the sets below, such as InhouseWorkFlows for
 * InhouseWorkFlow rows. Because OnModelCreating throws, the context works only when that
 * connection string supplies the model.
 */
namespace SelmeLor
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.ComponentModel.DataAnnotations.Schema;

    public class WELDETECEntities : DbContext
    {
        /// <summary>
        /// The name= form requires a WELDETECEntities entry in the config connection strings.
        /// Without one, EF throws instead of creating a database by convention.
        /// </summary>
        public WELDETECEntities()
            : base("name=WELDETECEntities")
        {
        }

        /// <summary>
        /// EF calls this only when it has to build the model by Code First, which happens when the
        /// connection string carries no model metadata; throwing UnintentionalCodeFirstException
        /// stops that path instead of letting EF infer a schema from these classes.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            throw new UnintentionalCodeFirstException();
        }

        /// <summary>
        /// DbContext assigns each DbSet property when the context is constructed, so these need no
        /// initialisation; because they are virtual, a subclass or test double can replace them.
        /// </summary>
        public virtual DbSet<Client> Clients { get; set; }
        public virtual DbSet<Department> Departments { get; set; }
        public virtual DbSet<FR> FRs { get; set; }
        public virtual DbSet<FRFileList> FRFileLists { get; set; }
        public virtual DbSet<HomeTran> HomeTrans { get; set; }
        public virtual DbSet<HTLimitMinute> HTLimitMinutes { get; set; }
        public virtual DbSet<InhouseTask> InhouseTasks { get; set; }
        public virtual DbSet<InhouseWorkFlow> InhouseWorkFlows { get; set; }
        public virtual DbSet<WELDETECPath> WELDETECPaths { get; set; }
        public virtual DbSet<ManageForm> ManageForms { get; set; }
        public virtual DbSet<Setting> Settings { get; set; }
        public virtual DbSet<SubClient> SubClients { get; set; }
        public virtual DbSet<Task> Tasks { get; set; }
        public virtual DbSet<UserLog> UserLogs { get; set; }
        public virtual DbSet<UserPermission> UserPermissions { get; set; }
        public virtual DbSet<Hospital> Hospitals { get; set; }
        public virtual DbSet<Theme> Themes { get; set; }
        public virtual DbSet<Vendor> Vendors { get; set; }
        public virtual DbSet<VendorUser> VendorUsers { get; set; }
        public virtual DbSet<OutTran> OutTrans { get; set; }
        public virtual DbSet<HomeTransAudit> HomeTransAudits { get; set; }
        public virtual DbSet<ThemeHomeTran> ThemeHomeTrans { get; set; }
        public virtual DbSet<HTVersion> HTVersions { get; set; }
        public virtual DbSet<OutSourced> OutSourceds { get; set; }
        public virtual DbSet<User> Users { get; set; }
        public virtual DbSet<FolderRule> FolderRules { get; set; }
        public virtual DbSet<UpdateFR> UpdateFRs { get; set; }
        public virtual DbSet<AudioScrutiny> AudioScrutinies { get; set; }
        public virtual DbSet<AudioScrutinyData> AudioScrutinyDatas { get; set; }
        public virtual DbSet<Email> Emails { get; set; }
        public virtual DbSet<MailNotification> MailNotifications { get; set; }
        public virtual DbSet<UrgentFile> UrgentFiles { get; set; }
    }
}
