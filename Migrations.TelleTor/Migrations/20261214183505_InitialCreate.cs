/*
 * Creates 49 tables on a MySQL-compatible database and removes them again. Up first makes utf8mb4
 * the database default. It then creates the lookup tables ahead of every table whose foreign keys
 * point at them, adds one index for each foreign-key column and seeds the fixed lookup rows. Down
 * drops the same tables, each child before the tables it references. Location, SecurityUser and
 * Employees are referenced but neither created nor dropped here, so they must already exist with
 * matching key types before Up runs, and they are still there after Down.
 */
using System;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Migrations.TelleTor.Migrations
{
    /// <inheritdoc />
    public partial class InitialCreate : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Sets utf8mb4 as the database default before any table exists, so text columns
            // created afterwards default to it; utf8mb4 stores any Unicode character, including
            // the Arabic_Name values seeded below, in up to four bytes. MySQL commits each schema
            // statement on its own, so if a later step fails, the tables already created stay
            // behind and must be dropped before Up can run again.
            migrationBuilder.AlterDatabase()
                .Annotation("MySql:CharSet", "utf8mb4");

            // Action types, with an AUTO_INCREMENT key, so inserts may omit ActionTypeCode and get
            // the next number. The varchar lengths count characters, not bytes: a 150-character
            // utf8mb4 name can take up to 600 bytes. NeedReply is a tinyint(1) holding the bool as
            // 0 or 1; AC_TransactionAuthority has its own NeedReply column for each row.
            migrationBuilder.CreateTable(
                name: "AC_ActionType",
                columns: table => new
                {
                    ActionTypeCode = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "varchar(150)", maxLength: 150, nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Arabic_Name = table.Column<string>(type: "varchar(150)", maxLength: 150, nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    NeedReply = table.Column<bool>(type: "tinyint(1)", nullable: false)
                },
                constraints: table =>
                {
                    // The ActionTypeCode key is what AC_TransactionAuthority,
                    // AC_TransactionAuthorityImage and AC_TransactionReply point at through
                    // nullable foreign keys.
                    table.PrimaryKey("PK_AC_ActionType", x => x.ActionTypeCode);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Authorities, the table the most foreign keys in this schema point at.
            // AuthoritySerial is a required string of up to 20 characters with no unique rule, so
            // two authorities can share a serial. AuthorityKind keeps its code list as a column
            // comment. IsActive becomes 1 when an insert omits it. LocationCode is tinyint
            // unsigned, so its values run from 0 to 255.
            migrationBuilder.CreateTable(
                name: "AC_Authority",
                columns: table => new
                {
                    AuthorityCode = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    AuthoritySerial = table.Column<string>(type: "varchar(20)", maxLength: 20, nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Name = table.Column<string>(type: "varchar(150)", maxLength: 150, nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Arabic_Name = table.Column<string>(type: "varchar(150)", maxLength: 150, nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    LocationCode = table.Column<byte>(type: "tinyint unsigned", nullable: false),
                    AuthorityKind = table.Column<byte>(type: "tinyint unsigned", nullable: false, comment: "1=CEO,2=AC,3=Other"),
                    ExternalAuthoritySerial = table.Column<string>(type: "varchar(20)", maxLength: 20, nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    IsActive = table.Column<bool>(type: "tinyint(1)", nullable: false, defaultValueSql: "((1))"),
                    ShortName = table.Column<string>(type: "varchar(50)", maxLength: 50, nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    AuthorityLevel = table.Column<byte>(type: "tinyint unsigned", nullable: true),
                    DepartmentCode = table.Column<string>(type: "varchar(20)", maxLength: 20, nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // MySQL always names a primary key PRIMARY and ignores the name given here, so
                    // PK_Authority, which does not match the table name, is kept only in EF's
                    // model.
                    table.PrimaryKey("PK_Authority", x => x.AuthorityCode);
                    // Location must already exist with a LocationCode key of the same type,
                    // tinyint unsigned, because MySQL links only columns of matching integer size
                    // and sign. No onDelete is given, so deleting a location that an authority
                    // still points at is refused.
                    table.ForeignKey(
                        name: "FK_AC_Authority_Location",
                        column: x => x.LocationCode,
                        principalTable: "Location",
                        principalColumn: "LocationCode");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Decision types, each with a required DecisionTypeSerial of up to 10 characters
            // beside the AUTO_INCREMENT key. AC_Decision points at DecisionTypeCode through a
            // foreign key. It also has a DecisionTypeSerial column of the same size, which no
            // constraint ties to this table.
            migrationBuilder.CreateTable(
                name: "AC_DecisionType",
                columns: table => new
                {
                    DecisionTypeCode = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    DecisionTypeSerial = table.Column<string>(type: "varchar(10)", maxLength: 10, nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Name = table.Column<string>(type: "varchar(150)", maxLength: 150, nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Arabic_Name = table.Column<string>(type: "varchar(150)", maxLength: 150, nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // AC_Decision.DecisionTypeCode is required and checked against this key, so a
                    // decision type in use cannot be deleted.
                    table.PrimaryKey("PK_AC_DecisionType", x => x.DecisionTypeCode);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Statuses for AC_EmpTransaction and AC_EmpTransactionHistory rows. StatusColor is
            // varchar(7), exactly a # plus six hex digits such as #9e9e9e; a longer value is
            // rejected in strict SQL mode and cut to seven characters otherwise. The key is
            // AUTO_INCREMENT, yet the seed writes codes 1 to 7, so the next generated code is 8.
            migrationBuilder.CreateTable(
                name: "AC_EmpTransactionStatus",
                columns: table => new
                {
                    EmpTransactionStatusCode = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "varchar(150)", maxLength: 150, nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Arabic_Name = table.Column<string>(type: "varchar(150)", maxLength: 150, nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    StatusColor = table.Column<string>(type: "varchar(7)", maxLength: 7, nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // Both AC_EmpTransaction and AC_EmpTransactionHistory require a code that
                    // exists here.
                    table.PrimaryKey("PK_AC_EmpTransactionStatus", x => x.EmpTransactionStatusCode);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Priority degrees. Duration is a count in the unit named by DurationType's column
            // comment, so the seeded Urgent row, Duration 2 with DurationType 1, reads as two
            // days. The six reminder columns and DegreeColor are nullable, with no constraints,
            // and hold whatever values are written.
            migrationBuilder.CreateTable(
                name: "AC_PriorityDegree",
                columns: table => new
                {
                    PriorityDegreeCode = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "varchar(150)", maxLength: 150, nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Arabic_Name = table.Column<string>(type: "varchar(150)", maxLength: 150, nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Duration = table.Column<int>(type: "int", nullable: false),
                    DurationType = table.Column<byte>(type: "tinyint unsigned", nullable: false, comment: "1:Day\r\n2:Hour\r\n3:Minute"),
                    DegreeColor = table.Column<string>(type: "varchar(30)", maxLength: 30, nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    TransactionReminderTime = table.Column<int>(type: "int", nullable: true),
                    ReminderTimeDurationType = table.Column<int>(type: "int", nullable: true),
                    ReminderTimeDuration = table.Column<int>(type: "int", nullable: true),
                    ReminderTypeRepeat = table.Column<int>(type: "int", nullable: true),
                    ReminderDurationRepeat = table.Column<int>(type: "int", nullable: true),
                    CalculationOfReminderDuration = table.Column<int>(type: "int", nullable: true)
                },
                constraints: table =>
                {
                    // The key of AC_PriorityDegree is given the name PK_TransactionWeight; MySQL
                    // stores it as PRIMARY anyway, so that name exists only in EF's model.
                    table.PrimaryKey("PK_TransactionWeight", x => x.PriorityDegreeCode);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Links a SecurityGroupCode to a transaction template and an e-mail template type.
            // None of its three code columns has a foreign key or an index, unlike
            // AC_SecurityUserTemplate. The database therefore accepts any int in them, and
            // deleting a template or type leaves rows here as they are.
            migrationBuilder.CreateTable(
                name: "AC_SecurityGroupTemplate",
                columns: table => new
                {
                    SecurityGroupTemplateCode = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    SecurityGroupCode = table.Column<int>(type: "int", nullable: false),
                    TransactionTemplateCode = table.Column<int>(type: "int", nullable: false),
                    EmailTemplateTypeCode = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // Among these code columns only the generated key is constrained; nothing
                    // makes a group-template pair unique.
                    table.PrimaryKey("PK_SecurityGroupTemplate", x => x.SecurityGroupTemplateCode);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Transaction categories. AC_Transaction.TransactionCategoryCode points here but is
            // nullable, so a transaction need not have a category, and a category in use cannot be
            // deleted.
            migrationBuilder.CreateTable(
                name: "AC_TransactionCategory",
                columns: table => new
                {
                    TransactionCategoryCode = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "varchar(150)", maxLength: 150, nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Arabic_Name = table.Column<string>(type: "varchar(150)", maxLength: 150, nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AC_TransactionCategory", x => x.TransactionCategoryCode);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Transaction statuses. Unlike most lookup tables here, the key has no AUTO_INCREMENT,
            // so every insert must supply TransactionStatusCode. The seed can therefore use the
            // fixed codes 1 to 17 and 20 to 22, leaving 18 and 19 unused. IsVisible becomes 1 when
            // omitted. AC_Transaction, AC_TransactionReply and AC_TransactionHistory all point at
            // this key.
            migrationBuilder.CreateTable(
                name: "AC_TransactionStatus",
                columns: table => new
                {
                    TransactionStatusCode = table.Column<int>(type: "int", nullable: false),
                    Name = table.Column<string>(type: "varchar(150)", maxLength: 150, nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Arabic_Name = table.Column<string>(type: "varchar(150)", maxLength: 150, nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    StatusColor = table.Column<string>(type: "varchar(7)", maxLength: 7, nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    IsVisible = table.Column<bool>(type: "tinyint(1)", nullable: false, defaultValueSql: "((1))")
                },
                constraints: table =>
                {
                    // Without a generated key, a newly added status keeps exactly the code it is
                    // inserted with, which lets code look statuses up by fixed value.
                    table.PrimaryKey("PK_AC_TransactionStatus", x => x.TransactionStatusCode);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Transaction types with an IsTrackRequired flag. AC_Track, AC_EmployeeTrack,
            // AC_EmpTransaction and the group and user transaction-type links all point here, so a
            // type cannot be deleted while any of them still names it.
            migrationBuilder.CreateTable(
                name: "AC_TransactionType",
                columns: table => new
                {
                    TransactionTypeCode = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "varchar(150)", maxLength: 150, nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Arabic_Name = table.Column<string>(type: "varchar(150)", maxLength: 150, nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    IsTrackRequired = table.Column<bool>(type: "tinyint(1)", nullable: false)
                },
                constraints: table =>
                {
                    // As with the other keys, MySQL calls this one PRIMARY; PK_TransactionType is
                    // kept only in EF's model.
                    table.PrimaryKey("PK_TransactionType", x => x.TransactionTypeCode);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // E-mail templates. EmailTemplateTypeCode has no foreign key, so nothing stops a
            // template naming a type that does not exist; the seed pairs template N with type N
            // for 1 to 40. Subject is capped at 150 characters, while Body and MessageTemplate are
            // longtext, up to about 4 GB. Because the key is AUTO_INCREMENT and the seed writes 1
            // to 40, the next generated code is 41.
            migrationBuilder.CreateTable(
                name: "EmailTemplate",
                columns: table => new
                {
                    EmailTemplateCode = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "varchar(150)", maxLength: 150, nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Arabic_Name = table.Column<string>(type: "varchar(150)", maxLength: 150, nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    EmailTemplateTypeCode = table.Column<int>(type: "int", nullable: false),
                    Subject = table.Column<string>(type: "varchar(150)", maxLength: 150, nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Body = table.Column<string>(type: "longtext", nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    IsDefault = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    SubjectAppendCode = table.Column<int>(type: "int", nullable: true),
                    GeneralTypeCode = table.Column<byte>(type: "tinyint unsigned", nullable: true),
                    JobTypeCode = table.Column<int>(type: "int", nullable: true),
                    MessageTemplate = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // Several templates can share one type, since no unique rule covers the type
                    // and IsDefault columns together, so the database does not keep a type to a
                    // single default.
                    table.PrimaryKey("PK_EmailTemplate", x => x.EmailTemplateCode);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // E-mail template types; the content template types 118 and 119 live here as well.
            // HaveUserAccount becomes 1 when an insert omits it, but every seeded row sets it to
            // 0. The seed writes codes 1 to 40 and then 118 and 119, so the AUTO_INCREMENT counter
            // moves past 119 and the next generated code is 120, not 41.
            migrationBuilder.CreateTable(
                name: "EmailTemplateType",
                columns: table => new
                {
                    EmailTemplateTypeCode = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "varchar(150)", maxLength: 150, nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Arabic_Name = table.Column<string>(type: "varchar(150)", maxLength: 150, nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    IsEditable = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    AppModuleCode = table.Column<int>(type: "int", nullable: false),
                    RequestTypeCode = table.Column<int>(type: "int", nullable: true),
                    HaveUserAccount = table.Column<bool>(type: "tinyint(1)", nullable: false, defaultValueSql: "((1))")
                },
                constraints: table =>
                {
                    // AC_TransactionTemplate and AC_SecurityUserTemplate point at this key, so a
                    // type in use by either cannot be deleted; EmailTemplate does not.
                    table.PrimaryKey("PK_EmailTemplateType", x => x.EmailTemplateTypeCode);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Notifications. CreationDate is datetime(6) and keeps microseconds, while most other
            // tables use plain datetime with whole seconds. NotificationTypeCode, CreatedBy and
            // EntityCode have no foreign keys, and Subject, Body and NotificationUrl are nullable
            // longtext.
            migrationBuilder.CreateTable(
                name: "Notification",
                columns: table => new
                {
                    NotificationCode = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    NotificationTypeCode = table.Column<int>(type: "int", nullable: false),
                    Subject = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Body = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    CreatedBy = table.Column<int>(type: "int", nullable: false),
                    CreationDate = table.Column<DateTime>(type: "datetime(6)", nullable: false),
                    EntityCode = table.Column<int>(type: "int", nullable: true),
                    NotificationUrl = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    IsClosed = table.Column<bool>(type: "tinyint(1)", nullable: false)
                },
                constraints: table =>
                {
                    // NotificationUser is the only table that points at this key, so a
                    // notification with recipients cannot be deleted until its NotificationUser
                    // rows are gone.
                    table.PrimaryKey("PK_Notification", x => x.NotificationCode);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Pairs a security user with an e-mail template type. Neither column has a foreign key
            // or an index, and there is no unique rule, so the same pair can be stored twice and
            // names that no longer exist stay accepted.
            migrationBuilder.CreateTable(
                name: "SecurityUserEmailNotification",
                columns: table => new
                {
                    SecurityUserEmailNotificationCode = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    SecurityUserCode = table.Column<int>(type: "int", nullable: false),
                    EmailTemplateTypeCode = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SecurityUserEmailNotification", x => x.SecurityUserEmailNotificationCode);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Pairs a security user with a location. Both columns are foreign keys, so
            // SecurityUser and Location must exist first. No unique rule covers the pair, so
            // duplicate rows are possible.
            migrationBuilder.CreateTable(
                name: "SecurityUserLocation",
                columns: table => new
                {
                    SecurityUserLocationCode = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    SecurityUserCode = table.Column<int>(type: "int", nullable: false),
                    LocationCode = table.Column<byte>(type: "tinyint unsigned", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SecurityUserLocation", x => x.SecurityUserLocationCode);
                    // Same Location requirement as for AC_Authority: LocationCode must be tinyint
                    // unsigned on both sides.
                    table.ForeignKey(
                        name: "FK_SecurityUserLocation_Location",
                        column: x => x.LocationCode,
                        principalTable: "Location",
                        principalColumn: "LocationCode");
                    // SecurityUser must already exist with an int SecurityUserCode key, signed
                    // like this column, or MySQL rejects the constraint. Every CreatedBy,
                    // ModifiedBy and user link below that has a foreign key depends on the same
                    // table.
                    table.ForeignKey(
                        name: "FK_SecurityUserLocation_SecurityUser",
                        column: x => x.SecurityUserCode,
                        principalTable: "SecurityUser",
                        principalColumn: "SecurityUserCode");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // User types. The key has no AUTO_INCREMENT, so codes are always given on insert; the
            // seed uses 1 to 5, 16 and 17. HaveEmployee is nullable, so it can hold null as well
            // as 0 or 1. IsVisible becomes 1 when omitted.
            migrationBuilder.CreateTable(
                name: "UserType",
                columns: table => new
                {
                    UserTypeCode = table.Column<int>(type: "int", nullable: false),
                    Name = table.Column<string>(type: "varchar(150)", maxLength: 150, nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Arabic_Name = table.Column<string>(type: "varchar(150)", maxLength: 150, nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    HaveEmployee = table.Column<bool>(type: "tinyint(1)", nullable: true),
                    OrganizationCategoryCode = table.Column<int>(type: "int", nullable: true),
                    IsVisible = table.Column<bool>(type: "tinyint(1)", nullable: false, defaultValueSql: "((1))")
                },
                constraints: table =>
                {
                    // AC_EmpTransaction, AC_TrackDetail, AC_SecurityGroupLevel and
                    // AC_SecurityUserLevel point at this key.
                    table.PrimaryKey("PK_UserType", x => x.UserTypeCode);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Delegations between two authorities over a span from FromDate to ToDate. The
            // database checks neither that AuthorityCode and DelegatorAuthorityCode differ nor
            // that ToDate follows FromDate, so callers must. Creation stamps are required, and
            // modification stamps may stay null. The Hijri date columns are varchar(10), room for
            // a four-digit year, a two-digit month and day and two separators.
            migrationBuilder.CreateTable(
                name: "AC_AuthorityDelegation",
                columns: table => new
                {
                    DelegationCode = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    AuthorityCode = table.Column<int>(type: "int", nullable: false),
                    DelegatorAuthorityCode = table.Column<int>(type: "int", nullable: false),
                    FromDate = table.Column<DateTime>(type: "datetime", nullable: false),
                    ToDate = table.Column<DateTime>(type: "datetime", nullable: false),
                    RowStatusCode = table.Column<int>(type: "int", nullable: false),
                    CreatedBy = table.Column<int>(type: "int", nullable: false),
                    CreationDate = table.Column<DateTime>(type: "datetime", nullable: false),
                    CreationDateHijri = table.Column<string>(type: "varchar(10)", maxLength: 10, nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    ModifiedBy = table.Column<int>(type: "int", nullable: true),
                    ModificationDate = table.Column<DateTime>(type: "datetime", nullable: true),
                    ModificationDateHijri = table.Column<string>(type: "varchar(10)", maxLength: 10, nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AC_AuthorityDelegation", x => x.DelegationCode);
                    // MySQL needs every foreign key name to be unique across the whole database,
                    // so the two links from this table to AC_Authority carry different suffixes.
                    table.ForeignKey(
                        name: "FK_AC_AuthorityDelegation_AC_Authority",
                        column: x => x.AuthorityCode,
                        principalTable: "AC_Authority",
                        principalColumn: "AuthorityCode");
                    // DelegatorAuthorityCode is also required, so both sides of a delegation must
                    // be existing authorities when the row is written.
                    table.ForeignKey(
                        name: "FK_AC_AuthorityDelegation_AC_AuthorityDelegated",
                        column: x => x.DelegatorAuthorityCode,
                        principalTable: "AC_Authority",
                        principalColumn: "AuthorityCode");
                    // CreatedBy is required, so every delegation must name an existing
                    // SecurityUser.
                    table.ForeignKey(
                        name: "FK_AC_AuthorityDelegation_CreatorUser",
                        column: x => x.CreatedBy,
                        principalTable: "SecurityUser",
                        principalColumn: "SecurityUserCode");
                    // ModifiedBy is nullable; MySQL checks a foreign key only when the value is
                    // not null, so an unmodified row passes with null.
                    table.ForeignKey(
                        name: "FK_AC_AuthorityDelegation_ModifierUser",
                        column: x => x.ModifiedBy,
                        principalTable: "SecurityUser",
                        principalColumn: "SecurityUserCode");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Links a security group to an authority. Only AuthorityCode is a foreign key;
            // SecurityGroupCode is a plain int that the database does not check. The key and the
            // constraint carry SecurityGroupAuthority names, so a later migration that drops this
            // foreign key must use that name, not one built from this table's name.
            migrationBuilder.CreateTable(
                name: "AC_SecurityGroupExportAuthority",
                columns: table => new
                {
                    SecurityGroupAuthorityCode = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    SecurityGroupCode = table.Column<int>(type: "int", nullable: false),
                    AuthorityCode = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AC_SecurityGroupAuthority", x => x.SecurityGroupAuthorityCode);
                    // Deleting an authority is refused while a group still has an export link to
                    // it.
                    table.ForeignKey(
                        name: "FK_AC_SecurityGroupAuthority_AC_Authority",
                        column: x => x.AuthorityCode,
                        principalTable: "AC_Authority",
                        principalColumn: "AuthorityCode");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Links a security user to an authority, with both columns checked by foreign keys.
            // Its constraints are named FK_AC_SecurityUserAuthority_...; the separate
            // SecurityUserAuthority table below uses names without the AC_ prefix, so the two sets
            // do not clash in the database-wide name space.
            migrationBuilder.CreateTable(
                name: "AC_SecurityUserExportAuthority",
                columns: table => new
                {
                    SecurityUserAuthorityCode = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    SecurityUserCode = table.Column<int>(type: "int", nullable: false),
                    AuthorityCode = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // PK_AC_SecurityUserAuthority names this table's key; as with every primary
                    // key, MySQL keeps it as PRIMARY.
                    table.PrimaryKey("PK_AC_SecurityUserAuthority", x => x.SecurityUserAuthorityCode);
                    table.ForeignKey(
                        name: "FK_AC_SecurityUserAuthority_AC_Authority",
                        column: x => x.AuthorityCode,
                        principalTable: "AC_Authority",
                        principalColumn: "AuthorityCode");
                    table.ForeignKey(
                        name: "FK_AC_SecurityUserAuthority_SecurityUser",
                        column: x => x.SecurityUserCode,
                        principalTable: "SecurityUser",
                        principalColumn: "SecurityUserCode");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Assigns a security user to an authority, optionally within StartDate and EndDate,
            // stored as date with no time part. IsDefault becomes 1 when omitted. IsDeleted,
            // DeletedBy and DeletedDate are plain columns, so a row flagged through them is still
            // in the table and still counted by its foreign keys. CreatedBy and DeletedBy have no
            // foreign keys.
            migrationBuilder.CreateTable(
                name: "SecurityUserAuthority",
                columns: table => new
                {
                    SecurityUserAuthorityCode = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    SecurityUserCode = table.Column<int>(type: "int", nullable: false),
                    AuthorityCode = table.Column<int>(type: "int", nullable: false),
                    IsDefault = table.Column<bool>(type: "tinyint(1)", nullable: false, defaultValueSql: "((1))"),
                    StartDate = table.Column<DateTime>(type: "date", nullable: true),
                    EndDate = table.Column<DateTime>(type: "date", nullable: true),
                    NotificationSent = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    CreatedBy = table.Column<int>(type: "int", nullable: true),
                    CreationDate = table.Column<DateTime>(type: "datetime", nullable: true),
                    IsDeleted = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    DeletedBy = table.Column<int>(type: "int", nullable: true),
                    DeletedDate = table.Column<DateTime>(type: "datetime", nullable: true)
                },
                constraints: table =>
                {
                    // SecurityUserAuthorityHistory points at this key, so a row that has history
                    // cannot be deleted until its history rows are removed.
                    table.PrimaryKey("PK_SecurityUserAuthority", x => x.SecurityUserAuthorityCode);
                    // No unique rule covers user and authority together, so the same user can be
                    // assigned to one authority in several rows, such as for different date
                    // ranges.
                    table.ForeignKey(
                        name: "FK_SecurityUserAuthority_AC_Authority",
                        column: x => x.AuthorityCode,
                        principalTable: "AC_Authority",
                        principalColumn: "AuthorityCode");
                    table.ForeignKey(
                        name: "FK_SecurityUserAuthority_SecurityUser",
                        column: x => x.SecurityUserCode,
                        principalTable: "SecurityUser",
                        principalColumn: "SecurityUserCode");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Decisions issued by an authority. DecisionYear is tinyint unsigned and holds 0 to
            // 255 only. DecisionSerial is nullable, and no unique rule covers serial, year and
            // location, so repeated serials are accepted. LocationCode here has no foreign key and
            // is not checked against Location. IsDraft is a required flag.
            migrationBuilder.CreateTable(
                name: "AC_Decision",
                columns: table => new
                {
                    DecisionCode = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    LocationCode = table.Column<byte>(type: "tinyint unsigned", nullable: false),
                    AuthorityCode = table.Column<int>(type: "int", nullable: false),
                    DecisionSerial = table.Column<string>(type: "varchar(10)", maxLength: 10, nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    DecisionYear = table.Column<byte>(type: "tinyint unsigned", nullable: false),
                    DecisionTypeSerial = table.Column<string>(type: "varchar(10)", maxLength: 10, nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    DecisionDate = table.Column<DateTime>(type: "datetime", nullable: false),
                    DecisionDateHijri = table.Column<string>(type: "varchar(10)", maxLength: 10, nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Subject = table.Column<string>(type: "varchar(150)", maxLength: 150, nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Body = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    DecisionTypeCode = table.Column<int>(type: "int", nullable: false),
                    CreatedBy = table.Column<int>(type: "int", nullable: false),
                    CreationDate = table.Column<DateTime>(type: "datetime", nullable: false),
                    CreationDateHijri = table.Column<string>(type: "varchar(10)", maxLength: 10, nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    ModifiedBy = table.Column<int>(type: "int", nullable: true),
                    ModificationDate = table.Column<DateTime>(type: "datetime", nullable: true),
                    ModificationDateHijri = table.Column<string>(type: "varchar(10)", maxLength: 10, nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    IsDraft = table.Column<bool>(type: "tinyint(1)", nullable: false)
                },
                constraints: table =>
                {
                    // AC_DecisionAuthority, AC_DecisionFile and AC_DecisionLocation point at this
                    // key, so a decision cannot be deleted while any of them still has rows for
                    // it.
                    table.PrimaryKey("PK_AC_Decision", x => x.DecisionCode);
                    // AuthorityCode is required and must name an existing AC_Authority row.
                    table.ForeignKey(
                        name: "FK_AC_Decision_AC_Authority",
                        column: x => x.AuthorityCode,
                        principalTable: "AC_Authority",
                        principalColumn: "AuthorityCode");
                    // DecisionTypeCode is the checked link to AC_DecisionType; the
                    // DecisionTypeSerial column above is not part of it.
                    table.ForeignKey(
                        name: "FK_AC_Decision_AC_DecisionType",
                        column: x => x.DecisionTypeCode,
                        principalTable: "AC_DecisionType",
                        principalColumn: "DecisionTypeCode");
                    table.ForeignKey(
                        name: "FK_AC_Decision_CreatedUser",
                        column: x => x.CreatedBy,
                        principalTable: "SecurityUser",
                        principalColumn: "SecurityUserCode");
                    // ModifiedBy is nullable and checked only once it is set.
                    table.ForeignKey(
                        name: "FK_AC_Decision_ModifiedUser",
                        column: x => x.ModifiedBy,
                        principalTable: "SecurityUser",
                        principalColumn: "SecurityUserCode");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Links a security group to a transaction type. Only TransactionTypeCode is checked;
            // SecurityGroupCode is a plain int, and duplicate pairs are not prevented.
            migrationBuilder.CreateTable(
                name: "AC_SecurityGroupTransType",
                columns: table => new
                {
                    SecurityGroupTransTypeCode = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    SecurityGroupCode = table.Column<int>(type: "int", nullable: false),
                    TransactionTypeCode = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SecurityGroupTransType", x => x.SecurityGroupTransTypeCode);
                    table.ForeignKey(
                        name: "FK_AC_SecurityGroupTransType_AC_TransactionType",
                        column: x => x.TransactionTypeCode,
                        principalTable: "AC_TransactionType",
                        principalColumn: "TransactionTypeCode");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Per-user counterpart of the group link above, with both the user and the transaction
            // type checked by foreign keys.
            migrationBuilder.CreateTable(
                name: "AC_SecurityUserTransType",
                columns: table => new
                {
                    SecurityUserTransTypeCode = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    SecurityUserCode = table.Column<int>(type: "int", nullable: false),
                    TransactionTypeCode = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SecurityUserTransType", x => x.SecurityUserTransTypeCode);
                    table.ForeignKey(
                        name: "FK_AC_SecurityUserTransType_AC_TransactionType",
                        column: x => x.TransactionTypeCode,
                        principalTable: "AC_TransactionType",
                        principalColumn: "TransactionTypeCode");
                    table.ForeignKey(
                        name: "FK_AC_SecurityUserTransType_SecurityUser",
                        column: x => x.SecurityUserCode,
                        principalTable: "SecurityUser",
                        principalColumn: "SecurityUserCode");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Tracks, each tied to one transaction type and made up of AC_TrackDetail steps. Name
            // and Arabic_Name are varchar(100), shorter than the 150 used by most lookup tables,
            // so longer names are rejected or cut depending on SQL mode.
            migrationBuilder.CreateTable(
                name: "AC_Track",
                columns: table => new
                {
                    TrackCode = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "varchar(100)", maxLength: 100, nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Arabic_Name = table.Column<string>(type: "varchar(100)", maxLength: 100, nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    TransactionTypeCode = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // AC_TrackDetail, AC_EmployeeTrack and AC_EmpTransaction point at this key, so
                    // a track cannot be deleted while steps, assignments or requests still name
                    // it.
                    table.PrimaryKey("PK_AC_Track", x => x.TrackCode);
                    table.ForeignKey(
                        name: "FK_AC_Track_AC_TransactionType",
                        column: x => x.TransactionTypeCode,
                        principalTable: "AC_TransactionType",
                        principalColumn: "TransactionTypeCode");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Content templates. EmailTemplateTypeCode is a foreign key to EmailTemplateType, so
            // that table is created earlier, and its seed rows go in before this table's row. Body
            // is required longtext; IsDefault has no default and must be given.
            migrationBuilder.CreateTable(
                name: "AC_TransactionTemplate",
                columns: table => new
                {
                    TransactionTemplateCode = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "varchar(150)", maxLength: 150, nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Arabic_Name = table.Column<string>(type: "varchar(150)", maxLength: 150, nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    EmailTemplateTypeCode = table.Column<int>(type: "int", nullable: false),
                    Body = table.Column<string>(type: "longtext", nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    IsDefault = table.Column<bool>(type: "tinyint(1)", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AC_TransactionTemplet", x => x.TransactionTemplateCode);
                    // No onDelete is given, so an e-mail template type cannot be deleted while a
                    // transaction template still uses it.
                    table.ForeignKey(
                        name: "FK_AC_TransactionTemplet_EmailTemplateType",
                        column: x => x.EmailTemplateTypeCode,
                        principalTable: "EmailTemplateType",
                        principalColumn: "EmailTemplateTypeCode");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // One row per user per notification, with read, open and action flags and an optional
            // ReadingDate at datetime(6) precision. Only NotificationCode is a foreign key, so
            // UserCode is not checked against any user table.
            migrationBuilder.CreateTable(
                name: "NotificationUser",
                columns: table => new
                {
                    NotificationUserCode = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    NotificationCode = table.Column<int>(type: "int", nullable: false),
                    UserCode = table.Column<int>(type: "int", nullable: false),
                    IsReaded = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    IsOpened = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    ActionTaken = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    ReadingDate = table.Column<DateTime>(type: "datetime(6)", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_NotificationUser", x => x.NotificationUserCode);
                    table.ForeignKey(
                        name: "FK_NotificationUser_Notification",
                        column: x => x.NotificationCode,
                        principalTable: "Notification",
                        principalColumn: "NotificationCode");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Links a security group to a user type; only UserTypeCode is checked, and nothing
            // prevents duplicate pairs.
            migrationBuilder.CreateTable(
                name: "AC_SecurityGroupLevel",
                columns: table => new
                {
                    SecurityGroupLevelCode = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    SecurityGroupCode = table.Column<int>(type: "int", nullable: false),
                    UserTypeCode = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SecurityGroupLevel", x => x.SecurityGroupLevelCode);
                    table.ForeignKey(
                        name: "FK_SecurityGroupLevel_UserType",
                        column: x => x.UserTypeCode,
                        principalTable: "UserType",
                        principalColumn: "UserTypeCode");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Links a security user to a user type, with both sides checked; since UserType codes
            // are fixed, UserTypeCode here must be one of those explicit codes.
            migrationBuilder.CreateTable(
                name: "AC_SecurityUserLevel",
                columns: table => new
                {
                    SecurityUserLevelCode = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    SecurityUserCode = table.Column<int>(type: "int", nullable: false),
                    UserTypeCode = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SecurityUserLevel", x => x.SecurityUserLevelCode);
                    table.ForeignKey(
                        name: "FK_SecurityUserLevel_SecurityUser",
                        column: x => x.SecurityUserCode,
                        principalTable: "SecurityUser",
                        principalColumn: "SecurityUserCode");
                    table.ForeignKey(
                        name: "FK_SecurityUserLevel_UserType",
                        column: x => x.UserTypeCode,
                        principalTable: "UserType",
                        principalColumn: "UserTypeCode");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // History rows for SecurityUserAuthority. SecurityUserAuthorityCode is a foreign key,
            // but SecurityUserCode, AuthorityCode and CreatedBy are plain ints with no checks, so
            // a history row keeps whatever values it was written with. CreatedBy and CreationDate
            // are required here, though nullable in SecurityUserAuthority.
            migrationBuilder.CreateTable(
                name: "SecurityUserAuthorityHistory",
                columns: table => new
                {
                    SecurityUserAuthorityHistoryCode = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    SecurityUserAuthorityCode = table.Column<int>(type: "int", nullable: false),
                    SecurityUserCode = table.Column<int>(type: "int", nullable: false),
                    AuthorityCode = table.Column<int>(type: "int", nullable: false),
                    IsDefault = table.Column<bool>(type: "tinyint(1)", nullable: false, defaultValueSql: "((1))"),
                    StartDate = table.Column<DateTime>(type: "date", nullable: true),
                    EndDate = table.Column<DateTime>(type: "date", nullable: true),
                    CreatedBy = table.Column<int>(type: "int", nullable: false),
                    CreationDate = table.Column<DateTime>(type: "datetime", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SecurityUserAuthorityHistory", x => x.SecurityUserAuthorityHistoryCode);
                    // Because this foreign key has no onDelete, history pins its
                    // SecurityUserAuthority row: that row cannot be deleted while history points
                    // at it.
                    table.ForeignKey(
                        name: "FK_SecurityUserAuthorityHistory_SecurityUserAuthority",
                        column: x => x.SecurityUserAuthorityCode,
                        principalTable: "SecurityUserAuthority",
                        principalColumn: "SecurityUserAuthorityCode");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Links a decision to each authority it goes to, with receipt details. IsRecieved is
            // nullable, so it can hold null as well as 0 or 1, and RecievedBy, ReceivingDate and
            // ReceivingDateHijri may all stay null. Nothing makes a decision-authority pair
            // unique.
            migrationBuilder.CreateTable(
                name: "AC_DecisionAuthority",
                columns: table => new
                {
                    DecisionAuthorityCode = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    DecisionCode = table.Column<int>(type: "int", nullable: false),
                    AuthorityCode = table.Column<int>(type: "int", nullable: false),
                    IsRecieved = table.Column<bool>(type: "tinyint(1)", nullable: true),
                    RecievedBy = table.Column<int>(type: "int", nullable: true),
                    ReceivingDate = table.Column<DateTime>(type: "datetime", nullable: true),
                    ReceivingDateHijri = table.Column<string>(type: "varchar(10)", maxLength: 10, nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AC_DecisionAuthority", x => x.DecisionAuthorityCode);
                    table.ForeignKey(
                        name: "FK_AC_DecisionAuthority_AC_Authority",
                        column: x => x.AuthorityCode,
                        principalTable: "AC_Authority",
                        principalColumn: "AuthorityCode");
                    table.ForeignKey(
                        name: "FK_AC_DecisionAuthority_AC_Decision",
                        column: x => x.DecisionCode,
                        principalTable: "AC_Decision",
                        principalColumn: "DecisionCode");
                    // RecievedBy is checked against SecurityUser only when it is not null.
                    table.ForeignKey(
                        name: "FK_AC_DecisionAuthority_SecurityUser",
                        column: x => x.RecievedBy,
                        principalTable: "SecurityUser",
                        principalColumn: "SecurityUserCode");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // File paths attached to a decision, up to 250 characters each. The path is required
            // here, while AC_TransactionFile and AC_TransactionReplyFile allow null.
            migrationBuilder.CreateTable(
                name: "AC_DecisionFile",
                columns: table => new
                {
                    DecisionFileCode = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    DecisionCode = table.Column<int>(type: "int", nullable: false),
                    FilePath = table.Column<string>(type: "varchar(250)", maxLength: 250, nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AC_DecisionFile", x => x.DecisionFileCode);
                    table.ForeignKey(
                        name: "FK_AC_DecisionFile_AC_Decision",
                        column: x => x.DecisionCode,
                        principalTable: "AC_Decision",
                        principalColumn: "DecisionCode");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Links a decision to a location, with both sides checked, unlike the unchecked
            // LocationCode on AC_Decision itself.
            migrationBuilder.CreateTable(
                name: "AC_DecisionLocation",
                columns: table => new
                {
                    DecisionLocationCode = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    LocationCode = table.Column<byte>(type: "tinyint unsigned", nullable: false),
                    DecisionCode = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AC_DecisionLocation", x => x.DecisionLocationCode);
                    table.ForeignKey(
                        name: "FK_AC_DecisionLocation_AC_Decision",
                        column: x => x.DecisionCode,
                        principalTable: "AC_Decision",
                        principalColumn: "DecisionCode");
                    table.ForeignKey(
                        name: "FK_AC_DecisionLocation_Location",
                        column: x => x.LocationCode,
                        principalTable: "Location",
                        principalColumn: "LocationCode");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Assigns an employee a track for a transaction type. TrackCode is nullable, so a row
            // can name the type without a track. Nothing checks that the chosen track belongs to
            // the same transaction type, and no unique rule covers employee and type.
            migrationBuilder.CreateTable(
                name: "AC_EmployeeTrack",
                columns: table => new
                {
                    EmployeeTrackCode = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    EmployeeCode = table.Column<int>(type: "int", nullable: false),
                    TransactionTypeCode = table.Column<int>(type: "int", nullable: false),
                    TrackCode = table.Column<int>(type: "int", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AC_EmployeeTrack", x => x.EmployeeTrackCode);
                    table.ForeignKey(
                        name: "FK_AC_EmployeeTrack_AC_Track",
                        column: x => x.TrackCode,
                        principalTable: "AC_Track",
                        principalColumn: "TrackCode");
                    table.ForeignKey(
                        name: "FK_AC_EmployeeTrack_AC_TransactionType",
                        column: x => x.TransactionTypeCode,
                        principalTable: "AC_TransactionType",
                        principalColumn: "TransactionTypeCode");
                    // Employees must already exist with an int EmployeeCode key; AC_EmpTransaction
                    // depends on it in the same way.
                    table.ForeignKey(
                        name: "FK_AC_EmployeeTrack_Employees",
                        column: x => x.EmployeeCode,
                        principalTable: "Employees",
                        principalColumn: "EmployeeCode");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Employee requests. Location, employee, transaction type, priority degree, status and
            // creator are required links; TrackCode, UserTypeCode and ModifiedBy are optional.
            // RoutingType is a required int with no constraint. AC_EmpTransactionFile,
            // AC_EmpTransactionHistory and AC_Transaction point here, so it is created before
            // AC_Transaction.
            migrationBuilder.CreateTable(
                name: "AC_EmpTransaction",
                columns: table => new
                {
                    EmpTransactionCode = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    LocationCode = table.Column<byte>(type: "tinyint unsigned", nullable: false),
                    EmployeeCode = table.Column<int>(type: "int", nullable: false),
                    TransactionDate = table.Column<DateTime>(type: "datetime", nullable: false),
                    TransactionDateHijri = table.Column<string>(type: "varchar(10)", maxLength: 10, nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    TransactionTypeCode = table.Column<int>(type: "int", nullable: false),
                    Subject = table.Column<string>(type: "varchar(150)", maxLength: 150, nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Body = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    PriorityDegreeCode = table.Column<int>(type: "int", nullable: false),
                    EmpTransactionStatusCode = table.Column<int>(type: "int", nullable: false),
                    CreatedBy = table.Column<int>(type: "int", nullable: false),
                    CreationDate = table.Column<DateTime>(type: "datetime", nullable: false),
                    CreationDateHijri = table.Column<string>(type: "varchar(10)", maxLength: 10, nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    ModifiedBy = table.Column<int>(type: "int", nullable: true),
                    ModificationDate = table.Column<DateTime>(type: "datetime", nullable: true),
                    ModificationDateHijri = table.Column<string>(type: "varchar(10)", maxLength: 10, nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    RoutingType = table.Column<int>(type: "int", nullable: false),
                    TrackCode = table.Column<int>(type: "int", nullable: true),
                    UserTypeCode = table.Column<int>(type: "int", nullable: true),
                    IsTransferredToAdmins = table.Column<bool>(type: "tinyint(1)", nullable: true)
                },
                constraints: table =>
                {
                    // Nine foreign keys follow, one per link column, and each gets its own index
                    // further down.
                    table.PrimaryKey("PK_AC_EmpTransaction", x => x.EmpTransactionCode);
                    table.ForeignKey(
                        name: "FK_AC_EmpTransaction_AC_EmpTransactionStatus",
                        column: x => x.EmpTransactionStatusCode,
                        principalTable: "AC_EmpTransactionStatus",
                        principalColumn: "EmpTransactionStatusCode");
                    table.ForeignKey(
                        name: "FK_AC_EmpTransaction_AC_PriorityDegree",
                        column: x => x.PriorityDegreeCode,
                        principalTable: "AC_PriorityDegree",
                        principalColumn: "PriorityDegreeCode");
                    // TrackCode is nullable. When set, it must name an AC_Track row, but nothing
                    // checks that the track belongs to the same TransactionTypeCode as the
                    // request.
                    table.ForeignKey(
                        name: "FK_AC_EmpTransaction_AC_Track",
                        column: x => x.TrackCode,
                        principalTable: "AC_Track",
                        principalColumn: "TrackCode");
                    table.ForeignKey(
                        name: "FK_AC_EmpTransaction_AC_TransactionType",
                        column: x => x.TransactionTypeCode,
                        principalTable: "AC_TransactionType",
                        principalColumn: "TransactionTypeCode");
                    table.ForeignKey(
                        name: "FK_AC_EmpTransaction_CreatedUser",
                        column: x => x.CreatedBy,
                        principalTable: "SecurityUser",
                        principalColumn: "SecurityUserCode");
                    table.ForeignKey(
                        name: "FK_AC_EmpTransaction_Employees",
                        column: x => x.EmployeeCode,
                        principalTable: "Employees",
                        principalColumn: "EmployeeCode");
                    // Unlike AC_Decision and AC_Transaction, this table's LocationCode is checked
                    // against Location.
                    table.ForeignKey(
                        name: "FK_AC_EmpTransaction_Location",
                        column: x => x.LocationCode,
                        principalTable: "Location",
                        principalColumn: "LocationCode");
                    table.ForeignKey(
                        name: "FK_AC_EmpTransaction_ModifiedUser",
                        column: x => x.ModifiedBy,
                        principalTable: "SecurityUser",
                        principalColumn: "SecurityUserCode");
                    // UserTypeCode is optional; when set, it must be one of the explicitly
                    // inserted UserType codes, as that table generates none.
                    table.ForeignKey(
                        name: "FK_AC_EmpTransaction_UserType",
                        column: x => x.UserTypeCode,
                        principalTable: "UserType",
                        principalColumn: "UserTypeCode");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Steps of a track: each row gives a StepNumber and the user type that handles that
            // step, e.g. a track with step 1 for user type 2 and step 2 for user type 3. No unique
            // rule covers TrackCode and StepNumber, so two rows may share a step number, and order
            // comes only from the StepNumber values.
            migrationBuilder.CreateTable(
                name: "AC_TrackDetail",
                columns: table => new
                {
                    TrackDetailCode = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    TrackCode = table.Column<int>(type: "int", nullable: false),
                    UserTypeCode = table.Column<int>(type: "int", nullable: false),
                    StepNumber = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AC_TrackDetail", x => x.TrackDetailCode);
                    table.ForeignKey(
                        name: "FK_AC_TrackDetail_AC_Track",
                        column: x => x.TrackCode,
                        principalTable: "AC_Track",
                        principalColumn: "TrackCode");
                    table.ForeignKey(
                        name: "FK_AC_TrackDetail_UserType",
                        column: x => x.UserTypeCode,
                        principalTable: "UserType",
                        principalColumn: "UserTypeCode");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Per-user counterpart of AC_SecurityGroupTemplate, but here all three columns are
            // foreign keys. EmailTemplateTypeCode is checked on its own, so it need not match the
            // type of the chosen transaction template.
            migrationBuilder.CreateTable(
                name: "AC_SecurityUserTemplate",
                columns: table => new
                {
                    SecurityUserTemplateCode = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    SecurityUserCode = table.Column<int>(type: "int", nullable: false),
                    TransactionTemplateCode = table.Column<int>(type: "int", nullable: false),
                    EmailTemplateTypeCode = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AC_SecurityUserTemplate", x => x.SecurityUserTemplateCode);
                    table.ForeignKey(
                        name: "FK_AC_SecurityUserTemplate_AC_TransactionTemplate",
                        column: x => x.TransactionTemplateCode,
                        principalTable: "AC_TransactionTemplate",
                        principalColumn: "TransactionTemplateCode");
                    table.ForeignKey(
                        name: "FK_AC_SecurityUserTemplate_EmailTemplateType",
                        column: x => x.EmailTemplateTypeCode,
                        principalTable: "EmailTemplateType",
                        principalColumn: "EmailTemplateTypeCode");
                    table.ForeignKey(
                        name: "FK_AC_SecurityUserTemplate_SecurityUser",
                        column: x => x.SecurityUserCode,
                        principalTable: "SecurityUser",
                        principalColumn: "SecurityUserCode");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // File paths of an employee request, up to 250 characters each, required.
            migrationBuilder.CreateTable(
                name: "AC_EmpTransactionFile",
                columns: table => new
                {
                    EmpTransactionFileCode = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    EmpTransactionCode = table.Column<int>(type: "int", nullable: false),
                    FilePath = table.Column<string>(type: "varchar(250)", maxLength: 250, nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AC_EmpTransactionFile", x => x.EmpTransactionFileCode);
                    table.ForeignKey(
                        name: "FK_AC_EmpTransactionFile_AC_EmpTransaction",
                        column: x => x.EmpTransactionCode,
                        principalTable: "AC_EmpTransaction",
                        principalColumn: "EmpTransactionCode");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Status changes of an employee request, passed from one security user to an optional
            // other. Comment holds up to 500 characters. IsVisible, StepNumber and the receipt
            // columns are nullable, so each can be null as well as set.
            migrationBuilder.CreateTable(
                name: "AC_EmpTransactionHistory",
                columns: table => new
                {
                    EmpTransactionHistoryCode = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    EmpTransactionCode = table.Column<int>(type: "int", nullable: false),
                    EmpTransactionStatusCode = table.Column<int>(type: "int", nullable: false),
                    FromUserCode = table.Column<int>(type: "int", nullable: false),
                    ChangeDate = table.Column<DateTime>(type: "datetime", nullable: false),
                    ChangeDateHijri = table.Column<string>(type: "varchar(10)", maxLength: 10, nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    ToUserCode = table.Column<int>(type: "int", nullable: true),
                    Comment = table.Column<string>(type: "varchar(500)", maxLength: 500, nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    IsVisible = table.Column<bool>(type: "tinyint(1)", nullable: true),
                    StepNumber = table.Column<int>(type: "int", nullable: true),
                    IsRecieved = table.Column<bool>(type: "tinyint(1)", nullable: true),
                    ReceivingDate = table.Column<DateTime>(type: "datetime", nullable: true),
                    ReceivingDateHijri = table.Column<string>(type: "varchar(10)", maxLength: 10, nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AC_EmpTransactionHistory", x => x.EmpTransactionHistoryCode);
                    table.ForeignKey(
                        name: "FK_AC_EmpTransactionHistory_AC_EmpTransaction",
                        column: x => x.EmpTransactionCode,
                        principalTable: "AC_EmpTransaction",
                        principalColumn: "EmpTransactionCode");
                    table.ForeignKey(
                        name: "FK_AC_EmpTransactionHistory_AC_EmpTransactionStatus",
                        column: x => x.EmpTransactionStatusCode,
                        principalTable: "AC_EmpTransactionStatus",
                        principalColumn: "EmpTransactionStatusCode");
                    // FromUserCode is required and ToUserCode optional; both point at
                    // SecurityUser, so they need distinct constraint names.
                    table.ForeignKey(
                        name: "FK_AC_EmpTransactionHistory_FromUser",
                        column: x => x.FromUserCode,
                        principalTable: "SecurityUser",
                        principalColumn: "SecurityUserCode");
                    table.ForeignKey(
                        name: "FK_AC_EmpTransactionHistory_ToUser",
                        column: x => x.ToUserCode,
                        principalTable: "SecurityUser",
                        principalColumn: "SecurityUserCode");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Transactions, the table most others hang on. TransactionSerial and TransactionYear
            // are nullable, and TransactionYear as tinyint unsigned holds 0 to 255. The
            // confidentiality degrees use the codes in their column comments. LocationCode and
            // TransactionTemplateCode have no foreign keys, so neither is checked. IsExternal is a
            // required flag.
            migrationBuilder.CreateTable(
                name: "AC_Transaction",
                columns: table => new
                {
                    TransactionCode = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    LocationCode = table.Column<byte>(type: "tinyint unsigned", nullable: false),
                    TransactionSerial = table.Column<int>(type: "int", nullable: true),
                    TransactionYear = table.Column<byte>(type: "tinyint unsigned", nullable: true),
                    AuthoritySerial = table.Column<string>(type: "varchar(20)", maxLength: 20, nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    TransactionDate = table.Column<DateTime>(type: "datetime", nullable: false),
                    TransactionDateHijri = table.Column<string>(type: "varchar(10)", maxLength: 10, nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Subject = table.Column<string>(type: "varchar(150)", maxLength: 150, nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Body = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    PriorityDegreeCode = table.Column<int>(type: "int", nullable: false),
                    AuthorityCode = table.Column<int>(type: "int", nullable: false),
                    ConfidentialityDegree = table.Column<byte>(type: "tinyint unsigned", nullable: true, comment: "1:Secret\r\n2:Other"),
                    BodyConfidentialityDegree = table.Column<byte>(type: "tinyint unsigned", nullable: true, comment: "1:Secret\r\n2:Other"),
                    TransactionStatusCode = table.Column<int>(type: "int", nullable: false),
                    CreatedBy = table.Column<int>(type: "int", nullable: false),
                    CreationDate = table.Column<DateTime>(type: "datetime", nullable: false),
                    CreationDateHijri = table.Column<string>(type: "varchar(10)", maxLength: 10, nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    ModifiedBy = table.Column<int>(type: "int", nullable: true),
                    ModificationDate = table.Column<DateTime>(type: "datetime", nullable: true),
                    ModificationDateHijri = table.Column<string>(type: "varchar(10)", maxLength: 10, nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    IsExternal = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    EmpTransactionCode = table.Column<int>(type: "int", nullable: true),
                    TransactionCategoryCode = table.Column<int>(type: "int", nullable: true),
                    TransactionTemplateCode = table.Column<int>(type: "int", nullable: true),
                    AuthorityContent = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // Eight child tables point at this key, from authorities and files to replies
                    // and history. With no onDelete on any of them, a transaction can be deleted
                    // only after all those rows are gone.
                    table.PrimaryKey("PK_Transaction", x => x.TransactionCode);
                    table.ForeignKey(
                        name: "FK_AC_Transaction_AC_Authority",
                        column: x => x.AuthorityCode,
                        principalTable: "AC_Authority",
                        principalColumn: "AuthorityCode");
                    // EmpTransactionCode is nullable; when set, it must name an existing
                    // AC_EmpTransaction row.
                    table.ForeignKey(
                        name: "FK_AC_Transaction_AC_EmpTransaction",
                        column: x => x.EmpTransactionCode,
                        principalTable: "AC_EmpTransaction",
                        principalColumn: "EmpTransactionCode");
                    // PriorityDegreeCode is required; after the seed, 1, 2 and 3 are the valid
                    // values.
                    table.ForeignKey(
                        name: "FK_AC_Transaction_AC_PriorityDegree",
                        column: x => x.PriorityDegreeCode,
                        principalTable: "AC_PriorityDegree",
                        principalColumn: "PriorityDegreeCode");
                    table.ForeignKey(
                        name: "FK_AC_Transaction_AC_TransactionCategory",
                        column: x => x.TransactionCategoryCode,
                        principalTable: "AC_TransactionCategory",
                        principalColumn: "TransactionCategoryCode");
                    // TransactionStatusCode must be one of the explicitly coded statuses, such as
                    // 1 to 17 or 20 to 22 from the seed.
                    table.ForeignKey(
                        name: "FK_AC_Transaction_AC_TransactionStatus",
                        column: x => x.TransactionStatusCode,
                        principalTable: "AC_TransactionStatus",
                        principalColumn: "TransactionStatusCode");
                    table.ForeignKey(
                        name: "FK_AC_Transaction_CreatedUsers",
                        column: x => x.CreatedBy,
                        principalTable: "SecurityUser",
                        principalColumn: "SecurityUserCode");
                    table.ForeignKey(
                        name: "FK_AC_Transaction_ModifiedUsers",
                        column: x => x.ModifiedBy,
                        principalTable: "SecurityUser",
                        principalColumn: "SecurityUserCode");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Links a transaction to each authority it is sent to, with an optional action type, a
            // NeedReply flag for each row and receipt details that may stay null. No unique rule
            // covers transaction and authority together.
            migrationBuilder.CreateTable(
                name: "AC_TransactionAuthority",
                columns: table => new
                {
                    TransactionAuthorityCode = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    TransactionCode = table.Column<int>(type: "int", nullable: false),
                    AuthorityCode = table.Column<int>(type: "int", nullable: false),
                    ActionTypeCode = table.Column<int>(type: "int", nullable: true),
                    NeedReply = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    IsRecieved = table.Column<bool>(type: "tinyint(1)", nullable: true),
                    RecievedBy = table.Column<int>(type: "int", nullable: true),
                    ReceivingDate = table.Column<DateTime>(type: "datetime", nullable: true),
                    ReceivingDateHijri = table.Column<string>(type: "varchar(10)", maxLength: 10, nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AC_TransactionAuthority", x => x.TransactionAuthorityCode);
                    table.ForeignKey(
                        name: "FK_AC_TransactionAuthority_AC_ActionType",
                        column: x => x.ActionTypeCode,
                        principalTable: "AC_ActionType",
                        principalColumn: "ActionTypeCode");
                    table.ForeignKey(
                        name: "FK_AC_TransactionAuthority_AC_Authority",
                        column: x => x.AuthorityCode,
                        principalTable: "AC_Authority",
                        principalColumn: "AuthorityCode");
                    // Deleting a transaction is refused while rows here still point at it.
                    table.ForeignKey(
                        name: "FK_AC_TransactionAuthority_AC_Transaction",
                        column: x => x.TransactionCode,
                        principalTable: "AC_Transaction",
                        principalColumn: "TransactionCode");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Another transaction-to-authority link, with send and receive stamps. SendImageBy is
            // checked against SecurityUser, while ReceivingBy is a plain int with no foreign key.
            migrationBuilder.CreateTable(
                name: "AC_TransactionAuthorityImage",
                columns: table => new
                {
                    TransactionAuthorityImageCode = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    TransactionCode = table.Column<int>(type: "int", nullable: false),
                    AuthorityCode = table.Column<int>(type: "int", nullable: false),
                    ActionTypeCode = table.Column<int>(type: "int", nullable: true),
                    SendImageDate = table.Column<DateTime>(type: "datetime", nullable: true),
                    SendImageBy = table.Column<int>(type: "int", nullable: true),
                    ReceivingDate = table.Column<DateTime>(type: "datetime", nullable: true),
                    ReceivingBy = table.Column<int>(type: "int", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AC_TransactionAuthorityImage", x => x.TransactionAuthorityImageCode);
                    table.ForeignKey(
                        name: "FK_AC_TransactionAuthorityImage_AC_ActionType",
                        column: x => x.ActionTypeCode,
                        principalTable: "AC_ActionType",
                        principalColumn: "ActionTypeCode");
                    table.ForeignKey(
                        name: "FK_AC_TransactionAuthorityImage_AC_Authority",
                        column: x => x.AuthorityCode,
                        principalTable: "AC_Authority",
                        principalColumn: "AuthorityCode");
                    table.ForeignKey(
                        name: "FK_AC_TransactionAuthorityImage_AC_Transaction",
                        column: x => x.TransactionCode,
                        principalTable: "AC_Transaction",
                        principalColumn: "TransactionCode");
                    table.ForeignKey(
                        name: "FK_AC_TransactionAuthorityImage_SecurityUser",
                        column: x => x.SendImageBy,
                        principalTable: "SecurityUser",
                        principalColumn: "SecurityUserCode");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Enquiries on a transaction, addressed to an authority. Only TransactionCode is a
            // foreign key; AuthorityCode and AuthorityUserCode are unchecked ints. Status is a
            // tinyint unsigned with no lookup table behind it. PenaltyDepartmentCode is required.
            // The key is named TransactionEnquiryId, so AC_TransactionEnquiryReply refers to it by
            // that name.
            migrationBuilder.CreateTable(
                name: "AC_TransactionEnquiry",
                columns: table => new
                {
                    TransactionEnquiryId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    TransactionCode = table.Column<int>(type: "int", nullable: false),
                    AuthorityCode = table.Column<int>(type: "int", nullable: false),
                    Content = table.Column<string>(type: "longtext", nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Status = table.Column<byte>(type: "tinyint unsigned", nullable: false),
                    CreatedBy = table.Column<int>(type: "int", nullable: false),
                    CreationDate = table.Column<DateTime>(type: "datetime", nullable: false),
                    CreationDateHijri = table.Column<string>(type: "varchar(10)", maxLength: 10, nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    ModifiedBy = table.Column<int>(type: "int", nullable: true),
                    ModificationDate = table.Column<DateTime>(type: "datetime", nullable: true),
                    ModificationDateHijri = table.Column<string>(type: "varchar(10)", maxLength: 10, nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    ReplyContent = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    AuthorityUserCode = table.Column<int>(type: "int", nullable: true),
                    PenaltyDepartmentCode = table.Column<string>(type: "varchar(20)", maxLength: 20, nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AC_TransactionEnquiry", x => x.TransactionEnquiryId);
                    table.ForeignKey(
                        name: "FK_AC_TransactionEnquiry_AC_Transaction",
                        column: x => x.TransactionCode,
                        principalTable: "AC_Transaction",
                        principalColumn: "TransactionCode");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // File paths of a transaction, up to 250 characters each; the path is nullable here.
            migrationBuilder.CreateTable(
                name: "AC_TransactionFile",
                columns: table => new
                {
                    TransactionFileCode = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    TransactionCode = table.Column<int>(type: "int", nullable: false),
                    FilePath = table.Column<string>(type: "varchar(250)", maxLength: 250, nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AC_TransactionFile", x => x.TransactionFileCode);
                    table.ForeignKey(
                        name: "FK_AC_TransactionFile_AC_Transaction",
                        column: x => x.TransactionCode,
                        principalTable: "AC_Transaction",
                        principalColumn: "TransactionCode");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Links a transaction to a location, with both sides checked; nothing prevents the
            // same pair from being stored twice.
            migrationBuilder.CreateTable(
                name: "AC_TransactionLocation",
                columns: table => new
                {
                    TransactionLocationCode = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    TransactionCode = table.Column<int>(type: "int", nullable: false),
                    LocationCode = table.Column<byte>(type: "tinyint unsigned", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AC_TransactionLocation", x => x.TransactionLocationCode);
                    table.ForeignKey(
                        name: "FK_AC_TransactionLocation_AC_Transaction",
                        column: x => x.TransactionCode,
                        principalTable: "AC_Transaction",
                        principalColumn: "TransactionCode");
                    table.ForeignKey(
                        name: "FK_AC_TransactionLocation_Location",
                        column: x => x.LocationCode,
                        principalTable: "Location",
                        principalColumn: "LocationCode");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Notes on a transaction, up to 500 characters each. CreationDateHijri is char(10)
            // here rather than varchar(10), so MySQL pads shorter values with spaces when storing
            // them and strips trailing spaces when reading them back.
            migrationBuilder.CreateTable(
                name: "AC_TransactionNotes",
                columns: table => new
                {
                    TransactionNoteCode = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    TransactionCode = table.Column<int>(type: "int", nullable: false),
                    Note = table.Column<string>(type: "varchar(500)", maxLength: 500, nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    CreatedBy = table.Column<int>(type: "int", nullable: false),
                    CreationDate = table.Column<DateTime>(type: "datetime", nullable: false),
                    CreationDateHijri = table.Column<string>(type: "char(10)", fixedLength: true, maxLength: 10, nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AC_TransactionNotes", x => x.TransactionNoteCode);
                    table.ForeignKey(
                        name: "FK_AC_TransactionNotes_AC_Transaction",
                        column: x => x.TransactionCode,
                        principalTable: "AC_Transaction",
                        principalColumn: "TransactionCode");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Links one transaction to another: both TransactionCode and TransactionRelatedCode
            // point at AC_Transaction, so both must exist. Nothing forbids linking a transaction
            // to itself, or storing one pair twice or in both directions, such as (5, 8) and (8,
            // 5).
            migrationBuilder.CreateTable(
                name: "AC_TransactionRelated",
                columns: table => new
                {
                    TransactionRelatedID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    TransactionCode = table.Column<int>(type: "int", nullable: false),
                    TransactionRelatedCode = table.Column<int>(type: "int", nullable: false),
                    CreatedBy = table.Column<int>(type: "int", nullable: false),
                    CreationDateHijri = table.Column<string>(type: "varchar(10)", maxLength: 10, nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    CreationDate = table.Column<DateTime>(type: "datetime", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AC_TransactionRelated", x => x.TransactionRelatedID);
                    table.ForeignKey(
                        name: "FK_AC_TransactionRelated_AC_Transaction",
                        column: x => x.TransactionRelatedCode,
                        principalTable: "AC_Transaction",
                        principalColumn: "TransactionCode");
                    // The 1 suffix keeps this name distinct from the link above, since MySQL needs
                    // each foreign key name to be unique in the database.
                    table.ForeignKey(
                        name: "FK_AC_TransactionRelated_AC_Transaction1",
                        column: x => x.TransactionCode,
                        principalTable: "AC_Transaction",
                        principalColumn: "TransactionCode");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Replies on a transaction. Three columns point at AC_Authority: AuthorityCode and
            // ExportAuthorityCode are required, and RecommendedAuthorityCode is optional.
            // PriorityDegreeCode and TransactionTemplateCode are nullable and have no foreign
            // keys. AC_TransactionHistory and AC_TransactionReplyFile point here, so this table is
            // created before them.
            migrationBuilder.CreateTable(
                name: "AC_TransactionReply",
                columns: table => new
                {
                    TransactionReplyCode = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    TransactionCode = table.Column<int>(type: "int", nullable: false),
                    ConfidentialityDegree = table.Column<byte>(type: "tinyint unsigned", nullable: true, comment: "1:Secret\r\n2:Other"),
                    BodyConfidentialityDegree = table.Column<byte>(type: "tinyint unsigned", nullable: true, comment: "1:Secret\r\n2:Other"),
                    AuthorityCode = table.Column<int>(type: "int", nullable: false),
                    ReplyStatusCode = table.Column<int>(type: "int", nullable: false),
                    ReplyBody = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    CreatedBy = table.Column<int>(type: "int", nullable: false),
                    CreationDate = table.Column<DateTime>(type: "datetime", nullable: false),
                    CreationDateHijri = table.Column<string>(type: "varchar(10)", maxLength: 10, nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    ModifiedBy = table.Column<int>(type: "int", nullable: true),
                    ModificationDate = table.Column<DateTime>(type: "datetime", nullable: true),
                    ModificationDateHijri = table.Column<string>(type: "varchar(10)", maxLength: 10, nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    ExportAuthorityCode = table.Column<int>(type: "int", nullable: false),
                    RecommendedAuthorityCode = table.Column<int>(type: "int", nullable: true),
                    ActionTypeCode = table.Column<int>(type: "int", nullable: true),
                    PriorityDegreeCode = table.Column<int>(type: "int", nullable: true),
                    TransactionTemplateCode = table.Column<int>(type: "int", nullable: true),
                    AuthorityContent = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // The key is named PK_TransactionReply without the AC_ prefix; MySQL stores it
                    // as PRIMARY either way.
                    table.PrimaryKey("PK_TransactionReply", x => x.TransactionReplyCode);
                    table.ForeignKey(
                        name: "FK_AC_TransactionReply_AC_ActionType",
                        column: x => x.ActionTypeCode,
                        principalTable: "AC_ActionType",
                        principalColumn: "ActionTypeCode");
                    table.ForeignKey(
                        name: "FK_AC_TransactionReply_AC_Authority",
                        column: x => x.AuthorityCode,
                        principalTable: "AC_Authority",
                        principalColumn: "AuthorityCode");
                    table.ForeignKey(
                        name: "FK_AC_TransactionReply_AC_AuthorityExport",
                        column: x => x.ExportAuthorityCode,
                        principalTable: "AC_Authority",
                        principalColumn: "AuthorityCode");
                    table.ForeignKey(
                        name: "FK_AC_TransactionReply_AC_Transaction",
                        column: x => x.TransactionCode,
                        principalTable: "AC_Transaction",
                        principalColumn: "TransactionCode");
                    // ReplyStatusCode is checked against the same status table as AC_Transaction,
                    // so reply statuses come from that fixed code set, for example 22.
                    table.ForeignKey(
                        name: "FK_AC_TransactionReply_AC_TransactionStatus",
                        column: x => x.ReplyStatusCode,
                        principalTable: "AC_TransactionStatus",
                        principalColumn: "TransactionStatusCode");
                    table.ForeignKey(
                        name: "FK_AC_TransactionReply_CreatedUser",
                        column: x => x.CreatedBy,
                        principalTable: "SecurityUser",
                        principalColumn: "SecurityUserCode");
                    table.ForeignKey(
                        name: "FK_AC_TransactionReply_ModifiedUsers",
                        column: x => x.ModifiedBy,
                        principalTable: "SecurityUser",
                        principalColumn: "SecurityUserCode");
                    // RecommendedAuthorityCode is checked only when it is not null.
                    table.ForeignKey(
                        name: "FK_AC_TransactionReply_RecommendedAuthority",
                        column: x => x.RecommendedAuthorityCode,
                        principalTable: "AC_Authority",
                        principalColumn: "AuthorityCode");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Replies to an enquiry. Only TransactionEnquiryId is checked; UserCode and CreatedBy
            // are both required plain ints.
            migrationBuilder.CreateTable(
                name: "AC_TransactionEnquiryReply",
                columns: table => new
                {
                    TransEnquiryReplyId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    TransactionEnquiryId = table.Column<int>(type: "int", nullable: false),
                    ReplyContent = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    UserCode = table.Column<int>(type: "int", nullable: false),
                    CreatedBy = table.Column<int>(type: "int", nullable: false),
                    CreationDate = table.Column<DateTime>(type: "datetime", nullable: false),
                    CreationDateHijri = table.Column<string>(type: "varchar(10)", maxLength: 10, nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    ModifiedBy = table.Column<int>(type: "int", nullable: true),
                    ModificationDate = table.Column<DateTime>(type: "datetime", nullable: true),
                    ModificationDateHijri = table.Column<string>(type: "varchar(10)", maxLength: 10, nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AC_TransactionEnquiryReply", x => x.TransEnquiryReplyId);
                    table.ForeignKey(
                        name: "FK_AC_TransactionEnquiryReply_AC_TransactionEnquiry",
                        column: x => x.TransactionEnquiryId,
                        principalTable: "AC_TransactionEnquiry",
                        principalColumn: "TransactionEnquiryId");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Status history of a transaction. AuthorityReleaseCode is required and
            // AuthorityExportCode optional, both checked against AC_Authority.
            // TransactionReplyCode optionally ties an entry to a reply. Comment holds up to 500
            // characters.
            migrationBuilder.CreateTable(
                name: "AC_TransactionHistory",
                columns: table => new
                {
                    TransactionHistoryCode = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    TransactionCode = table.Column<int>(type: "int", nullable: false),
                    TransactionStatusCode = table.Column<int>(type: "int", nullable: false),
                    ChangedBy = table.Column<int>(type: "int", nullable: false),
                    ChangeDate = table.Column<DateTime>(type: "datetime", nullable: false),
                    ChangeDateHijri = table.Column<string>(type: "varchar(10)", maxLength: 10, nullable: false)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    AuthorityReleaseCode = table.Column<int>(type: "int", nullable: false),
                    AuthorityExportCode = table.Column<int>(type: "int", nullable: true),
                    Comment = table.Column<string>(type: "varchar(500)", maxLength: 500, nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    TransactionReplyCode = table.Column<int>(type: "int", nullable: true),
                    IsRecieved = table.Column<bool>(type: "tinyint(1)", nullable: true),
                    RecievedBy = table.Column<int>(type: "int", nullable: true),
                    ReceivingDate = table.Column<DateTime>(type: "datetime", nullable: true),
                    ReceivingDateHijri = table.Column<string>(type: "varchar(10)", maxLength: 10, nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AC_TransactionHistory", x => x.TransactionHistoryCode);
                    table.ForeignKey(
                        name: "FK_AC_TransactionHistory_AC_AuthorityExport",
                        column: x => x.AuthorityExportCode,
                        principalTable: "AC_Authority",
                        principalColumn: "AuthorityCode");
                    table.ForeignKey(
                        name: "FK_AC_TransactionHistory_AC_AuthorityRelease",
                        column: x => x.AuthorityReleaseCode,
                        principalTable: "AC_Authority",
                        principalColumn: "AuthorityCode");
                    table.ForeignKey(
                        name: "FK_AC_TransactionHistory_AC_Transaction",
                        column: x => x.TransactionCode,
                        principalTable: "AC_Transaction",
                        principalColumn: "TransactionCode");
                    // This link is why AC_TransactionReply must be created before this table, and
                    // dropped after it.
                    table.ForeignKey(
                        name: "FK_AC_TransactionHistory_AC_TransactionReply",
                        column: x => x.TransactionReplyCode,
                        principalTable: "AC_TransactionReply",
                        principalColumn: "TransactionReplyCode");
                    table.ForeignKey(
                        name: "FK_AC_TransactionHistory_AC_TransactionStatus",
                        column: x => x.TransactionStatusCode,
                        principalTable: "AC_TransactionStatus",
                        principalColumn: "TransactionStatusCode");
                    table.ForeignKey(
                        name: "FK_AC_TransactionHistory_ReceiverUser",
                        column: x => x.RecievedBy,
                        principalTable: "SecurityUser",
                        principalColumn: "SecurityUserCode");
                    // ChangedBy is required and must name an existing SecurityUser.
                    table.ForeignKey(
                        name: "FK_AC_TransactionHistory_SecurityUser",
                        column: x => x.ChangedBy,
                        principalTable: "SecurityUser",
                        principalColumn: "SecurityUserCode");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // File paths of a reply, up to 250 characters each and nullable; a reply with files
            // cannot be deleted first.
            migrationBuilder.CreateTable(
                name: "AC_TransactionReplyFile",
                columns: table => new
                {
                    TransactionReplyFileCode = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    TransactionReplyCode = table.Column<int>(type: "int", nullable: false),
                    FilePath = table.Column<string>(type: "varchar(250)", maxLength: 250, nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AC_TransactionReplyFile", x => x.TransactionReplyFileCode);
                    table.ForeignKey(
                        name: "FK_AC_TransactionReplyFile_AC_TransactionReply",
                        column: x => x.TransactionReplyCode,
                        principalTable: "AC_TransactionReply",
                        principalColumn: "TransactionReplyCode");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // From here on, every foreign-key column gets one non-unique index named after its
            // table and column, which speeds joins and lookups by these columns and the checks
            // made when a referenced row is deleted. None of them enforces uniqueness, and columns
            // without a foreign key, such as AC_Decision.LocationCode, get none.
            migrationBuilder.CreateIndex(
                name: "IX_AC_Authority_LocationCode",
                table: "AC_Authority",
                column: "LocationCode");

            // AC_AuthorityDelegation gets one index for each of its four links: the two
            // authorities, the creator and the modifier.
            migrationBuilder.CreateIndex(
                name: "IX_AC_AuthorityDelegation_AuthorityCode",
                table: "AC_AuthorityDelegation",
                column: "AuthorityCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_AuthorityDelegation_CreatedBy",
                table: "AC_AuthorityDelegation",
                column: "CreatedBy");

            migrationBuilder.CreateIndex(
                name: "IX_AC_AuthorityDelegation_DelegatorAuthorityCode",
                table: "AC_AuthorityDelegation",
                column: "DelegatorAuthorityCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_AuthorityDelegation_ModifiedBy",
                table: "AC_AuthorityDelegation",
                column: "ModifiedBy");

            // AC_Decision gets four indexes matching its four foreign keys; its LocationCode has
            // no key and so no index.
            migrationBuilder.CreateIndex(
                name: "IX_AC_Decision_AuthorityCode",
                table: "AC_Decision",
                column: "AuthorityCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_Decision_CreatedBy",
                table: "AC_Decision",
                column: "CreatedBy");

            migrationBuilder.CreateIndex(
                name: "IX_AC_Decision_DecisionTypeCode",
                table: "AC_Decision",
                column: "DecisionTypeCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_Decision_ModifiedBy",
                table: "AC_Decision",
                column: "ModifiedBy");

            // AC_DecisionAuthority gets three: authority, decision and receiving user.
            migrationBuilder.CreateIndex(
                name: "IX_AC_DecisionAuthority_AuthorityCode",
                table: "AC_DecisionAuthority",
                column: "AuthorityCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_DecisionAuthority_DecisionCode",
                table: "AC_DecisionAuthority",
                column: "DecisionCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_DecisionAuthority_RecievedBy",
                table: "AC_DecisionAuthority",
                column: "RecievedBy");

            migrationBuilder.CreateIndex(
                name: "IX_AC_DecisionFile_DecisionCode",
                table: "AC_DecisionFile",
                column: "DecisionCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_DecisionLocation_DecisionCode",
                table: "AC_DecisionLocation",
                column: "DecisionCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_DecisionLocation_LocationCode",
                table: "AC_DecisionLocation",
                column: "LocationCode");

            // AC_EmployeeTrack gets one index for each of its employee, track and transaction-type
            // links.
            migrationBuilder.CreateIndex(
                name: "IX_AC_EmployeeTrack_EmployeeCode",
                table: "AC_EmployeeTrack",
                column: "EmployeeCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_EmployeeTrack_TrackCode",
                table: "AC_EmployeeTrack",
                column: "TrackCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_EmployeeTrack_TransactionTypeCode",
                table: "AC_EmployeeTrack",
                column: "TransactionTypeCode");

            // AC_EmpTransaction gets nine indexes, matching its nine foreign keys one for one.
            migrationBuilder.CreateIndex(
                name: "IX_AC_EmpTransaction_CreatedBy",
                table: "AC_EmpTransaction",
                column: "CreatedBy");

            migrationBuilder.CreateIndex(
                name: "IX_AC_EmpTransaction_EmployeeCode",
                table: "AC_EmpTransaction",
                column: "EmployeeCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_EmpTransaction_EmpTransactionStatusCode",
                table: "AC_EmpTransaction",
                column: "EmpTransactionStatusCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_EmpTransaction_LocationCode",
                table: "AC_EmpTransaction",
                column: "LocationCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_EmpTransaction_ModifiedBy",
                table: "AC_EmpTransaction",
                column: "ModifiedBy");

            migrationBuilder.CreateIndex(
                name: "IX_AC_EmpTransaction_PriorityDegreeCode",
                table: "AC_EmpTransaction",
                column: "PriorityDegreeCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_EmpTransaction_TrackCode",
                table: "AC_EmpTransaction",
                column: "TrackCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_EmpTransaction_TransactionTypeCode",
                table: "AC_EmpTransaction",
                column: "TransactionTypeCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_EmpTransaction_UserTypeCode",
                table: "AC_EmpTransaction",
                column: "UserTypeCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_EmpTransactionFile_EmpTransactionCode",
                table: "AC_EmpTransactionFile",
                column: "EmpTransactionCode");

            // AC_EmpTransactionHistory gets four: request, status, from-user and to-user.
            migrationBuilder.CreateIndex(
                name: "IX_AC_EmpTransactionHistory_EmpTransactionCode",
                table: "AC_EmpTransactionHistory",
                column: "EmpTransactionCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_EmpTransactionHistory_EmpTransactionStatusCode",
                table: "AC_EmpTransactionHistory",
                column: "EmpTransactionStatusCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_EmpTransactionHistory_FromUserCode",
                table: "AC_EmpTransactionHistory",
                column: "FromUserCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_EmpTransactionHistory_ToUserCode",
                table: "AC_EmpTransactionHistory",
                column: "ToUserCode");

            // Only the checked AuthorityCode is indexed on the group export link;
            // SecurityGroupCode has none.
            migrationBuilder.CreateIndex(
                name: "IX_AC_SecurityGroupExportAuthority_AuthorityCode",
                table: "AC_SecurityGroupExportAuthority",
                column: "AuthorityCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_SecurityGroupLevel_UserTypeCode",
                table: "AC_SecurityGroupLevel",
                column: "UserTypeCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_SecurityGroupTransType_TransactionTypeCode",
                table: "AC_SecurityGroupTransType",
                column: "TransactionTypeCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_SecurityUserExportAuthority_AuthorityCode",
                table: "AC_SecurityUserExportAuthority",
                column: "AuthorityCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_SecurityUserExportAuthority_SecurityUserCode",
                table: "AC_SecurityUserExportAuthority",
                column: "SecurityUserCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_SecurityUserLevel_SecurityUserCode",
                table: "AC_SecurityUserLevel",
                column: "SecurityUserCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_SecurityUserLevel_UserTypeCode",
                table: "AC_SecurityUserLevel",
                column: "UserTypeCode");

            // AC_SecurityUserTemplate gets all three of its links indexed, while
            // AC_SecurityGroupTemplate has no index beyond its key.
            migrationBuilder.CreateIndex(
                name: "IX_AC_SecurityUserTemplate_EmailTemplateTypeCode",
                table: "AC_SecurityUserTemplate",
                column: "EmailTemplateTypeCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_SecurityUserTemplate_SecurityUserCode",
                table: "AC_SecurityUserTemplate",
                column: "SecurityUserCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_SecurityUserTemplate_TransactionTemplateCode",
                table: "AC_SecurityUserTemplate",
                column: "TransactionTemplateCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_SecurityUserTransType_SecurityUserCode",
                table: "AC_SecurityUserTransType",
                column: "SecurityUserCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_SecurityUserTransType_TransactionTypeCode",
                table: "AC_SecurityUserTransType",
                column: "TransactionTypeCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_Track_TransactionTypeCode",
                table: "AC_Track",
                column: "TransactionTypeCode");

            // AC_TrackDetail is indexed by track and by user type, but not by StepNumber.
            migrationBuilder.CreateIndex(
                name: "IX_AC_TrackDetail_TrackCode",
                table: "AC_TrackDetail",
                column: "TrackCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_TrackDetail_UserTypeCode",
                table: "AC_TrackDetail",
                column: "UserTypeCode");

            // AC_Transaction gets seven indexes, one for each foreign key; TransactionSerial,
            // TransactionYear and LocationCode are not indexed.
            migrationBuilder.CreateIndex(
                name: "IX_AC_Transaction_AuthorityCode",
                table: "AC_Transaction",
                column: "AuthorityCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_Transaction_CreatedBy",
                table: "AC_Transaction",
                column: "CreatedBy");

            migrationBuilder.CreateIndex(
                name: "IX_AC_Transaction_EmpTransactionCode",
                table: "AC_Transaction",
                column: "EmpTransactionCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_Transaction_ModifiedBy",
                table: "AC_Transaction",
                column: "ModifiedBy");

            migrationBuilder.CreateIndex(
                name: "IX_AC_Transaction_PriorityDegreeCode",
                table: "AC_Transaction",
                column: "PriorityDegreeCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_Transaction_TransactionCategoryCode",
                table: "AC_Transaction",
                column: "TransactionCategoryCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_Transaction_TransactionStatusCode",
                table: "AC_Transaction",
                column: "TransactionStatusCode");

            // AC_TransactionAuthority gets three: action type, authority and transaction.
            migrationBuilder.CreateIndex(
                name: "IX_AC_TransactionAuthority_ActionTypeCode",
                table: "AC_TransactionAuthority",
                column: "ActionTypeCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_TransactionAuthority_AuthorityCode",
                table: "AC_TransactionAuthority",
                column: "AuthorityCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_TransactionAuthority_TransactionCode",
                table: "AC_TransactionAuthority",
                column: "TransactionCode");

            // AC_TransactionAuthorityImage gets four, including SendImageBy but not the unchecked
            // ReceivingBy.
            migrationBuilder.CreateIndex(
                name: "IX_AC_TransactionAuthorityImage_ActionTypeCode",
                table: "AC_TransactionAuthorityImage",
                column: "ActionTypeCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_TransactionAuthorityImage_AuthorityCode",
                table: "AC_TransactionAuthorityImage",
                column: "AuthorityCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_TransactionAuthorityImage_SendImageBy",
                table: "AC_TransactionAuthorityImage",
                column: "SendImageBy");

            migrationBuilder.CreateIndex(
                name: "IX_AC_TransactionAuthorityImage_TransactionCode",
                table: "AC_TransactionAuthorityImage",
                column: "TransactionCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_TransactionEnquiry_TransactionCode",
                table: "AC_TransactionEnquiry",
                column: "TransactionCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_TransactionEnquiryReply_TransactionEnquiryId",
                table: "AC_TransactionEnquiryReply",
                column: "TransactionEnquiryId");

            migrationBuilder.CreateIndex(
                name: "IX_AC_TransactionFile_TransactionCode",
                table: "AC_TransactionFile",
                column: "TransactionCode");

            // AC_TransactionHistory gets seven, one for each of its foreign keys.
            migrationBuilder.CreateIndex(
                name: "IX_AC_TransactionHistory_AuthorityExportCode",
                table: "AC_TransactionHistory",
                column: "AuthorityExportCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_TransactionHistory_AuthorityReleaseCode",
                table: "AC_TransactionHistory",
                column: "AuthorityReleaseCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_TransactionHistory_ChangedBy",
                table: "AC_TransactionHistory",
                column: "ChangedBy");

            migrationBuilder.CreateIndex(
                name: "IX_AC_TransactionHistory_RecievedBy",
                table: "AC_TransactionHistory",
                column: "RecievedBy");

            migrationBuilder.CreateIndex(
                name: "IX_AC_TransactionHistory_TransactionCode",
                table: "AC_TransactionHistory",
                column: "TransactionCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_TransactionHistory_TransactionReplyCode",
                table: "AC_TransactionHistory",
                column: "TransactionReplyCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_TransactionHistory_TransactionStatusCode",
                table: "AC_TransactionHistory",
                column: "TransactionStatusCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_TransactionLocation_LocationCode",
                table: "AC_TransactionLocation",
                column: "LocationCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_TransactionLocation_TransactionCode",
                table: "AC_TransactionLocation",
                column: "TransactionCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_TransactionNotes_TransactionCode",
                table: "AC_TransactionNotes",
                column: "TransactionCode");

            // Both link columns of AC_TransactionRelated are indexed, so related transactions can
            // be found from either side.
            migrationBuilder.CreateIndex(
                name: "IX_AC_TransactionRelated_TransactionCode",
                table: "AC_TransactionRelated",
                column: "TransactionCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_TransactionRelated_TransactionRelatedCode",
                table: "AC_TransactionRelated",
                column: "TransactionRelatedCode");

            // AC_TransactionReply gets eight indexes, matching its eight foreign keys.
            migrationBuilder.CreateIndex(
                name: "IX_AC_TransactionReply_ActionTypeCode",
                table: "AC_TransactionReply",
                column: "ActionTypeCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_TransactionReply_AuthorityCode",
                table: "AC_TransactionReply",
                column: "AuthorityCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_TransactionReply_CreatedBy",
                table: "AC_TransactionReply",
                column: "CreatedBy");

            migrationBuilder.CreateIndex(
                name: "IX_AC_TransactionReply_ExportAuthorityCode",
                table: "AC_TransactionReply",
                column: "ExportAuthorityCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_TransactionReply_ModifiedBy",
                table: "AC_TransactionReply",
                column: "ModifiedBy");

            migrationBuilder.CreateIndex(
                name: "IX_AC_TransactionReply_RecommendedAuthorityCode",
                table: "AC_TransactionReply",
                column: "RecommendedAuthorityCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_TransactionReply_ReplyStatusCode",
                table: "AC_TransactionReply",
                column: "ReplyStatusCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_TransactionReply_TransactionCode",
                table: "AC_TransactionReply",
                column: "TransactionCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_TransactionReplyFile_TransactionReplyCode",
                table: "AC_TransactionReplyFile",
                column: "TransactionReplyCode");

            migrationBuilder.CreateIndex(
                name: "IX_AC_TransactionTemplate_EmailTemplateTypeCode",
                table: "AC_TransactionTemplate",
                column: "EmailTemplateTypeCode");

            // Only NotificationCode is indexed on NotificationUser; UserCode has no index.
            migrationBuilder.CreateIndex(
                name: "IX_NotificationUser_NotificationCode",
                table: "NotificationUser",
                column: "NotificationCode");

            // SecurityUserAuthority is indexed by authority and by user, with no composite or
            // unique index over the pair.
            migrationBuilder.CreateIndex(
                name: "IX_SecurityUserAuthority_AuthorityCode",
                table: "SecurityUserAuthority",
                column: "AuthorityCode");

            migrationBuilder.CreateIndex(
                name: "IX_SecurityUserAuthority_SecurityUserCode",
                table: "SecurityUserAuthority",
                column: "SecurityUserCode");

            migrationBuilder.CreateIndex(
                name: "IX_SecurityUserAuthorityHistory_SecurityUserAuthorityCode",
                table: "SecurityUserAuthorityHistory",
                column: "SecurityUserAuthorityCode");

            migrationBuilder.CreateIndex(
                name: "IX_SecurityUserLocation_LocationCode",
                table: "SecurityUserLocation",
                column: "LocationCode");

            migrationBuilder.CreateIndex(
                name: "IX_SecurityUserLocation_SecurityUserCode",
                table: "SecurityUserLocation",
                column: "SecurityUserCode");

            // Fixed codes the code looks up by value: transaction and employee-request statuses,
            // the default priority degree (3), the user types that tracks and
            // privilege levels name (1-5 as Utilities.UserType, 16, 17), the content template types
            // (118 transaction, 119 reply), and, for the AdminComm module (2), an e-mail template type with its default
            // template for each EmailTemplateCodes value, and the default referral content (type ForReferals, 12).
            migrationBuilder.InsertData(
                table: "AC_TransactionStatus",
                columns: new[] { "TransactionStatusCode", "Name", "Arabic_Name", "StatusColor", "IsVisible" },
                values: new object[,]
                {
                    { 1, "Draft", "مسودة", "#9e9e9e", true },
                    { 2, "At administrative communications", "لدى الاتصالات الإدارية", "#2196f3", true },
                    { 3, "At the CEO", "لدى الرئيس التنفيذي", "#673ab7", true },
                    { 4, "Under action", "قيد الإجراء", "#ff9800", true },
                    { 5, "Closed", "مغلقة", "#4caf50", true },
                    { 6, "New", "جديدة", "#03a9f4", true },
                    { 7, "Referred", "محالة", "#795548", true },
                    { 8, "Skipped", "متجاوزة", "#607d8b", true },
                    { 9, "Exported", "مصدرة", "#009688", true },
                    { 10, "Closed and filed", "مغلقة ومحفوظة", "#8bc34a", true },
                    { 11, "Pending on authority", "معلقة لدى جهة", "#ffc107", true },
                    { 12, "Under reply", "قيد الرد", "#ff5722", true },
                    { 13, "Completed", "مكتملة", "#4caf50", true },
                    { 14, "Stopped", "موقوفة", "#f44336", true },
                    { 15, "Cancelled", "ملغاة", "#000000", true },
                    { 16, "Delivered", "مسلمة", "#3f51b5", true },
                    { 17, "Exported to correspondence", "محولة إلى معاملة", "#00bcd4", true },
                    { 20, "Opened", "مفتوحة", "#cddc39", true },
                    { 21, "Ignored", "مهملة", "#bdbdbd", true },
                    { 22, "Modification requested", "مطلوب تعديل الرد", "#ff9800", true }
                });
            // The employee-request status column is AUTO_INCREMENT, so these explicit codes are
            // stored as given and the next generated code becomes 8. Each StatusColor is a
            // seven-character hex colour, filling the varchar(7) exactly.
            migrationBuilder.InsertData(
                table: "AC_EmpTransactionStatus",
                columns: new[] { "EmpTransactionStatusCode", "Name", "Arabic_Name", "StatusColor" },
                values: new object[,]
                {
                    { 1, "Draft", "مسودة", "#9e9e9e" },
                    { 2, "Awaiting action", "بانتظار الإجراء", "#ff9800" },
                    { 3, "Sent to administrative communications", "مرسلة للاتصالات الإدارية", "#2196f3" },
                    { 4, "To be closed", "للإغلاق", "#8bc34a" },
                    { 5, "In progress", "قيد التنفيذ", "#03a9f4" },
                    { 6, "Converted to a transaction", "محولة إلى معاملة", "#009688" },
                    { 7, "Closed", "مغلقة", "#4caf50" }
                });
            // All three degrees use DurationType 1, so Duration counts 1, 2 and 5 of that one
            // unit. The reminder columns are left null. The key is AUTO_INCREMENT, so the next
            // generated degree would be 4.
            migrationBuilder.InsertData(
                table: "AC_PriorityDegree",
                columns: new[] { "PriorityDegreeCode", "Name", "Arabic_Name", "Duration", "DurationType", "DegreeColor" },
                values: new object[,]
                {
                    { 1, "Very urgent", "عاجل جدا", 1, 1, "#f44336" },
                    { 2, "Urgent", "عاجل", 2, 1, "#ff9800" },
                    { 3, "Normal", "عادي", 5, 1, "#4caf50" }
                });
            // UserType has no AUTO_INCREMENT, so these are the only user types until another
            // insert names more. HaveEmployee is true for 1 to 5 and false for 16 and 17.
            // IsVisible is set to 1 explicitly, the same value its default would give.
            migrationBuilder.InsertData(
                table: "UserType",
                columns: new[] { "UserTypeCode", "Name", "Arabic_Name", "HaveEmployee", "IsVisible" },
                values: new object[,]
                {
                    { 1, "Administrative manager", "المدير الإداري", true, true },
                    { 2, "Manager", "المدير المباشر", true, true },
                    { 3, "Department manager", "مدير الإدارة", true, true },
                    { 4, "Division manager", "مدير القطاع", true, true },
                    { 5, "Employee", "الموظف", true, true },
                    { 16, "Correspondence clerk", "كاتب الاتصالات", false, true },
                    { 17, "Correspondence supervisor", "مشرف الاتصالات", false, true }
                });
            // All 42 rows set AppModuleCode 2, no RequestTypeCode and HaveUserAccount 0,
            // overriding its default of 1. Codes 1 to 40 are not editable and use the same text
            // for Name and Arabic_Name; 118 and 119 are editable and carry Arabic names. These
            // rows must go in before the AC_TransactionTemplate row, whose foreign key needs its
            // type to exist.
            migrationBuilder.InsertData(
                table: "EmailTemplateType",
                columns: new[] { "EmailTemplateTypeCode", "Name", "Arabic_Name", "IsEditable", "AppModuleCode", "RequestTypeCode", "HaveUserAccount" },
                values: new object[,]
                {
                    { 1, "Ac Add Reply To General Authority Only", "Ac Add Reply To General Authority Only", false, 2, null, false },
                    { 2, "Ac Hr Notify", "Ac Hr Notify", false, 2, null, false },
                    { 3, "Ac New Enquiry", "Ac New Enquiry", false, 2, null, false },
                    { 4, "Ac Send Reply To General Auth", "Ac Send Reply To General Auth", false, 2, null, false },
                    { 5, "Ac Take Action On Reply", "Ac Take Action On Reply", false, 2, null, false },
                    { 6, "Ac Take Action On Reply From General Auth", "Ac Take Action On Reply From General Auth", false, 2, null, false },
                    { 7, "Action Notification", "Action Notification", false, 2, null, false },
                    { 8, "Add Employee Transaction", "Add Employee Transaction", false, 2, null, false },
                    { 9, "Admin Comm Decision Signed Code", "Admin Comm Decision Signed Code", false, 2, null, false },
                    { 10, "All Transaction Notifications", "All Transaction Notifications", false, 2, null, false },
                    { 11, "Edit Employee Transaction", "Edit Employee Transaction", false, 2, null, false },
                    { 12, "For Referals", "For Referals", false, 2, null, false },
                    { 13, "Inquiry Reply For Company", "Inquiry Reply For Company", false, 2, null, false },
                    { 14, "Inquiry Reply Stopped", "Inquiry Reply Stopped", false, 2, null, false },
                    { 15, "Mail To Authority To Delivert", "Mail To Authority To Delivert", false, 2, null, false },
                    { 16, "Mail To Authority To Export", "Mail To Authority To Export", false, 2, null, false },
                    { 17, "New Transaction Notification", "New Transaction Notification", false, 2, null, false },
                    { 18, "Request Update Employee Transaction", "Request Update Employee Transaction", false, 2, null, false },
                    { 19, "Send Email", "Send Email", false, 2, null, false },
                    { 20, "Share Transaction", "Share Transaction", false, 2, null, false },
                    { 21, "Sign Approval Reassign Approval", "Sign Approval Reassign Approval", false, 2, null, false },
                    { 22, "Source Transaction Returned", "Source Transaction Returned", false, 2, null, false },
                    { 23, "Transaction Archiving Approval", "Transaction Archiving Approval", false, 2, null, false },
                    { 24, "Transaction Deactivation", "Transaction Deactivation", false, 2, null, false },
                    { 25, "Transaction Has New Action", "Transaction Has New Action", false, 2, null, false },
                    { 26, "Transaction Has New Authority", "Transaction Has New Authority", false, 2, null, false },
                    { 27, "Transaction Inquiry Send To Department", "Transaction Inquiry Send To Department", false, 2, null, false },
                    { 28, "Transaction Letter Edit", "Transaction Letter Edit", false, 2, null, false },
                    { 29, "Transaction Modification Notification", "Transaction Modification Notification", false, 2, null, false },
                    { 30, "Transaction New Decision", "Transaction New Decision", false, 2, null, false },
                    { 31, "Transaction New Replies", "Transaction New Replies", false, 2, null, false },
                    { 32, "Transaction Re Archive", "Transaction Re Archive", false, 2, null, false },
                    { 33, "Transaction Reactive", "Transaction Reactive", false, 2, null, false },
                    { 34, "Transaction Referral To Department - Authority Notification", "Transaction Referral To Department - Authority Notification", false, 2, null, false },
                    { 35, "Transaction Referral To Department - Emp Notification", "Transaction Referral To Department - Emp Notification", false, 2, null, false },
                    { 36, "Transaction Referred To Unit Of Location", "Transaction Referred To Unit Of Location", false, 2, null, false },
                    { 37, "Transaction Refusal Approval", "Transaction Refusal Approval", false, 2, null, false },
                    { 38, "Transfer Transaction Approval", "Transfer Transaction Approval", false, 2, null, false },
                    { 39, "Transfer Transaction New Decision", "Transfer Transaction New Decision", false, 2, null, false },
                    { 40, "Update Request For General Auth", "Update Request For General Auth", false, 2, null, false },
                    { 118, "Transaction content", "محتوى المعاملة", true, 2, null, false },
                    { 119, "Reply content", "محتوى الرد", true, 2, null, false }
                });
            // Template code equals type code for 1 to 40, and each row is the default for its
            // type. Subject repeats the name, and Body is an HTML paragraph with @Model
            // placeholders, which are stored as text, so renaming a property they name leaves the
            // old placeholder in the stored body. EmailTemplate has no foreign key to
            // EmailTemplateType, so its place relative to the type rows is free.
            migrationBuilder.InsertData(
                table: "EmailTemplate",
                columns: new[] { "EmailTemplateCode", "Name", "Arabic_Name", "EmailTemplateTypeCode", "Subject", "Body", "IsDefault" },
                values: new object[,]
                {
                    { 1, "Ac Add Reply To General Authority Only", "Ac Add Reply To General Authority Only", 1, "Ac Add Reply To General Authority Only", "<p>Transaction @Model.TransactionEncode: reply of @Model.AuthorityName on @Model.ReplyDate</p>", true },
                    { 2, "Ac Hr Notify", "Ac Hr Notify", 2, "Ac Hr Notify", "<p>Transaction @Model.TransactionEncode (@Model.TransactionDate, @Model.ReleaseAuthority): @Model.Subject</p>", true },
                    { 3, "Ac New Enquiry", "Ac New Enquiry", 3, "Ac New Enquiry", "<p>Transaction @Model.TransactionEncode (@Model.TransactionDate, @Model.ReleaseAuthority): @Model.Subject</p>", true },
                    { 4, "Ac Send Reply To General Auth", "Ac Send Reply To General Auth", 4, "Ac Send Reply To General Auth", "<p>Transaction @Model.TransactionEncode: reply of @Model.AuthorityName on @Model.ReplyDate</p>", true },
                    { 5, "Ac Take Action On Reply", "Ac Take Action On Reply", 5, "Ac Take Action On Reply", "<p>Transaction @Model.TransactionEncode: reply of @Model.AuthorityName on @Model.ReplyDate</p>", true },
                    { 6, "Ac Take Action On Reply From General Auth", "Ac Take Action On Reply From General Auth", 6, "Ac Take Action On Reply From General Auth", "<p>Transaction @Model.TransactionEncode: reply of @Model.AuthorityName on @Model.ReplyDate</p>", true },
                    { 7, "Action Notification", "Action Notification", 7, "Action Notification", "<p>Transaction @Model.TransactionEncode (@Model.TransactionDate, @Model.ReleaseAuthority): @Model.Subject</p>", true },
                    { 8, "Add Employee Transaction", "Add Employee Transaction", 8, "Add Employee Transaction", "<p>@Model.EmployeeName, @Model.TransactionDate: @Model.Subject</p>", true },
                    { 9, "Admin Comm Decision Signed Code", "Admin Comm Decision Signed Code", 9, "Admin Comm Decision Signed Code", "<p>Decision @Model.DecisionEncode (@Model.DecisionType, @Model.DecisionDate): @Model.Subject</p>", true },
                    { 10, "All Transaction Notifications", "All Transaction Notifications", 10, "All Transaction Notifications", "<p>Transaction @Model.TransactionEncode (@Model.TransactionDate, @Model.ReleaseAuthority): @Model.Subject</p>", true },
                    { 11, "Edit Employee Transaction", "Edit Employee Transaction", 11, "Edit Employee Transaction", "<p>@Model.EmployeeName, @Model.TransactionDate: @Model.Subject</p>", true },
                    { 12, "For Referals", "For Referals", 12, "For Referals", "<p>Transaction @Model.TransactionEncode (@Model.TransactionDate, @Model.ReleaseAuthority): @Model.Subject</p>", true },
                    { 13, "Inquiry Reply For Company", "Inquiry Reply For Company", 13, "Inquiry Reply For Company", "<p>Transaction @Model.TransactionEncode: reply of @Model.AuthorityName on @Model.ReplyDate</p>", true },
                    { 14, "Inquiry Reply Stopped", "Inquiry Reply Stopped", 14, "Inquiry Reply Stopped", "<p>Transaction @Model.TransactionEncode: reply of @Model.AuthorityName on @Model.ReplyDate</p>", true },
                    { 15, "Mail To Authority To Delivert", "Mail To Authority To Delivert", 15, "Mail To Authority To Delivert", "<p>Transaction @Model.TransactionEncode (@Model.TransactionDate, @Model.ReleaseAuthority): @Model.Subject</p>", true },
                    { 16, "Mail To Authority To Export", "Mail To Authority To Export", 16, "Mail To Authority To Export", "<p>Transaction @Model.TransactionEncode (@Model.TransactionDate, @Model.ReleaseAuthority): @Model.Subject</p>", true },
                    { 17, "New Transaction Notification", "New Transaction Notification", 17, "New Transaction Notification", "<p>Transaction @Model.TransactionEncode (@Model.TransactionDate, @Model.ReleaseAuthority): @Model.Subject</p>", true },
                    { 18, "Request Update Employee Transaction", "Request Update Employee Transaction", 18, "Request Update Employee Transaction", "<p>@Model.EmployeeName, @Model.TransactionDate: @Model.Subject</p>", true },
                    { 19, "Send Email", "Send Email", 19, "Send Email", "<p>Transaction @Model.TransactionEncode (@Model.TransactionDate, @Model.ReleaseAuthority): @Model.Subject</p>", true },
                    { 20, "Share Transaction", "Share Transaction", 20, "Share Transaction", "<p>Transaction @Model.TransactionEncode (@Model.TransactionDate, @Model.ReleaseAuthority): @Model.Subject</p>", true },
                    { 21, "Sign Approval Reassign Approval", "Sign Approval Reassign Approval", 21, "Sign Approval Reassign Approval", "<p>Transaction @Model.TransactionEncode (@Model.TransactionDate, @Model.ReleaseAuthority): @Model.Subject</p>", true },
                    { 22, "Source Transaction Returned", "Source Transaction Returned", 22, "Source Transaction Returned", "<p>Transaction @Model.TransactionEncode (@Model.TransactionDate, @Model.ReleaseAuthority): @Model.Subject</p>", true },
                    { 23, "Transaction Archiving Approval", "Transaction Archiving Approval", 23, "Transaction Archiving Approval", "<p>Transaction @Model.TransactionEncode (@Model.TransactionDate, @Model.ReleaseAuthority): @Model.Subject</p>", true },
                    { 24, "Transaction Deactivation", "Transaction Deactivation", 24, "Transaction Deactivation", "<p>Transaction @Model.TransactionEncode (@Model.TransactionDate, @Model.ReleaseAuthority): @Model.Subject</p>", true },
                    { 25, "Transaction Has New Action", "Transaction Has New Action", 25, "Transaction Has New Action", "<p>Transaction @Model.TransactionEncode (@Model.TransactionDate, @Model.ReleaseAuthority): @Model.Subject</p>", true },
                    { 26, "Transaction Has New Authority", "Transaction Has New Authority", 26, "Transaction Has New Authority", "<p>Transaction @Model.TransactionEncode (@Model.TransactionDate, @Model.ReleaseAuthority): @Model.Subject</p>", true },
                    { 27, "Transaction Inquiry Send To Department", "Transaction Inquiry Send To Department", 27, "Transaction Inquiry Send To Department", "<p>Transaction @Model.TransactionEncode (@Model.TransactionDate, @Model.ReleaseAuthority): @Model.Subject</p>", true },
                    { 28, "Transaction Letter Edit", "Transaction Letter Edit", 28, "Transaction Letter Edit", "<p>Transaction @Model.TransactionEncode (@Model.TransactionDate, @Model.ReleaseAuthority): @Model.Subject</p>", true },
                    { 29, "Transaction Modification Notification", "Transaction Modification Notification", 29, "Transaction Modification Notification", "<p>Transaction @Model.TransactionEncode (@Model.TransactionDate, @Model.ReleaseAuthority): @Model.Subject</p>", true },
                    { 30, "Transaction New Decision", "Transaction New Decision", 30, "Transaction New Decision", "<p>Transaction @Model.TransactionEncode (@Model.TransactionDate, @Model.ReleaseAuthority): @Model.Subject</p>", true },
                    { 31, "Transaction New Replies", "Transaction New Replies", 31, "Transaction New Replies", "<p>Transaction @Model.TransactionEncode (@Model.TransactionDate, @Model.ReleaseAuthority): @Model.Subject</p>", true },
                    { 32, "Transaction Re Archive", "Transaction Re Archive", 32, "Transaction Re Archive", "<p>Transaction @Model.TransactionEncode (@Model.TransactionDate, @Model.ReleaseAuthority): @Model.Subject</p>", true },
                    { 33, "Transaction Reactive", "Transaction Reactive", 33, "Transaction Reactive", "<p>Transaction @Model.TransactionEncode (@Model.TransactionDate, @Model.ReleaseAuthority): @Model.Subject</p>", true },
                    { 34, "Transaction Referral To Department - Authority Notification", "Transaction Referral To Department - Authority Notification", 34, "Transaction Referral To Department - Authority Notification", "<p>Transaction @Model.TransactionEncode (@Model.TransactionDate, @Model.ReleaseAuthority): @Model.Subject</p>", true },
                    { 35, "Transaction Referral To Department - Emp Notification", "Transaction Referral To Department - Emp Notification", 35, "Transaction Referral To Department - Emp Notification", "<p>Transaction @Model.TransactionEncode (@Model.TransactionDate, @Model.ReleaseAuthority): @Model.Subject</p>", true },
                    { 36, "Transaction Referred To Unit Of Location", "Transaction Referred To Unit Of Location", 36, "Transaction Referred To Unit Of Location", "<p>Transaction @Model.TransactionEncode (@Model.TransactionDate, @Model.ReleaseAuthority): @Model.Subject</p>", true },
                    { 37, "Transaction Refusal Approval", "Transaction Refusal Approval", 37, "Transaction Refusal Approval", "<p>Transaction @Model.TransactionEncode (@Model.TransactionDate, @Model.ReleaseAuthority): @Model.Subject</p>", true },
                    { 38, "Transfer Transaction Approval", "Transfer Transaction Approval", 38, "Transfer Transaction Approval", "<p>Transaction @Model.TransactionEncode (@Model.TransactionDate, @Model.ReleaseAuthority): @Model.Subject</p>", true },
                    { 39, "Transfer Transaction New Decision", "Transfer Transaction New Decision", 39, "Transfer Transaction New Decision", "<p>Transaction @Model.TransactionEncode (@Model.TransactionDate, @Model.ReleaseAuthority): @Model.Subject</p>", true },
                    { 40, "Update Request For General Auth", "Update Request For General Auth", 40, "Update Request For General Auth", "<p>Transaction @Model.TransactionEncode: reply of @Model.AuthorityName on @Model.ReplyDate</p>", true }
                });
            // A single referral template with IsDefault set; its Body uses the @Model.Authority
            // and @Model.AuthorityContent placeholders. The seed lives in this migration, so Down
            // removes it with the table and Up writes it again.
            migrationBuilder.InsertData(
                table: "AC_TransactionTemplate",
                columns: new[] { "TransactionTemplateCode", "Name", "Arabic_Name", "EmailTemplateTypeCode", "Body", "IsDefault" },
                values: new object[] { 1, "Referral", "إحالة", 12, "<p>Referred to @Model.Authority: @Model.AuthorityContent</p>", true });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Drops every table Up created, each child before the tables it points at, because
            // MySQL refuses to drop a table that another table's foreign key still references. All
            // data goes with them, seeds included.
            migrationBuilder.DropTable(
                name: "AC_AuthorityDelegation");

            migrationBuilder.DropTable(
                name: "AC_DecisionAuthority");

            migrationBuilder.DropTable(
                name: "AC_DecisionFile");

            migrationBuilder.DropTable(
                name: "AC_DecisionLocation");

            migrationBuilder.DropTable(
                name: "AC_EmployeeTrack");

            migrationBuilder.DropTable(
                name: "AC_EmpTransactionFile");

            migrationBuilder.DropTable(
                name: "AC_EmpTransactionHistory");

            migrationBuilder.DropTable(
                name: "AC_SecurityGroupExportAuthority");

            migrationBuilder.DropTable(
                name: "AC_SecurityGroupLevel");

            // AC_SecurityGroupTemplate has no foreign keys in either direction, so its position in
            // the order does not matter.
            migrationBuilder.DropTable(
                name: "AC_SecurityGroupTemplate");

            migrationBuilder.DropTable(
                name: "AC_SecurityGroupTransType");

            migrationBuilder.DropTable(
                name: "AC_SecurityUserExportAuthority");

            migrationBuilder.DropTable(
                name: "AC_SecurityUserLevel");

            migrationBuilder.DropTable(
                name: "AC_SecurityUserTemplate");

            migrationBuilder.DropTable(
                name: "AC_SecurityUserTransType");

            // AC_TrackDetail goes before AC_Track and UserType, both of which it references.
            migrationBuilder.DropTable(
                name: "AC_TrackDetail");

            migrationBuilder.DropTable(
                name: "AC_TransactionAuthority");

            migrationBuilder.DropTable(
                name: "AC_TransactionAuthorityImage");

            migrationBuilder.DropTable(
                name: "AC_TransactionEnquiryReply");

            migrationBuilder.DropTable(
                name: "AC_TransactionFile");

            // AC_TransactionHistory is dropped before AC_TransactionReply, AC_Transaction,
            // AC_TransactionStatus and AC_Authority, all of which it references.
            migrationBuilder.DropTable(
                name: "AC_TransactionHistory");

            migrationBuilder.DropTable(
                name: "AC_TransactionLocation");

            migrationBuilder.DropTable(
                name: "AC_TransactionNotes");

            migrationBuilder.DropTable(
                name: "AC_TransactionRelated");

            // Reply files go before AC_TransactionReply, which they point at.
            migrationBuilder.DropTable(
                name: "AC_TransactionReplyFile");

            // EmailTemplate has no foreign keys either way, so it can be dropped at any point.
            migrationBuilder.DropTable(
                name: "EmailTemplate");

            migrationBuilder.DropTable(
                name: "NotificationUser");

            migrationBuilder.DropTable(
                name: "SecurityUserAuthorityHistory");

            // SecurityUserEmailNotification has no foreign keys, so its place is free as well.
            migrationBuilder.DropTable(
                name: "SecurityUserEmailNotification");

            migrationBuilder.DropTable(
                name: "SecurityUserLocation");

            // AC_Decision goes only after AC_DecisionAuthority, AC_DecisionFile and
            // AC_DecisionLocation, which point at it, and before AC_DecisionType and AC_Authority,
            // which it references.
            migrationBuilder.DropTable(
                name: "AC_Decision");

            // AC_TransactionTemplate follows AC_SecurityUserTemplate, which references it, and
            // comes before EmailTemplateType, which it references.
            migrationBuilder.DropTable(
                name: "AC_TransactionTemplate");

            // The enquiry table follows AC_TransactionEnquiryReply, which points at it.
            migrationBuilder.DropTable(
                name: "AC_TransactionEnquiry");

            // AC_TransactionReply follows AC_TransactionHistory and AC_TransactionReplyFile, which
            // point at it, and precedes the authority, status, action-type and transaction tables
            // it references.
            migrationBuilder.DropTable(
                name: "AC_TransactionReply");

            // Notification follows NotificationUser, its only child.
            migrationBuilder.DropTable(
                name: "Notification");

            // SecurityUserAuthority follows SecurityUserAuthorityHistory, which points at it.
            migrationBuilder.DropTable(
                name: "SecurityUserAuthority");

            migrationBuilder.DropTable(
                name: "AC_DecisionType");

            // EmailTemplateType can go only after AC_TransactionTemplate and
            // AC_SecurityUserTemplate are gone.
            migrationBuilder.DropTable(
                name: "EmailTemplateType");

            // AC_ActionType follows the three tables that point at it: transaction authorities,
            // authority images and replies.
            migrationBuilder.DropTable(
                name: "AC_ActionType");

            // AC_Transaction goes once all eight of its child tables are gone, and before
            // AC_Authority and AC_EmpTransaction, which it references.
            migrationBuilder.DropTable(
                name: "AC_Transaction");

            // AC_Authority can go only after delegations, export links, user authorities,
            // decisions, decision and transaction authorities, images, transactions, replies and
            // history are all dropped.
            migrationBuilder.DropTable(
                name: "AC_Authority");

            // AC_EmpTransaction follows AC_Transaction, AC_EmpTransactionFile and
            // AC_EmpTransactionHistory, and precedes the status, degree, track, type and user-type
            // tables it references.
            migrationBuilder.DropTable(
                name: "AC_EmpTransaction");

            migrationBuilder.DropTable(
                name: "AC_TransactionCategory");

            // AC_TransactionStatus follows AC_Transaction, AC_TransactionReply and
            // AC_TransactionHistory, which all reference it.
            migrationBuilder.DropTable(
                name: "AC_TransactionStatus");

            migrationBuilder.DropTable(
                name: "AC_EmpTransactionStatus");

            // AC_PriorityDegree follows both AC_Transaction and AC_EmpTransaction.
            migrationBuilder.DropTable(
                name: "AC_PriorityDegree");

            // AC_Track follows AC_EmployeeTrack, AC_EmpTransaction and AC_TrackDetail, which point
            // at it.
            migrationBuilder.DropTable(
                name: "AC_Track");

            // UserType follows the four tables that point at it.
            migrationBuilder.DropTable(
                name: "UserType");

            // AC_TransactionType goes last, after AC_Track and every other table that references
            // it.
            migrationBuilder.DropTable(
                name: "AC_TransactionType");
        }
    }
}
