-- Stand-in for the ERP that owns these tables: the shared HR, location, user, menu and setting
-- tables of the branch database (the AdminComm migrations leave them out and point their keys at
-- them), the ERP client database with the branch and its settings, and the log database's audit
-- table. Idempotent: tables are created if missing and rows inserted if missing.
CREATE DATABASE IF NOT EXISTS TelleTor CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci;
CREATE DATABASE IF NOT EXISTS TelleTorLog CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci;
CREATE DATABASE IF NOT EXISTS `SST.ERP_Client` CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci;

USE `SST.ERP_Client`;
CREATE TABLE IF NOT EXISTS Branches (BranchId int PRIMARY KEY, Name varchar(250), Arabic_Name varchar(500), DCenterFolderName varchar(250));
CREATE TABLE IF NOT EXISTS AppSettings (AppSettingId int PRIMARY KEY, KeySetting varchar(250));
CREATE TABLE IF NOT EXISTS AppSettingsBranches (BranchId int, AppSettingId int, ValueSetting varchar(500), PRIMARY KEY (BranchId, AppSettingId));
INSERT IGNORE INTO Branches VALUES (1, 'Head office', 'المكتب الرئيسي', 'Branch1');
INSERT IGNORE INTO AppSettings VALUES (1, 'CompanyName'), (3, 'CountryCode');
INSERT IGNORE INTO AppSettingsBranches VALUES (1, 1, 'TelleTor'), (1, 3, 'SA');

USE TelleTorLog;
CREATE TABLE IF NOT EXISTS AuditData (AuditDataId bigint AUTO_INCREMENT PRIMARY KEY, TableName varchar(250), Action varchar(50),
  KeyValues text, OldValues longtext, NewValues longtext, UserCode int, UserDescription varchar(500), MenuCode int,
  MenuDescription varchar(500), IPAddress varchar(100), UserNameWin varchar(250), ActionDate datetime);

USE TelleTor;
CREATE TABLE IF NOT EXISTS Location (LocationCode tinyint unsigned PRIMARY KEY, Name varchar(250), Arabic_Name varchar(500),
  Closed tinyint(1) NOT NULL DEFAULT 0, IsMain tinyint(1) NOT NULL DEFAULT 0);
CREATE TABLE IF NOT EXISTS Divisions (DivisionCode varchar(20) PRIMARY KEY, Name varchar(250), Arabic_Name varchar(500), ManagerCode int, MandatoryLocation tinyint unsigned);
CREATE TABLE IF NOT EXISTS Departments (DepartmentCode varchar(20) PRIMARY KEY, Name varchar(250), Arabic_Name varchar(500), DivisionCode varchar(20),
  Closed tinyint(1) NOT NULL DEFAULT 0, ManagerCode int);
CREATE TABLE IF NOT EXISTS Sections (SectionCode varchar(20) PRIMARY KEY, Name varchar(250), Arabic_Name varchar(500), DepartmentCode varchar(20), ManagerCode int);
CREATE TABLE IF NOT EXISTS Employees (EmployeeCode int PRIMARY KEY, Name varchar(250), Arabic_Name varchar(500), EMail varchar(250), SectionCode varchar(20),
  DivisionCode varchar(20), LocationCode tinyint unsigned, HRStatusCode int, Active int NOT NULL DEFAULT 1, GeneralTypeCode int, PositionCode int);
CREATE TABLE IF NOT EXISTS EmployeesExtend (EmployeeCode int PRIMARY KEY, ManagerCode int);
CREATE TABLE IF NOT EXISTS HRStatus (HRStatusCode int PRIMARY KEY, Name varchar(250), HRActive tinyint(1) NOT NULL DEFAULT 1);
CREATE TABLE IF NOT EXISTS Levels (LevelCode int PRIMARY KEY, Name varchar(250));
CREATE TABLE IF NOT EXISTS Positions (PositionCode int PRIMARY KEY, Name varchar(250));
CREATE TABLE IF NOT EXISTS AppModule (AppModuleCode int PRIMARY KEY, Name varchar(250));
CREATE TABLE IF NOT EXISTS SystemMenu (SystemMenuCode int PRIMARY KEY, Name varchar(250), Arabic_Name varchar(500));
CREATE TABLE IF NOT EXISTS ConfigParameter (ConfigKey varchar(100) PRIMARY KEY, ConfigValue varchar(500));
CREATE TABLE IF NOT EXISTS SecurityUser (SecurityUserCode int PRIMARY KEY, SecurityGroupCode int NOT NULL, UserName varchar(100), Password varchar(250),
  IsActive tinyint(1) NOT NULL DEFAULT 1, IsAdmin tinyint(1) NOT NULL DEFAULT 0, Lang varchar(10), Skin varchar(50), Name varchar(250) NOT NULL,
  Arabic_Name varchar(500) NOT NULL, IsEditable tinyint(1) NOT NULL DEFAULT 1, Email varchar(250), RecieveEmailNotifications tinyint(1) NOT NULL DEFAULT 1,
  UserImage varchar(250), EmployeeCode int, UserTypeCode int, DefaultMenuCode int, MaxStorageSize int, SecurityLevel int NOT NULL DEFAULT 0,
  SignaturePhoto varchar(250), RecruitResponsibleInterview tinyint(1) NOT NULL DEFAULT 0);
