/*
 * Manages the application's database, which is either SQL Server through SqlClient or the built-in
 * database through SqlServerCe. It validates and test-connects connection strings, checks that the
 * main tables exist, creates the schema, and upgrades the schema one version at a time.
 * UpdateDbToLatestVersion reads the stored version with GetDbVersion and picks one Update_* step
 * by exact match. Each step opens its own connection and transaction, runs one readonly command
 * array, writes the reached version through SetDbVersion and commits. The loop then reads the
 * version again. The injected logger is needed only by the two connection-string checks, and
 * BackupDataBase works only on the configured built-in file.
 */
#region Usings

using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using quabeRia.Common;
using quabeRia.Entities;
using System.IO;
using Microsoft.Win32;
using quabeRia.Common.Helpers;
using quabeRia.Configurator;
using System.Globalization;
using System.Data.SqlServerCe;

#endregion

namespace quabeRia.Model
{
    /// <summary>
    /// Checks connection strings, reads the schema version from the Version table and applies the
    /// upgrade steps up to LatestDbVersion.
    /// </summary>
    public class DatabaseManager
    {
        #region Constructors

        /// <summary>
        /// Requires a logger because the validation and test methods write to it on failure and
        /// never check it for null.
        /// </summary>
        public DatabaseManager(IExceptionLogger logger)
        {
            // Rejecting null here means a manager can never be built whose failure paths would
            // throw a NullReferenceException instead of returning false.
            if (logger == null)
            {
                throw new ArgumentNullException("logger");
            }
            this.logger = logger;
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// Holds the logger passed to the constructor. ValidateConnectionString and
        /// TestConnectionToDb use it to record why a string was rejected, always through
        /// HideSecrets.
        /// </summary>
        public IExceptionLogger logger;

        /// <summary>
        /// This is the target of the upgrade loop. Raising it needs a matching command array,
        /// update method and branch in UpdateDbToLatestVersion. Versions are compared as decimals,
        /// so 2.10m equals 2.1m and cannot serve as a distinct later version.
        /// </summary>
        public const decimal LatestDbVersion = 2.9m;
        /// <summary>
        /// Version assumed when the Version row cannot be read or parsed.
        /// </summary>
        private const decimal PreviousDbVersion = 1.0m;

        /// <summary>
        /// Forms, Data and PIT-11 are dropped and created again here, and Latest is dropped, so
        /// rows in those tables do not survive this step. TaxOffices is created only when absent.
        /// The constraint additions check for existing constraints first (for a default, any default
        /// of the column), so they do not fail on tables that already have them.
        /// </summary>
        private readonly string[] commandsInEverySql = {
                 @"
                    IF NOT EXISTS ( SELECT  *
                                FROM    INFORMATION_SCHEMA.TABLES
                                WHERE   TABLE_NAME = 'TaxOffices' )
                    CREATE TABLE dbo.TaxOffices
                    (
                        ID INT IDENTITY(1, 1) NOT NULL, --CONSTRAINT PK_TaxOffices PRIMARY KEY ( ID ) NONCLUSTERED ,
                        Indent VARCHAR(50) NOT NULL
                                           CONSTRAINT CUQ_TaxOffices_Indent UNIQUE ( Indent ) ,
                        Data TEXT NULL,
                        Form INT NOT NULL,
                        Version VARCHAR(50) NOT NULL,
                        DateAdd DATETIME NOT NULL ,
                    ) ON [PRIMARY]",
                 @"IF EXISTS (SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'Data')
                      DROP TABLE [dbo].[Data]",
                 @"IF EXISTS (SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'Forms')
                      DROP TABLE [dbo].[Forms]",
                 @"CREATE TABLE [dbo].[Forms] (
	                    [ID] [int] IDENTITY (1, 1) NOT NULL ,
	                    --[UPO] [uniqueidentifier] NULL DEFAULT (NEWID()),
	                    [Name] [nvarchar] (50) COLLATE Polish_CI_AS NOT NULL ,
	                    [Task] [int] NOT NULL ,
	                    [Version] [nvarchar] (50) COLLATE Polish_CI_AS NOT NULL ,
	                    [Year] [smallint] NULL ,
                        [Section] [smallint] NULL ,
	                    [Period] [int] NULL ,
	                    --[Correction] [bit] NULL DEFAULT (0),
	                    [Data] [ntext] COLLATE Polish_CI_AS NULL ,
	                    [IsCorrected] [bit] NULL ,
	                    [UPONumberReceived] [nvarchar] (35) COLLATE Polish_CI_AS NULL ,
	                    [DateFrom] [datetime] NULL ,
	                    [DateTo] [datetime] NULL ,
	                    [TransferedToPit8C] [bit] NULL ,
                        [DateAdd] [datetime] NULL DEFAULT (GETDATE()),
                        [Budget] [int] NULL,
                        [Memory] [ntext] COLLATE Polish_CI_AS NULL,
                        Deadline DATETIME NULL
                    ) ON [PRIMARY]",
                 @"CREATE TABLE [dbo].[Data] (
	                    [ID] [int] IDENTITY (1, 1) NOT NULL ,
	                    [DateAdd] [datetime] NOT NULL ,
	                    [Value] [xml] NOT NULL
                    ) ON [PRIMARY]",
                 @"IF NOT EXISTS ( SELECT  *
                              FROM    INFORMATION_SCHEMA.CONSTRAINT_COLUMN_USAGE c
                              WHERE   TABLE_CATALOG = DB_NAME() AND
                                      TABLE_SCHEMA = 'dbo' AND
                                      TABLE_NAME = 'Forms' AND
                                      CONSTRAINT_NAME = 'PK_Forms' )
                   ALTER TABLE dbo.Forms 
                    ADD CONSTRAINT PK_Forms PRIMARY KEY NONCLUSTERED (ID)",
                 @"IF NOT EXISTS ( SELECT  *
                              FROM    sys.default_constraints
                              WHERE   parent_object_id = OBJECT_ID('dbo.Forms') AND
                                      COL_NAME(parent_object_id, parent_column_id) = 'DateAdd' )
                  ALTER TABLE dbo.Forms 
                    ADD CONSTRAINT DF_Forms_DateAdd DEFAULT (GETDATE()) FOR DateAdd",
                @"IF NOT EXISTS ( SELECT  *
                              FROM    sys.default_constraints
                              WHERE   parent_object_id = OBJECT_ID('dbo.Data') AND
                                      COL_NAME(parent_object_id, parent_column_id) = 'DateAdd' )
                  ALTER TABLE dbo.Data 
                    ADD CONSTRAINT DF_Data_DateAdd DEFAULT (GETDATE()) FOR DateAdd" ,
                 @"IF NOT EXISTS ( SELECT  *
                              FROM    INFORMATION_SCHEMA.CONSTRAINT_COLUMN_USAGE c
                              WHERE   TABLE_CATALOG = DB_NAME() AND
                                      TABLE_SCHEMA = 'dbo' AND
                                      TABLE_NAME = 'Data' AND
                                      CONSTRAINT_NAME = 'PK_Data' )
                  ALTER TABLE dbo.Data 
                    ADD CONSTRAINT PK_Data PRIMARY KEY NONCLUSTERED (ID)",
                @"IF EXISTS (SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'Latest')
	                  DROP TABLE [dbo].[Latest]",
                 @"IF EXISTS (SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'PIT-11')
	                  DROP TABLE [dbo].[PIT-11]",
                 @"CREATE TABLE [dbo].[PIT-11] (
	                    [ID] [int] IDENTITY (1, 1) NOT NULL ,
	                    --[UPO] [uniqueidentifier] NULL DEFAULT (NEWID()),
	                    [Name] [nvarchar] (50) COLLATE Polish_CI_AS NOT NULL ,
	                    [Task] [int] NOT NULL ,
	                    [Version] [nvarchar] (50) COLLATE Polish_CI_AS NOT NULL ,
	                    [Year] [smallint] NULL ,
	                    [Section] [smallint] NULL ,
	                    [Data] [ntext] COLLATE Polish_CI_AS NULL ,
	                    [DateAdd] [datetime] NULL DEFAULT (GETDATE()),
                        [Memory] [ntext] COLLATE Polish_CI_AS NULL,
                        [Compileted] [bit] NULL,
                        Employeer [ntext] COLLATE Polish_CI_AS NULL,
                        TaxOfficeID int null,
                        DateFrom DateTime null,
                        DateTo DateTime null,
                        createdDocumentVerion [nvarchar] (50) COLLATE Polish_CI_AS NULL
                    ) ON [PRIMARY]",
                 @"IF NOT EXISTS ( SELECT  *
                              FROM    INFORMATION_SCHEMA.CONSTRAINT_COLUMN_USAGE c
                              WHERE   TABLE_CATALOG = DB_NAME() AND
                                      TABLE_SCHEMA = 'dbo' AND
                                      TABLE_NAME = 'PIT-11' AND
                                      CONSTRAINT_NAME = 'PK_PIT-11' )
                   ALTER TABLE dbo.[PIT-11] 
                    ADD CONSTRAINT [PK_PIT-11] PRIMARY KEY NONCLUSTERED (ID)",
                 @"IF NOT EXISTS ( SELECT  *
                              FROM    sys.default_constraints
                              WHERE   parent_object_id = OBJECT_ID('dbo.[PIT-11]') AND
                                      COL_NAME(parent_object_id, parent_column_id) = 'DateAdd' )
                   ALTER TABLE dbo.[PIT-11] 
                    ADD CONSTRAINT [DF_PIT-11_DateAdd] DEFAULT (GETDATE()) FOR DateAdd"
                 };

        /// <summary>
        /// Both check first, since the 1.0 step already creates PIT-11 with createdDocumentVerion.
        /// </summary>
        private readonly string[] commandsToV21 = {
                  @"IF not EXISTS ( SELECT  *
              FROM    INFORMATION_SCHEMA.TABLES
              WHERE   TABLE_NAME = 'CCC')
                       create table CCC ( ID int, PITMemory ntext, PITAttachment varbinary(max) )",

                  @"IF NOT EXISTS ( SELECT  *
              FROM    INFORMATION_SCHEMA.COLUMNS
              WHERE   TABLE_NAME = 'PIT-11' and COLUMN_NAME='createdDocumentVerion')
                   ALTER TABLE [dbo].[PIT-11] ADD createdDocumentVerion NVARCHAR(50) NULL"
                 };

        /// <summary>
        /// Guarded by a column check, so it can run on a database that already has Deadline.
        /// </summary>
        private readonly string[] commandsToV22 = {
                 @"IF NOT EXISTS ( SELECT  *
              FROM    INFORMATION_SCHEMA.COLUMNS
              WHERE   TABLE_NAME = 'Forms' and COLUMN_NAME='Deadline')
                   alter table [Forms] ADD Deadline DATETIME NULL"
                  };

        /// <summary>
        /// CCC is dropped and its two columns are added to PIT-11 instead; both additions check for
        /// the column first.
        /// </summary>
        private readonly string[] commandsToV23 =
        {
                @"IF EXISTS ( SELECT  *
                    FROM    INFORMATION_SCHEMA.TABLES
                    WHERE   TABLE_NAME = 'CCC')
                    DROP TABLE [dbo].[CCC]",

                @"IF NOT EXISTS ( SELECT  *
              FROM    INFORMATION_SCHEMA.COLUMNS
              WHERE   TABLE_NAME = 'PIT-11' and COLUMN_NAME='PITMemory')
                   alter table dbo.[PIT-11] ADD PITMemory NTEXT NULL",

                @"IF NOT EXISTS ( SELECT  *
              FROM    INFORMATION_SCHEMA.COLUMNS
              WHERE   TABLE_NAME = 'PIT-11' and COLUMN_NAME='PITAttachment')
                   alter table dbo.[PIT-11] ADD PITAttachment VARBINARY(MAX) NULL",
                 };


        /// <summary>
        /// The column check makes this step a no-op when DocumentModifiedDate already exists. The
        /// new column is nullable, so existing Forms rows need no value.
        /// </summary>
        private readonly string[] commandsToV24 = {
              @"IF NOT EXISTS ( SELECT  *
              FROM    INFORMATION_SCHEMA.COLUMNS
              WHERE   TABLE_NAME = 'Forms' and COLUMN_NAME = 'DocumentModifiedDate')
              alter table dbo.[Forms] ADD [DocumentModifiedDate] [datetime] NULL"
        };

        /// <summary>
        /// Redefines an existing column, so PITAttachment must already exist when this runs.
        /// </summary>
        private readonly string[] commandsToV25 =
        {
                @"ALTER TABLE [dbo].[PIT-11] ALTER COLUMN [PITAttachment] [varbinary](max) NULL"
        };
        /// <summary>
        /// This step has no guard, so it runs on every database that reaches 2.5. On a Forms table
        /// created by the 1.0 step, Data is already ntext NULL, so this restates that definition.
        /// </summary>
        private readonly string[] commandsToV26 =
        {
                @"ALTER TABLE [dbo].[Forms] ALTER COLUMN [Data] ntext NULL"
        };
        /// <summary>
        /// Making these columns NOT NULL fails if any existing PIT-11 row holds NULL in them. The
        /// step then stops at the first failing statement.
        /// </summary>
        private readonly string[] commandsToV27 =
        {
             @"alter table dbo.[PIT-11] alter column [Data] ntext NOT NULL",
             @"alter table dbo.[PIT-11] alter column [DateAdd] [datetime] NOT NULL",
             @"alter table dbo.[PIT-11] alter column [Version] [nvarchar] (50) COLLATE Polish_CI_AS NOT NULL",
             @"alter table dbo.[PIT-11] alter column [Task] [int] NOT NULL",
             @"alter table dbo.[PIT-11] alter column [Name] [nvarchar] (50) COLLATE Polish_CI_AS NOT NULL",
        };
        
        /// <summary>
        /// One ALTER adds all the columns as nullable, so existing rows stay valid. The doubled
        /// quotes in the verbatim string produce quoted identifiers.
        /// </summary>
        private readonly string[] commandsToV28 =
        {
             @"ALTER TABLE [dbo].[PIT-11] ADD 
	[L22] [numeric](12, 2) NULL,
	[L23] [numeric](12, 2) NULL,
	[L24] [numeric](12, 2) NULL,
	[L25] [numeric](12, 2) NULL,
	[L26] [numeric](12, 2) NULL,
	[L27] [numeric](12, 2) NULL,
	[L28] [numeric](12, 2) NULL,
	[L29] [numeric](12, 2) NULL,
	[M30] [numeric](12, 2) NULL,
	[M30A] [bit] NULL,
	[L31] [numeric](12, 2) NULL,
	[L32] [numeric](12, 2) NULL,
	[L33] [numeric](12, 2) NULL,
	[L34] [int] NULL,
	[L35] [int] NULL,
	[L36] [numeric](12, 2) NULL,
	[L37] [numeric](12, 2) NULL,
	[L38] [numeric](12, 2) NULL,
	[M39] [numeric](12, 2) NULL,
	[M40StopAProgramu] [numeric](12, 2) NULL,
	[M40StopATrumExpress] [numeric](12, 2) NULL,
	[M41] [int] NULL,
	[L46] [int] NULL,
	[L47] [nvarchar](20) NULL,
	[L48] [nvarchar](15) NULL,
	[L49] [nvarchar](15) NULL,
	[L50] [nvarchar](25) NULL,
	[L51] [nvarchar](45) NULL,
	[L52] [nvarchar](30) NULL,
	[L53] [nvarchar](40) NULL,
	[L54] [nvarchar](30) NULL,
	[L55] [nvarchar](15) NULL,
	[L56] [nvarchar](8) NULL,
	[L57] [datetime] NULL,
	[L58] [datetime] NULL,
	[L59] [nvarchar](15) NULL,
	[L60] [nvarchar](11) NULL,

""PodatnikMiasto"" [nvarchar](30) NULL,
""PodatnikPopulatedPlaceSymbol"" [nvarchar](7) NULL,
""PodatnikCommunity"" [nvarchar](40) NULL,
""PodatnikCommunitySymbol"" [nvarchar](6) NULL,
""PodatnikDistrict"" [nvarchar](40) NULL,
""PodatnikCountry"" [nvarchar](40) NULL,
""PodatnikNazwaPelna"" [nvarchar](30) NULL,
""PodatnikPopulatedPlace"" [nvarchar](30) NULL,

""L15Country"" [nvarchar](40) NULL,
""L15Community"" [nvarchar](40) NULL,
""L15District"" [nvarchar](40) NULL,
""L15PopulatedPlace"" [nvarchar](30) NULL,
""L15Miasto"" [nvarchar](30) NULL,
""L15PopulatedPlaceSymbol"" [nvarchar](7) NULL,
""L15CommunitySymbol"" [nvarchar](6) NULL,
""L15NazwaPelna"" [nvarchar](30) NULL,

""L38Country"" [nvarchar](40) NULL,
""L38Community"" [nvarchar](40) NULL,
""L38District"" [nvarchar](40) NULL,
""L38PopulatedPlace"" [nvarchar](30) NULL,
""L38PopulatedPlaceSymbol"" [nvarchar](7) NULL,
""L38Miasto"" [nvarchar](30) NULL,
""L38Ulica"" [nvarchar](40) NULL,
""L38NrDomu"" [nvarchar](12) NULL,
""L38NrLokalu"" [nvarchar](9) NULL,
""L38KodPocztowy"" [nvarchar](6) NULL,
""L38Poczta"" [nvarchar](30) NULL,
""L38CommunitySymbol"" [nvarchar](6) NULL,
""L38NazwaPelna"" [nvarchar](30) NULL,

[L39Ulica] [nvarchar](40) NULL,
[L39NrDomu] [nvarchar](12) NULL,
[L39NrLokalu] [nvarchar](9) NULL,
[L39KodPocztowy] [nvarchar](6) NULL,
[L39Plec] [nvarchar](1) NULL,

[PracodawcaRodzajSkrocony] [nvarchar](2) NULL,
[PracodawcaPESEL] [nvarchar](11) NULL,
[PracodawcaNIP] [nvarchar](10) NULL,
[PracodawcaREGON] [nvarchar](14) NULL,
[PracodawcaDataZakończeniaDziałalności] [datetime] NULL

             "
        };
        /// <summary>
        /// Each entry runs as one batch inside the step's transaction, and the last entry refreshes
        /// statistics.
        /// </summary>
        private readonly string[] commandsToV29 =
        {
            @"IF NOT EXISTS (SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = 'dbo' AND TABLE_CATALOG = DB_NAME() AND TABLE_NAME = 'PIT-11' AND  COLUMN_NAME = 'PITAttachment' )
	                ALTER TABLE [dbo].[PIT-11] ADD [PITAttachment] VARBINARY (max) SPARSE NULL;
                    ELSE
                    UPDATE [dbo].[PIT-11] SET PITAttachment = NULL WHERE PITAttachment IS NOT NULL;
                    ALTER TABLE [dbo].[PIT-11] ALTER COLUMN [PITAttachment] [varbinary](max) SPARSE NULL; ",
            @"IF NOT EXISTS (SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = 'dbo' AND TABLE_CATALOG = DB_NAME() AND TABLE_NAME = 'PIT-11' AND COLUMN_NAME = 'M30A' ) 
                    ALTER TABLE [dbo].[PIT-11] ADD [M30A] BIT NULL;
                    ELSE 
                    UPDATE [dbo].[PIT-11] SET M30A = NULL where M30A is not null;
                    ALTER TABLE [dbo].[PIT-11] ALTER COLUMN [M30A] BIT GENERATED ALWAYS AS (CASE WHEN M30 = 0 THEN convert(BIT, '0') WHEN M30 > 0 THEN CONVERT(BIT, '1') ELSE NULL END) PERSISTED; ",
            @"IF NOT EXISTS (SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = 'dbo' AND TABLE_CATALOG = DB_NAME() AND TABLE_NAME = 'PIT-11' AND COLUMN_NAME = 'M40StopAProgramu' )
                ALTER TABLE [dbo].[PIT-11] ADD [M40StopAProgramu] NUMERIC (12, 2) NULL;
                ELSE 
                    UPDATE [dbo].[PIT-11] SET M40StopAProgramu = NULL where M40StopAProgramu is not null;
                ALTER TABLE [dbo].[PIT-11] ALTER COLUMN [M40StopAProgramu]
                    AS CASE WHEN M40 < 0 THEN  - M40 ELSE 0 END PERSISTED; ",
            @"IF NOT EXISTS (SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = 'dbo' AND TABLE_CATALOG = DB_NAME() AND TABLE_NAME = 'PIT-11' AND COLUMN_NAME = 'M40StopATrumExpress'
                                                                                                            AND DATA_TYPE = 'NUMERIC')
                    ALTER TABLE [dbo].[PIT-11] ADD [M40StopATrumExpress]  NUMERIC (12, 2) NULL;
                    ELSE 
                    UPDATE [dbo].[PIT-11] SET M40StopATrumExpress  = NULL where M40StopATrumExpress is not null;
                ALTER TABLE [dbo].[PIT-11] ALTER COLUMN  [M40StopATrumExpress] NUMERIC (12, 2) GENERATED ALWAYS AS (CASE WHEN M40 > 0 THEN M40 ELSE 0 END) PERSISTED;",
            @"IF NOT EXISTS (SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = 'dbo' AND TABLE_CATALOG = DB_NAME() AND TABLE_NAME = 'PIT-11' AND COLUMN_NAME = 'M40StopATrumExpress'
                                                                                                            AND DATA_TYPE = 'int')
                    ALTER TABLE [dbo].[PIT-11] ADD [M40StopATrumExpress]  NUMERIC (12, 2) NULL;
                    ELSE 
                    UPDATE [dbo].[PIT-11] SET M40StopATrumExpress  = NULL where M40StopATrumExpress is not null;
                    ALTER TABLE [dbo].[PIT-11] ALTER COLUMN  [M40StopATrumExpress] NUMERIC (12, 2) GENERATED ALWAYS AS (CASE WHEN M40 > 0 THEN M40 ELSE 0 END) PERSISTED;",
            @"EXEC sp_updatestats;"
        };

        #endregion

        #region DatabaseManager Members

        /// <summary>
        /// Only SQL Server strings are parsed here; every other type returns true without a check.
        /// Failures are logged with passwords masked.
        /// </summary>
        public bool ValidateConnectionString(DatabaseConnectionType type, string connectionString)
        {
            if (type == DatabaseConnectionType.SqlServer)
            {
                try
                {
                    // The builder is created only so that parsing happens. An unknown keyword or a
                    // malformed string throws here, and the built object is discarded.
                    new SqlConnectionStringBuilder(connectionString);
                }
                catch (Exception e)
                {
                    // The string is passed through HideSecrets before it is concatenated, so a
                    // password in it does not reach the log text.
                    logger.LogException(e, "Ciąg połączenia " + HideSecrets(connectionString) + "jest nieprawidłowy.");
                    // Parsing is the only check; no connection is attempted, so a well-formed
                    // string naming an unreachable server still returns true.
                    return false;
                }
            }

            // Reached either by a SqlServer string that parsed, or by any other connection type,
            // which is not inspected at all.
            return true;
        }

        /// <summary>
        /// For SQL Server, the 5-second timeout replaces any timeout in the given string, and only
        /// for this test. Built-in strings are opened as given. Other types return true without a
        /// connection.
        /// </summary>
        public bool TestConnectionToDb(DatabaseConnectionType type, string connectionString)
        {

            // Only SqlServer and BuiltIn are tried; any other type falls through to the final true
            // without opening anything.
            if (type == DatabaseConnectionType.SqlServer)
            {
                try
                {
                    // Parsing happens inside the try, so a malformed string is logged and returns
                    // false in the same way as a server that cannot be reached.
                    SqlConnectionStringBuilder csb = new SqlConnectionStringBuilder(connectionString);
                    // Changing the builder leaves the caller's string untouched; only the copy
                    // built from csb carries the shorter timeout. For example, "Connect
                    // Timeout=60" in the input still waits at most 5 seconds here.
                    csb.ConnectTimeout = 5;

                    // The using block closes the connection even when Open or ExecuteScalar
                    // throws, before the catch below logs the error.
                    using (var conn = new SqlConnection(csb.ConnectionString))
                    {
                        // Running a trivial query proves the server accepts commands on this
                        // login, not just that a socket opened. The result value itself is
                        // ignored.
                        var command = new SqlCommand("select 1", conn);
                        conn.Open();
                        command.ExecuteScalar();
                    }
                }
                catch (Exception e)
                {
                    logger.LogException(e, "Ciąg połączenia " + HideSecrets(connectionString) + "jest nieprawidłowy.");
                    return false;
                }
            }
            else if (type == DatabaseConnectionType.BuiltIn)
            {
                try
                {
                    // The built-in string is used exactly as given. There is no builder step, so
                    // no timeout is changed, and a malformed string fails inside the constructor
                    // or Open and is caught below.
                    using (var conn = new SqlCeConnection(connectionString))
                    {
                        var command = new SqlCeCommand("select 1", conn);

                        conn.Open();
                        command.ExecuteScalar();
                    }
                }
                catch (Exception e)
                {
                    // This is the same masked logging as the SqlServer branch, so both providers
                    // report failures in one form.
                    logger.LogException(e, "Ciąg połączenia " + HideSecrets(connectionString) + "jest nieprawidłowy.");
                    return false;
                }
            }
            // True means the query succeeded, or that the type was neither SqlServer nor BuiltIn.
            return true;
        }

        /// <summary>
        /// Sprawdza czy w bazie istnieje tabela Data
        /// </summary>
        public bool ChceckDataBaseSchema(DatabaseConnectionType type, string connectionString)
        {
            // Stays true for any type other than SqlServer, since only that branch checks
            // anything.
            bool result = true;

            // Only SqlServer is probed. A BuiltIn database always counts as having its schema
            // here, whatever its contents.
            if (type == DatabaseConnectionType.SqlServer)
            {
                try
                {
                    // Failure to open the connection is caught by the outer catch, which reports
                    // false just as a missing table does.
                    using (SqlConnection conn = new SqlConnection(connectionString))
                    {
                        conn.Open();

                        try
                        {
                            // Gives 1 only when Data, Forms and PIT-11 all exist, and no row
                            // otherwise.
                            var command = new SqlCommand("SELECT 1 WHERE OBJECT_ID('dbo.Data') IS NOT NULL AND OBJECT_ID('dbo.Forms') IS NOT NULL AND OBJECT_ID('dbo.[PIT-11]') IS NOT NULL", conn);

                            // When a table is missing, the query returns no row and ExecuteScalar
                            // gives null. Convert.ToInt32(null) is 0, so that case is caught by
                            // the != 1 test rather than the inner catch. With all three tables
                            // present the scalar is 1 and the result is true.
                            if (Convert.ToInt32(command.ExecuteScalar()) != 1)
                                result = false; //Nie ma tabeli Data
                            else
                                result = true; //Jest tabela Data
                        }
                        catch
                        {
                            //brak tabeli Data
                            result = false;
                        }
                    }
                }
                catch
                {
                    //brak połączenia z bazą
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Runs Global.MainDataTable as the statement under IF NOT EXISTS, so it runs only when
        /// there is no Version table. This method is for SQL Server only.
        /// </summary>
        public void CreateDbSchema(string connectionString)
        {
            // A SqlConnection is always used here, whatever connection type is configured, so this
            // method cannot create a built-in database.
            using (var conn = new SqlConnection(connectionString))
            {
                conn.Open();
                // In T-SQL, an IF without BEGIN...END controls only the single statement that
                // follows it. So only the first statement in Global.MainDataTable depends on the
                // Version table being absent; anything after that statement in the text runs every
                // time.
                new SqlCommand(@"
IF NOT EXISTS ( SELECT  *
                FROM    INFORMATION_SCHEMA.TABLES
                WHERE   TABLE_NAME = 'Version' )
"+Global.MainDataTable+ @"
", conn)
                .ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Returns the "ver" of row id 1, parsed with invariant culture so that "2.5" reads the
        /// same under any locale. A database without the Version table or its row gives 1.0. A
        /// failed query, a NULL value or an unparseable text throws, as does a failure to open
        /// the connection.
        /// </summary>
        public decimal GetDbVersion(DatabaseConnectionType type, string connectionString)
        {
            // Typed as IDbConnection so that the query and parameter code below is shared by both
            // providers.
            System.Data.IDbConnection conn;

            // The same provider switch appears in every update step, so adding a connection type
            // means extending each of them.
            switch (type)
            {
                case DatabaseConnectionType.BuiltIn:
                    conn = new SqlCeConnection(connectionString);
                    break;
                case DatabaseConnectionType.SqlServer:
                    conn = new SqlConnection(connectionString);
                    break;
                default:
                    // Only Builtin and SqlServer are handled; any other type throws before a
                    // connection is made.
                    throw new NotSupportedException(); //should never reach here
            }

            // Default value, for version of db without version table
            decimal returnValue = DatabaseManager.PreviousDbVersion;

            // The using block disposes the connection on every path, including when Open or
            // ExecuteScalar throws.
            using (conn)
            {

                System.Data.IDbCommand command;

                // Creating the command from the connection yields the matching provider's command
                // type without naming it.
                command = conn.CreateCommand();
                // The IF guard skips the SELECT when the Version table is absent. No result set
                // comes back, so ExecuteScalar returns null and the 1.0 default below is kept.
                command.CommandText = "IF OBJECT_ID('dbo.[Version]') IS NOT NULL select ver from dbo.[Version] where id=1";

                conn.Open();
                // ExecuteScalar returns the first column of the first row, or null when there is
                // no row id 1. A stored NULL arrives as DBNull, not null, so it passes the check
                // below and fails in Convert.ToDecimal.
                object version = command.ExecuteScalar();
                if (version != null)
                {
                    // A text value is parsed with a dot as the decimal separator, so "2.5" gives
                    // 2.5m even under a comma locale. "2.10" gives 2.10m, which compares equal to
                    // 2.1m, so the loop would pick the 2.1 step.
                    returnValue = Convert.ToDecimal(version, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                }

            }

            return returnValue;
        }

        /// <summary>
        /// Brings the database from its stored version up to LatestDbVersion. For example, a
        /// database at 2.7 runs Update_V27_To_V28, reads 2.8 back, runs Update_V28_To_V29, reads
        /// 2.9 and stops. Each step commits on its own, so if a later step fails, earlier steps
        /// stay applied. The DataException then leaves this method with the database at the last
        /// version reached.
        /// </summary>
        public void UpdateDbToLatestVersion(DatabaseConnectionType type, string connectionString)
        {

            // This is not inside a try, so a failure to connect or to read the version propagates
            // to the caller before any step runs.
            decimal dbVersion = GetDbVersion(type, connectionString);

            // After each step the version is read again from the database, and the next step is
            // chosen by exact match. A version of LatestDbVersion or higher ends the loop without
            // any step.
            while (dbVersion < LatestDbVersion)
            {
                // A database that has no Version table, or no row id 1, reads as 1.0 and lands
                // here. It therefore gets the full commandsInEverySql rebuild rather than an
                // incremental change.
                if (dbVersion == DatabaseManager.PreviousDbVersion)
                {
                    Update_PreviousVersion_To_V20(type, connectionString);
                }
                else if (dbVersion == 2.0m)
                {
                    Update_V20_To_V21(type, connectionString);
                }
                else if (dbVersion == 2.1m)
                {
                    Update_V21_To_V22(type, connectionString);
                }
                else if (dbVersion == 2.2m)
                {
                    Update_V22_To_V23(type, connectionString);
                }
                else if (dbVersion == 2.3m)
                {
                    Update_V23_To_V24(type, connectionString);
                }
                else if (dbVersion == 2.4m)
                {
                    Update_V24_To_V25(type, connectionString);
                }
                else if (dbVersion == 2.5m)
                {
                    Update_V25_To_V26(type, connectionString);
                }
                else if (dbVersion == 2.6m)
                {
                    Update_V26_To_V27(type, connectionString);
                }
                else if (dbVersion == 2.7m)
                {
                    Update_V27_To_V28(type, connectionString);
                }
                else if (dbVersion == 2.8m)
                {
                    Update_V28_To_V29(type, connectionString);
                }
                else
                {
                    // Any version below the latest that matches no step stops the upgrade with
                    // this exception.
                    throw new ApplicationException("Nieznana wersja bazy danych. Aplikacja zostanie zamknięta.");
                }
                // Reading the version back, rather than incrementing a local value, makes the next
                // choice depend on what SetDbVersion actually committed. A step that left the
                // version unchanged would be chosen again.
                dbVersion = GetDbVersion(type, connectionString);
            }
        }

        /// <summary>
        /// Writes the version a step has reached into row id 1 of the Version table, creating the
        /// table or the row when missing, inside the step's transaction.
        /// </summary>
        private static void SetDbVersion(IDbCommand command, decimal version)
        {
            // Using the caller's command keeps this statement inside the step's transaction. The
            // same single-statement scope of the IF applies here as in CreateDbSchema.
            command.CommandText = "IF OBJECT_ID('dbo.[Version]') IS NULL" + Global.MainDataTable;
            command.ExecuteNonQuery();

            // The UPDATE overwrites row id 1 when it exists. Otherwise @@ROWCOUNT is 0 and the row
            // is inserted, so after this call exactly that row holds the new version.
            command.CommandText = @"UPDATE dbo.[Version] SET ver = @ver WHERE id = 1
                IF @@ROWCOUNT = 0 INSERT INTO dbo.[Version] (id, ver) VALUES (1, @ver)";
            // The parameter comes from the command, so it is of the provider's own parameter type.
            IDbDataParameter parameter = command.CreateParameter();
            parameter.ParameterName = "@ver";
            // Stored as invariant text: 2.9m becomes "2.9", which the invariant parse in
            // GetDbVersion reads back as 2.9m.
            parameter.Value = version.ToString(CultureInfo.InvariantCulture);
            // The parameter stays on the command. This works only because SetDbVersion is the last
            // use of the command in each step; any later CommandText on it would carry @ver too.
            command.Parameters.Add(parameter);
            // An error here, such as a Version table whose columns do not fit, throws before the
            // caller's Commit, so the schema changes roll back with it.
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Every update step follows the same pattern. All commands run in one transaction, the
        /// first failing command stops the step, and the error is rethrown as DataException with
        /// the original as inner exception. Each step writes the version it reaches before it
        /// commits. Uncommitted work is not kept when the connection is disposed.
        /// </summary>
        private void Update_PreviousVersion_To_V20(DatabaseConnectionType type, string connectionString)
        {
            // Declared as the interface so one body serves both providers; only the constructor
            // differs in the switch.
            IDbConnection conn;

            switch (type)
            {
                case DatabaseConnectionType.BuiltIn:
                    conn = new SqlCeConnection(connectionString);
                    break;
                case DatabaseConnectionType.SqlServer:
                    conn = new SqlConnection(connectionString);
                    break;
                default:
                    throw new NotSupportedException(); //should never reach here
            }

            using (conn)
            {
                try
                {
                    conn.Open();

                    // The transaction is started before the command exists, and every statement in
                    // the step runs under it.
                    System.Data.IDbTransaction transaction = conn.BeginTransaction();
                    IDbCommand command = conn.CreateCommand();
                    // SqlClient refuses to execute a command on a connection with a pending local
                    // transaction unless the command's Transaction is set, so this assignment is
                    // required and not just tidy.
                    command.Transaction = transaction;

                    // Order matters in this array. Data and Forms are dropped before they are
                    // created again, and each primary key and default is added only after its
                    // table exists.
                    foreach (string cmd in commandsInEverySql) //in every iteration we look for and execute all commands so we are 100% sure it's right
                    {
                        command.CommandText = cmd;
                        // The first statement that throws skips the rest of the loop, SetDbVersion
                        // and Commit, and goes to the catch.
                        command.ExecuteNonQuery();
                    }

                    // Writing 2.0 inside the same transaction ties the version to the schema
                    // change: both commit together or neither does.
                    SetDbVersion(command, 2.0m);
                    transaction.Commit();

                }
                catch (Exception ex)
                {
                    // Wrapping hides the provider's exception type from callers, but the inner
                    // exception keeps it along with the server's error details.
                    throw new DataException(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Dodanie tabeli z memory formularza PIT
        /// </summary>
        private void Update_V20_To_V21(DatabaseConnectionType type, string connectionString)
        {
            // The commands variable is set per provider, but both branches assign the same array,
            // so the provider choice affects only the connection class.
            IDbConnection conn;
            string[] commands;

            switch (type)
            {
                case DatabaseConnectionType.BuiltIn:
                    conn = new SqlCeConnection(connectionString);
                    commands = commandsToV21;
                    break;
                case DatabaseConnectionType.SqlServer:
                    conn = new SqlConnection(connectionString);
                    commands = commandsToV21;
                    break;
                default:
                    throw new NotSupportedException(); //should never reach here
            }

            using (conn)
            {
                try
                {
                    conn.Open();

                    // After a failure, disposing the connection discards this transaction, so a
                    // later run of UpdateDbToLatestVersion starts again at 2.0 and repeats this
                    // step.
                    System.Data.IDbTransaction transaction = conn.BeginTransaction();
                    IDbCommand command = conn.CreateCommand();
                    command.Transaction = transaction;

                    foreach (string cmd in commands)
                    {
                        command.CommandText = cmd;
                        command.ExecuteNonQuery();
                    }

                    // Recording 2.1 makes the next loop pass select Update_V21_To_V22.
                    SetDbVersion(command, 2.1m);
                    transaction.Commit();

                }
                catch (Exception ex)
                {
                    throw new DataException(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Unlike the steps on either side, this one reads commandsToV22 directly rather than
        /// through a per-provider variable; the effect is the same.
        /// </summary>
        private void Update_V21_To_V22(DatabaseConnectionType type, string connectionString)
        {
            IDbConnection conn;

            switch (type)
            {
                case DatabaseConnectionType.BuiltIn:
                    conn = new SqlCeConnection(connectionString);
                    break;
                case DatabaseConnectionType.SqlServer:
                    conn = new SqlConnection(connectionString);
                    break;
                default:
                    throw new NotSupportedException(); //should never reach here
            }

            using (conn)
            {
                try
                {
                    conn.Open();

                    System.Data.IDbTransaction transaction = conn.BeginTransaction();
                    IDbCommand command = conn.CreateCommand();
                    command.Transaction = transaction;

                    foreach (string cmd in commandsToV22)
                    {
                        command.CommandText = cmd;
                        command.ExecuteNonQuery();
                    }

                    // Writes 2.2, which the loop maps to Update_V22_To_V23.
                    SetDbVersion(command, 2.2m);
                    transaction.Commit();

                }
                catch (Exception ex)
                {
                    throw new DataException(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// This step replaces the CCC table from the previous step with two PIT-11 columns. Any
        /// rows in CCC are dropped with the table and are not copied.
        /// </summary>
        private void Update_V22_To_V23(DatabaseConnectionType type, string connectionString)
        {
            IDbConnection conn;

            switch (type)
            {
                case DatabaseConnectionType.BuiltIn:
                    conn = new SqlCeConnection(connectionString);
                    break;
                case DatabaseConnectionType.SqlServer:
                    conn = new SqlConnection(connectionString);
                    break;
                default:
                    throw new NotSupportedException(); //should never reach here
            }

            using (conn)
            {
                try
                {
                    conn.Open();

                    System.Data.IDbTransaction transaction = conn.BeginTransaction();
                    IDbCommand command = conn.CreateCommand();
                    command.Transaction = transaction;

                    foreach (string cmd in commandsToV23)
                    {
                        command.CommandText = cmd;
                        command.ExecuteNonQuery();
                    }

                    // Writes 2.3, which the loop maps to Update_V23_To_V24.
                    SetDbVersion(command, 2.3m);
                    transaction.Commit();

                }
                catch (Exception ex)
                {
                    throw new DataException(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// This runs only on databases at exactly 2.3, and adds one nullable column to Forms.
        /// </summary>
        private void Update_V23_To_V24(DatabaseConnectionType type, string connectionString)
        {
            IDbConnection conn;
            string[] commands;

            switch (type)
            {
                case DatabaseConnectionType.BuiltIn:
                    conn = new SqlCeConnection(connectionString);
                    commands = commandsToV24;
                    break;
                case DatabaseConnectionType.SqlServer:
                    conn = new SqlConnection(connectionString);
                    commands = commandsToV24;
                    break;
                default:
                    throw new NotSupportedException(); //should never reach here
            }

            using (conn)
            {
                try
                {
                    conn.Open();

                    System.Data.IDbTransaction transaction = conn.BeginTransaction();
                    IDbCommand command = conn.CreateCommand();
                    command.Transaction = transaction;

                    foreach (string cmd in commands)
                    {
                        command.CommandText = cmd;
                        command.ExecuteNonQuery();
                    }

                    // Writes 2.4, which the loop maps to Update_V24_To_V25.
                    SetDbVersion(command, 2.4m);
                    transaction.Commit();

                }
                catch (Exception ex)
                {
                    throw new DataException(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Depends on the PITAttachment column added in the 2.3 step. Its single ALTER has no
        /// existence check and fails if the column is absent.
        /// </summary>
        private void Update_V24_To_V25(DatabaseConnectionType type, string connectionString)
        {
            IDbConnection conn;
            string[] commands;

            switch (type)
            {
                case DatabaseConnectionType.BuiltIn:
                    conn = new SqlCeConnection(connectionString);
                    commands = commandsToV25;
                    break;
                case DatabaseConnectionType.SqlServer:
                    conn = new SqlConnection(connectionString);
                    commands = commandsToV25;
                    break;
                default:
                    throw new NotSupportedException(); //should never reach here
            }

            using (conn)
            {
                try
                {
                    conn.Open();

                    System.Data.IDbTransaction transaction = conn.BeginTransaction();
                    IDbCommand command = conn.CreateCommand();
                    command.Transaction = transaction;

                    foreach (string cmd in commands)
                    {
                        command.CommandText = cmd;
                        command.ExecuteNonQuery();
                    }

                    // Writes 2.5, which the loop maps to Update_V25_To_V26.
                    SetDbVersion(command, 2.5m);
                    transaction.Commit();

                }
                catch (Exception ex)
                {
                    throw new DataException(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Runs the unguarded Forms.Data redefinition. Since SQL Server DDL is transactional, a
        /// failure leaves the column as it was.
        /// </summary>
        private void Update_V25_To_V26(DatabaseConnectionType type, string connectionString)
        {
            IDbConnection conn;
            string[] commands;

            switch (type)
            {
                case DatabaseConnectionType.BuiltIn:
                    conn = new SqlCeConnection(connectionString);
                    commands = commandsToV26;
                    break;
                case DatabaseConnectionType.SqlServer:
                    conn = new SqlConnection(connectionString);
                    commands = commandsToV26;
                    break;
                default:
                    throw new NotSupportedException(); //should never reach here
            }

            using (conn)
            {
                try
                {
                    conn.Open();

                    System.Data.IDbTransaction transaction = conn.BeginTransaction();
                    IDbCommand command = conn.CreateCommand();
                    command.Transaction = transaction;

                    foreach (string cmd in commands)
                    {
                        command.CommandText = cmd;
                        command.ExecuteNonQuery();
                    }

                    // Writes 2.6, which the loop maps to Update_V26_To_V27.
                    SetDbVersion(command, 2.6m);
                    transaction.Commit();

                }
                catch (Exception ex)
                {
                    throw new DataException(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// If any PIT-11 row breaks one of the NOT NULL changes, the whole step rolls back and the
        /// stored version stays 2.6. The same failure then repeats on every upgrade attempt until
        /// those rows are corrected.
        /// </summary>
        private void Update_V26_To_V27(DatabaseConnectionType type, string connectionString)
        {
            IDbConnection conn;
            string[] commands;

            switch (type)
            {
                case DatabaseConnectionType.BuiltIn:
                    conn = new SqlCeConnection(connectionString);
                    commands = commandsToV27;
                    break;
                case DatabaseConnectionType.SqlServer:
                    conn = new SqlConnection(connectionString);
                    commands = commandsToV27;
                    break;
                default:
                    throw new NotSupportedException(); //should never reach here
            }

            using (conn)
            {
                try
                {
                    conn.Open();

                    System.Data.IDbTransaction transaction = conn.BeginTransaction();
                    IDbCommand command = conn.CreateCommand();
                    command.Transaction = transaction;

                    foreach (string cmd in commands)
                    {
                        command.CommandText = cmd;
                        command.ExecuteNonQuery();
                    }

                    // Writes 2.7, which the loop maps to Update_V27_To_V28.
                    SetDbVersion(command, 2.7m);
                    transaction.Commit();

                }
                catch (Exception ex)
                {
                    throw new DataException(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// The single ADD has no existence checks. A database recorded as 2.7 that already has any
        /// of these columns fails here with a duplicate column error, and nothing in the step is
        /// applied.
        /// </summary>
        private void Update_V27_To_V28(DatabaseConnectionType type, string connectionString)
        {
            IDbConnection conn;
            string[] commands;

            switch (type)
            {
                case DatabaseConnectionType.BuiltIn:
                    conn = new SqlCeConnection(connectionString);
                    commands = commandsToV28;
                    break;
                case DatabaseConnectionType.SqlServer:
                    conn = new SqlConnection(connectionString);
                    commands = commandsToV28;
                    break;
                default:
                    throw new NotSupportedException(); //should never reach here
            }

            using (conn)
            {
                try
                {
                    conn.Open();

                    System.Data.IDbTransaction transaction = conn.BeginTransaction();
                    IDbCommand command = conn.CreateCommand();
                    command.Transaction = transaction;

                    foreach (string cmd in commands)
                    {
                        command.CommandText = cmd;
                        command.ExecuteNonQuery();
                    }

                    // Writes 2.8, which the loop maps to Update_V28_To_V29, the last step.
                    SetDbVersion(command, 2.8m);
                    transaction.Commit();

                }
                catch (Exception ex)
                {
                    throw new DataException(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Each entry of commandsToV29 runs as a separate ExecuteNonQuery in the same transaction,
        /// in array order. A failing entry leaves the database at 2.8 with none of the earlier
        /// entries kept.
        /// </summary>
        private void Update_V28_To_V29(DatabaseConnectionType type, string connectionString)
        {
            IDbConnection conn;
            string[] commands;

            switch (type)
            {
                case DatabaseConnectionType.BuiltIn:
                    conn = new SqlCeConnection(connectionString);
                    commands = commandsToV29;
                    break;
                case DatabaseConnectionType.SqlServer:
                    conn = new SqlConnection(connectionString);
                    commands = commandsToV29;
                    break;
                default:
                    throw new NotSupportedException(); //should never reach here
            }

            using (conn)
            {
                try
                {
                    conn.Open();

                    System.Data.IDbTransaction transaction = conn.BeginTransaction();
                    IDbCommand command = conn.CreateCommand();
                    command.Transaction = transaction;

                    foreach (string cmd in commands)
                    {
                        command.CommandText = cmd;
                        command.ExecuteNonQuery();
                    }

                    // 2.9 equals LatestDbVersion, so the loop's next read ends the upgrade.
                    SetDbVersion(command, 2.9m);
                    transaction.Commit();

                }
                catch (Exception ex)
                {
                    throw new DataException(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Creates bak file with name based on current ticks
        /// </summary>
        /// <param name="destinationFolder">Parent of file where app will create backup</param>
        public void BackupDataBase(string destinationFolder)
        {
            // The configuration is loaded fresh, so the check and the file path reflect the saved
            // settings, not what any caller passed in.
            Configuration config = Configurator.Configurator.GetCurrentConfiguration();

            // A SQL Server database has no local file to copy, so the method refuses instead of
            // copying the wrong path.
            if (config.DatabaseConnectionType != DatabaseConnectionType.BuiltIn)
            {
                throw new System.InvalidOperationException(
                    "BackupDataBase method only works for builtin mdf database");
            }

            // CopyTo throws if the database file does not exist or the destination folder is
            // missing. In that case the last-run time below is not updated.
            FileInfo f = new FileInfo(config.SqlCEDatabasePath);

            // The name is the current ticks, then ".bak_", then the original file name, for
            // example "638000000000000000.bak_" followed by that name. CopyTo does not overwrite,
            // so an existing file with the same name makes it throw.
            f.CopyTo(Path.Combine(destinationFolder, DateTime.Now.Ticks.ToString() + ".bak" + "_" + f.Name));

            // The last-run time is recorded only after the copy has succeeded.
            config.BackupBuiltInLastRun = DateTime.Now;

            // Saves the configuration object loaded at the start of this method, with only
            // BackupBuiltInLastRun changed by this method.
            Configurator.Configurator.SaveConfiguration(config);
        }

        /// <summary>
        /// Masks password entries for logging. Null or empty input is returned unchanged, and a
        /// string the builder cannot parse is replaced entirely by the mask.
        /// </summary>
        private static string HideSecrets(string connectionString)
        {
            // Returning early avoids building a parser for nothing; an empty string has no secrets
            // to mask.
            if (string.IsNullOrEmpty(connectionString))
            {
                return connectionString;
            }

            try
            {
                // The generic builder accepts keys from any provider, so both SqlClient and
                // SqlServerCe strings can be parsed and masked here.
                var builder = new DbConnectionStringBuilder();
                // A malformed string throws on this assignment and ends in the catch, so it is
                // never logged in its raw form.
                builder.ConnectionString = connectionString;

                // DbConnectionStringBuilder matches keys without regard to case, so "Password" and
                // "PWD" are masked too.
                foreach (string key in new[] { "password", "pwd", "ssce:database password", "database password" })
                {
                    // Checking first avoids adding a password key that the input never had.
                    if (builder.ContainsKey(key))
                    {
                        // Only the value is replaced; the key stays, so the log still shows that a
                        // password was supplied.
                        builder[key] = "*****";
                    }
                }

                // The output is rebuilt from the parsed entries rather than edited in place, so
                // its formatting can differ from the input while other keys keep their values.
                return builder.ConnectionString;
            }
            catch
            {
                // Replacing the whole string means no part of an unparseable connection string
                // reaches the log.
                return "*****";
            }
        }


        #endregion
    }
}
