-- Schema of the workflow database (SQLite). Apply with: sqlite3 DBFILE < Schema.sql

CREATE TABLE Clients (
  ID INTEGER PRIMARY KEY
);

CREATE TABLE Departments (
  ID INTEGER PRIMARY KEY
);

CREATE TABLE FRs (
  ID INTEGER PRIMARY KEY
);

CREATE TABLE FRFileLists (
  FRID INTEGER PRIMARY KEY,
  TaskID INTEGER,
  UserID INTEGER,
  Date DATETIME,
  AllotmentDate DATETIME,
  Folder TEXT,
  FileName TEXT,
  Duration DECIMAL,
  Priority INTEGER,
  Status INTEGER,
  Active INTEGER
);

CREATE TABLE HomeTrans (
  HTID INTEGER PRIMARY KEY,
  TaskID INTEGER,
  UserID INTEGER,
  Date DATETIME,
  AllotmentDate DATETIME,
  Folder TEXT,
  FileName TEXT,
  Duration DECIMAL,
  Priority INTEGER,
  Status INTEGER,
  Active INTEGER
);

CREATE TABLE HTLimitMinutes (
  ID INTEGER PRIMARY KEY,
  Date DATETIME,
  UserID INTEGER,
  Minutes INTEGER
);

CREATE TABLE InhouseTasks (
  ID INTEGER PRIMARY KEY
);

CREATE TABLE InhouseWorkFlows (
  InHouseID INTEGER PRIMARY KEY,
  TaskID INTEGER,
  Date DATETIME,
  FileName TEXT,
  Duration INTEGER,
  DictatorInitials TEXT,
  PatientName TEXT,
  MRN TEXT,
  DOB TEXT,
  Folder TEXT,
  ClientNumber TEXT,
  MLS INTEGER,
  MLSLC DECIMAL,
  MLSAccuracy DECIMAL,
  MLSDate DATETIME,
  QA INTEGER,
  QALC DECIMAL,
  QAAccuracy DECIMAL,
  QADate DATETIME,
  QC INTEGER,
  QCLC DECIMAL,
  QCAccuracy DECIMAL,
  QCDate DATETIME,
  QC2 INTEGER,
  QC2LC DECIMAL,
  QC2Date DATETIME,
  FR INTEGER,
  FRLC DECIMAL,
  FRDate DATETIME,
  Comments TEXT,
  Inuse INTEGER,
  Allotted INTEGER,
  WorkStatus INTEGER,
  Priority INTEGER,
  AutoSaved INTEGER,
  AutoSavedUser INTEGER,
  HomeTrans INTEGER,
  Status INTEGER,
  HospitalID INTEGER,
  OutSourced INTEGER,
  Vendor INTEGER
);

CREATE TABLE WELDETECPaths (
  ID INTEGER PRIMARY KEY,
  HospitalID INTEGER,
  Hospital TEXT,
  ClientNumber TEXT,
  Department TEXT,
  FolderName TEXT,
  Password TEXT,
  Status INTEGER,
  Doctor TEXT,
  Secretary TEXT,
  SendMail INTEGER
);

CREATE TABLE ManageForms (
  ID INTEGER PRIMARY KEY,
  FormName TEXT,
  MenuName TEXT,
  DisplayName TEXT,
  Employee INTEGER,
  AM INTEGER,
  Manager INTEGER,
  Administrator INTEGER,
  Developer INTEGER,
  Status INTEGER
);

CREATE TABLE Settings (
  ID INTEGER PRIMARY KEY,
  InputFilePath TEXT,
  OutputFilePath TEXT,
  TemplatePath TEXT,
  ProcessedPath TEXT,
  MLSPath TEXT,
  QAPath TEXT,
  QCPath TEXT,
  QC2Path TEXT,
  SavedPath TEXT,
  StartFileMode INTEGER,
  FDModeMLS INTEGER NOT NULL DEFAULT 0,
  FDModeQA INTEGER,
  FDModeQC INTEGER,
  FDModeQC2 INTEGER,
  LocalTempPath TEXT,
  MLSLC INTEGER,
  QALC INTEGER,
  QCLC INTEGER,
  QC2LC INTEGER,
  PriorityMode INTEGER,
  HTAllottmentMode INTEGER,
  HTExtraWorkMin INTEGER
);

CREATE TABLE SubClients (
  ID INTEGER PRIMARY KEY,
  Client_ID INTEGER,
  Subclient1 TEXT,
  Status INTEGER
);

CREATE TABLE Tasks (
  TaskID INTEGER PRIMARY KEY,
  HospitalID INTEGER,
  date DATETIME,
  clientNumber TEXT,
  fileName TEXT,
  fileSize INTEGER,
  department TEXT,
  message TEXT,
  uploadstatus INTEGER,
  uploadRetryCount INTEGER,
  downloadstatus INTEGER,
  downloadRetryCount INTEGER,
  status INTEGER
);

CREATE TABLE UserLogs (
  ID INTEGER PRIMARY KEY,
  UserID INTEGER,
  IP TEXT,
  Time DATETIME,
  Type INTEGER,
  Status INTEGER
);

CREATE TABLE UserPermissions (
  ID INTEGER PRIMARY KEY,
  UserID INTEGER,
  DisplayName TEXT,
  Access INTEGER,
  SavePermission INTEGER,
  EditPermission INTEGER,
  DeletePermission INTEGER,
  Status INTEGER
);

CREATE TABLE Hospitals (
  HospitalID INTEGER PRIMARY KEY,
  HospitalName TEXT
);