CREATE TABLE IF NOT EXISTS SecurityGroupDetail (SecurityGroupID int, PrivilegeID int, PRIMARY KEY (SecurityGroupID, PrivilegeID));
CREATE TABLE IF NOT EXISTS SecurityUserDetail (SecurityUserID int, PrivilegeID int, PRIMARY KEY (SecurityUserID, PrivilegeID));

INSERT IGNORE INTO Location VALUES (1, 'Head office', 'المقر الرئيسي', 0, 1), (2, 'Branch office', 'الفرع', 0, 0);
INSERT IGNORE INTO Divisions VALUES ('DV1', 'Administration', 'الإدارة', 1, NULL);
INSERT IGNORE INTO Departments VALUES ('D1', 'Correspondence', 'الاتصالات الإدارية', 'DV1', 0, 2), ('D2', 'Finance', 'المالية', 'DV1', 0, 1);
INSERT IGNORE INTO Sections VALUES ('S1', 'Archive', 'الأرشيف', 'D1', 1), ('S2', 'Accounts', 'الحسابات', 'D2', 3);
INSERT IGNORE INTO HRStatus VALUES (1, 'On duty', 1), (2, 'Resigned', 0);
INSERT IGNORE INTO Employees VALUES
  (1, 'Amal Saleh', 'أمل صالح', 'amal@telletor.test', 'S1', 'DV1', 1, 1, 1, NULL, NULL),
  (2, 'Badr Nasser', 'بدر ناصر', 'badr@telletor.test', 'S1', 'DV1', 1, 1, 1, NULL, NULL),
  (3, 'Dana Fahad', 'دانة فهد', 'dana@telletor.test', 'S2', 'DV1', 2, 1, 1, NULL, NULL),
  (4, 'Hadi Omar', 'هادي عمر', 'hadi@telletor.test', 'S2', 'DV1', 2, 1, 1, NULL, NULL);
INSERT IGNORE INTO EmployeesExtend VALUES (1, NULL), (2, 1), (3, 1), (4, 3);
-- A user's UserName is its employee's code, as the ERP links them.
INSERT IGNORE INTO SecurityUser (SecurityUserCode, SecurityGroupCode, UserName, Name, Arabic_Name, Email, EmployeeCode) VALUES
  (1, 1, '1', 'Amal Saleh', 'أمل صالح', 'amal@telletor.test', 1),
  (2, 1, '2', 'Badr Nasser', 'بدر ناصر', 'badr@telletor.test', 2),
  (3, 1, '3', 'Dana Fahad', 'دانة فهد', 'dana@telletor.test', 3),
  (4, 2, '4', 'Hadi Omar', 'هادي عمر', 'hadi@telletor.test', 4);
INSERT IGNORE INTO SecurityGroupDetail VALUES (1, 2033), (1, 2040), (1, 2057), (1, 2090), (1, 7025), (1, 7026), (1, 7027), (1, 7028), (1, 7029), (1, 7030);
INSERT IGNORE INTO SecurityUserDetail VALUES (4, 2040);
INSERT IGNORE INTO SystemMenu VALUES (2000, 'Administrative communication', 'الاتصالات الإدارية'),
  (2001, 'Outgoing transactions', 'المعاملات الصادرة'), (2002, 'Outgoing referrals', 'الإحالات الصادرة'),
  (2003, 'External transactions', 'المعاملات الخارجية'), (2004, 'Internal transactions', 'المعاملات الداخلية');
INSERT IGNORE INTO ConfigParameter VALUES ('ACPendingOnOneAuthority', 'false'), ('AcCanExportTransaction', 'true'),
  ('ACViewRepliesOfOtherAuthorities', 'true'), ('ACDefaultPenaltyDepartment', 'D2'), ('AccNotificationAuthorityAuthorizationExpiry', '3'),
  ('LocationManadatory', 'false'), ('AttendDisplayResignationEmployee', 'false');
