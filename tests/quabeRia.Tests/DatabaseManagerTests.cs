/*
 * Exercises the database manager's connection-string check, connection test and backup, using a
 * recording logger to count the messages it writes. Only a SQL Server connection string is
 * checked; the built-in type accepts any text. The tests that need a database type save their own
 * configuration first, because that state is shared through the configurator. Backup is expected
 * to copy the built-in database file and record when it ran, and to throw for SQL Server.
 */
using System;
using System.IO;
using System.Linq;
using quabeRia.Entities;
using quabeRia.Model;
using Xunit;
using Config = quabeRia.Configurator;

namespace quabeRia.Tests
{
    public class DatabaseManagerTests
    {
        private readonly RecordingLogger logger = new RecordingLogger();

        [Fact]
        public void ConnectionStringIsValidatedForSqlServerOnly()
        {
            DatabaseManager manager = new DatabaseManager(logger);

            Assert.True(manager.ValidateConnectionString(DatabaseConnectionType.SqlServer, "Data Source=127.0.0.1;Initial Catalog=Deklaracje;User ID=jan;Password=tajne"));
            // An unknown keyword makes the string invalid. The single log message that follows
            // must not reveal the password.
            Assert.False(manager.ValidateConnectionString(DatabaseConnectionType.SqlServer, "Data Source=127.0.0.1;Password=tajne;Nieznany=1"));
            Assert.True(manager.ValidateConnectionString(DatabaseConnectionType.BuiltIn, "cokolwiek"));
            Assert.Single(logger.Messages);
            Assert.DoesNotContain("tajne", logger.Messages[0]);
        }

        [Fact]
        public void ConnectionTestFailsWithoutADatabase()
        {
            DatabaseManager manager = new DatabaseManager(logger);

            // Nothing listens on loopback port 1, and the built-in database file does not exist;
            // each failed test writes one message.
            Assert.False(manager.TestConnectionToDb(DatabaseConnectionType.SqlServer, "Data Source=127.0.0.1,1;Initial Catalog=Deklaracje;User ID=jan;Password=tajne"));
            Assert.False(manager.TestConnectionToDb(DatabaseConnectionType.BuiltIn, "Data Source=deklaracje.sdf"));
            Assert.Equal(2, logger.Messages.Count);
        }

        [Fact]
        public void BackupCopiesTheBuiltInDatabaseAndRecordsTheTime()
        {
            string folder = TestPaths.NewTempFolder();
            string database = Path.Combine(folder, "deklaracje.sdf");
            File.WriteAllText(database, "baza");
            string backups = Directory.CreateDirectory(Path.Combine(folder, "kopie")).FullName;
            Config.Configurator.SaveConfiguration(new Config.Configuration { DatabaseConnectionType = DatabaseConnectionType.BuiltIn, SqlCEDatabasePath = database });
            DateTime before = DateTime.Now;

            new DatabaseManager(logger).BackupDataBase(backups);

            // The copy's name must end in ".bak_" followed by the database file name, and its
            // content must match the original.
            string backup = Directory.GetFiles(backups).Single();
            Assert.EndsWith(".bak_deklaracje.sdf", backup);
            Assert.Equal("baza", File.ReadAllText(backup));
            // The run time recorded in the configuration must lie between the moments before and
            // after the backup.
            Assert.InRange(Config.Configurator.GetCurrentConfiguration().BackupBuiltInLastRun.Value, before, DateTime.Now);
        }

        [Fact]
        public void BackupIsRefusedForSqlServer()
        {
            Config.Configurator.SaveConfiguration(new Config.Configuration { DatabaseConnectionType = DatabaseConnectionType.SqlServer });

            Assert.Throws<InvalidOperationException>(() => new DatabaseManager(logger).BackupDataBase(Path.GetTempPath()));
        }
    }
}
