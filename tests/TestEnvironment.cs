using System;
using System.IO;
using System.Windows.Forms;
using Mono.Data.Sqlite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SHARP.Advance.Win.Tests
{
    /// <summary>
    /// A fresh database from schema.sql for each test, sites copied beside the test host's SYS folder, and
    /// a few checks on the database.
    /// </summary>
    internal static class TestEnvironment
    {
        /// <summary>The test host's folder, which plays SYS\ (ends with a backslash, as the program passes it).</summary>
        internal static readonly string SysPath = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + "\\";

        private static string database;

        /// <summary>Makes a fresh database and points the program's connection at it.</summary>
        internal static void FreshDatabase()
        {
            string dir = Path.Combine(Path.GetTempPath(), "advance-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            database = Path.Combine(dir, "Advance.db");
            AppDomain.CurrentDomain.SetData("DataDirectory", dir);
            Execute(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql")));
        }

        /// <summary>Copies the test site (sites/shop) to ../site/folder and returns its path.</summary>
        internal static string CopySite(string folder)
        {
            string target = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "site", folder));
            if (Directory.Exists(target))
            {
                Directory.Delete(target, true);
            }
            CopyTree(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sites", "shop"), target);
            return target;
        }

        private static void CopyTree(string source, string target)
        {
            Directory.CreateDirectory(target);
            foreach (string file in Directory.GetFiles(source))
            {
                File.Copy(file, Path.Combine(target, Path.GetFileName(file)));
            }
            foreach (string dir in Directory.GetDirectories(source))
            {
                CopyTree(dir, Path.Combine(target, Path.GetFileName(dir)));
            }
        }

        internal static void Execute(string sql)
        {
            using (SqliteConnection connection = Open())
            using (SqliteCommand command = new SqliteCommand(sql, connection))
            {
                command.ExecuteNonQuery();
            }
        }

        internal static object Scalar(string sql)
        {
            using (SqliteConnection connection = Open())
            using (SqliteCommand command = new SqliteCommand(sql, connection))
            {
                return command.ExecuteScalar();
            }
        }

        internal static long Count(string table, int siteId)
        {
            return (long)Scalar("SELECT COUNT(*) FROM " + table + " WHERE SITE_ID = " + siteId);
        }

        private static SqliteConnection Open()
        {
            SqliteConnection connection = new SqliteConnection("Data Source=" + database + ";Version=3");
            connection.Open();
            return connection;
        }

        /// <summary>Pumps the UI thread's messages until the condition holds or the time is up.</summary>
        internal static bool WaitFor(Func<bool> condition, int seconds)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                {
                    return false;
                }
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            return true;
        }
    }
}