CREATE TABLE Themes (
  ID INTEGER PRIMARY KEY,
  Color1 TEXT,
  Color2 TEXT,
  Color3 TEXT,
  ForeColor INTEGER,
  GForeColor INTEGER,
  Status INTEGER
);

CREATE TABLE Vendors (
  VendorID INTEGER PRIMARY KEY,
  Name TEXT,
  Address1 TEXT,
  Address2 TEXT,
  Address3 TEXT,
  Address4 TEXT,
  Contact1 TEXT,
  Contact2 TEXT,
  UserName TEXT,
  Password TEXT,
  Status INTEGER
);

CREATE TABLE VendorUsers (
  ID INTEGER PRIMARY KEY,
  VendorID INTEGER,
  Name TEXT,
  Password TEXT,
  Role INTEGER,
  Target INTEGER,
  DirectUpload INTEGER,
  Status INTEGER
);

CREATE TABLE OutTrans (
  OTID INTEGER PRIMARY KEY,
  OSID INTEGER,
  TaskID INTEGER,
  UserID INTEGER,
  Date DATETIME,
  AllotmentDate DATETIME,
  Folder TEXT,
  FileName TEXT,
  Duration DECIMAL,
  Priority INTEGER,
  Status INTEGER,
  Active INTEGER,
  VendorID INTEGER
);

CREATE TABLE HomeTransAudits (
  ID INTEGER PRIMARY KEY,
  TaskID INTEGER,
  FileName TEXT,
  Date DATETIME,
  AuditType INTEGER,
  UserID INTEGER,
  AuditUserID INTEGER,
  Grave INTEGER,
  Major INTEGER,
  Minor INTEGER,
  Accuracy DECIMAL,
  Comments TEXT,
  PM_Remarks TEXT,
  GM_Approval TEXT
);

CREATE TABLE ThemeHomeTrans (
  ThemeName TEXT,
  BsrwColor TEXT,
  PnlColor TEXT,
  BtnColor TEXT,
  LblFColor TEXT,
  GrdBColor TEXT,
  GrdFColor TEXT,
  AGrdBColor TEXT,
  AGrdFColor TEXT,
  DefaultStatus INTEGER,
  ThemeID INTEGER PRIMARY KEY,
  ImageName TEXT
);

CREATE TABLE HTVersions (
  ID INTEGER PRIMARY KEY,
  CurrentVersion INTEGER
);

CREATE TABLE OutSourceds (
  OSID INTEGER PRIMARY KEY,
  VendorID INTEGER,
  TaskID INTEGER,
  MLS INTEGER,
  MLSLC DECIMAL,
  QA INTEGER,
  QALC DECIMAL,
  QC INTEGER,
  QCLC DECIMAL,
  Date DATETIME,
  AllotmentDate DATETIME,
  Folder TEXT,
  FileName TEXT,
  Duration INTEGER,
  Priority INTEGER,
  Allotted INTEGER,
  Status INTEGER,
  WorkStatus INTEGER,
  Active INTEGER
);

CREATE TABLE Users (
  ID INTEGER PRIMARY KEY,
  Name TEXT,
  Password TEXT,
  Role INTEGER,
  Target INTEGER,
  DirectUpload INTEGER,
  HomeTrans INTEGER,
  VendorID INTEGER,
  Outsourced INTEGER,
  HTMinutes INTEGER,
  Theme INTEGER,
  Status INTEGER
);

CREATE TABLE FolderRules (
  ID INTEGER PRIMARY KEY,
  Initials TEXT,
  HospitalID INTEGER,
  ClientNo TEXT,
  Folder TEXT
);

CREATE TABLE UpdateFRs (
  Update_FR INTEGER PRIMARY KEY
);

CREATE TABLE AudioScrutinies (
  ID INTEGER PRIMARY KEY
);

CREATE TABLE AudioScrutinyDatas (
  ID INTEGER PRIMARY KEY
);

CREATE TABLE Emails (
  ID INTEGER PRIMARY KEY
);

CREATE TABLE MailNotifications (
  ID INTEGER PRIMARY KEY,
  TaskID INTEGER,
  ClientNumber TEXT,
  Date DATETIME,
  Status INTEGER
);

CREATE TABLE UrgentFiles (
  ID INTEGER PRIMARY KEY,
  TaskID INTEGER,
  ClientNumber TEXT,
  Date DATETIME,
  Status INTEGER
);
-- Workflow files with their hospital and department, read by TyperDataDBContext. A flag that
-- is not set (0) reads as NULL.
CREATE VIEW TasksList AS
SELECT I.TaskID AS TaskID,
       NULLIF(I.Inuse, 0) AS InUse,
       NULLIF(I.Allotted, 0) AS Allotted,
       NULLIF(I.OutSourced, 0) AS Outsourced,
       NULLIF(I.HomeTrans, 0) AS HomeTrans,
       I.WorkStatus AS WorkStatus,
       I.HospitalID AS HospitalID,
       I.ClientNumber AS ClientNumber,
       P.Hospital AS Hospital,
       P.Department AS Department,
       I.FileName AS FileName,
       I.DictatorInitials AS DictatorInitials,
       I.PatientName AS PatientName,
       I.MRN AS MRN,
       I.DOB AS DOB,
       I.Date AS EnteredDate,
       T.date AS DateCreated,
       I.Duration AS Duration,
       I.QCLC AS QCLC
FROM InhouseWorkFlows I
LEFT JOIN WELDETECPaths P ON P.HospitalID = I.HospitalID AND P.ClientNumber = I.ClientNumber
LEFT JOIN Tasks T ON T.TaskID = I.TaskID;
