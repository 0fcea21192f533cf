using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using Xunit;

namespace TelleLin.Dss.Tests
{
    /// <summary>
    /// Starts the SQL Server stand-in of stubs/SqlServer with the project's schema and the tests'
    /// rows, on the port of the "DssEntity" connection string, and stops it afterwards.
    /// </summary>
    public sealed class StandIn : IDisposable
    {
        readonly Process process;

        public StandIn()
        {
            string port = new SqlConnectionStringBuilder(ConfigurationManager.ConnectionStrings["DssEntity"].ConnectionString).DataSource.Split(',')[1];
            var root = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(root.FullName, "TelleLin.Dss.slnx"))) root = root.Parent;
            string dll = new DirectoryInfo(Path.Combine(root.FullName, "stubs", "SqlServer", "bin")).GetFiles("SqlServerStandIn.dll", SearchOption.AllDirectories)
                .OrderByDescending(f => f.LastWriteTime).First().FullName;
            string schema = Path.Combine(root.FullName, "TelleLin.Dss.Db", "sql", "Schema.sql");
            string data = Path.Combine(root.FullName, "tests", "TelleLin.Dss.Tests", "TestData.sql");
            process = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" {port} \"{schema}\" \"{data}\"") { UseShellExecute = false, RedirectStandardOutput = true });
            if (process.StandardOutput.ReadLine() == null) throw new InvalidOperationException("The SQL Server stand-in did not start.");
        }

        /// <summary>A new logical call, as a new request of the web application: ContextFactory makes a new context.</summary>
        public static void NewCall() => CallContext.FreeNamedDataSlot("DbContext");

        public void Dispose() => process.Kill();
    }

    [CollectionDefinition("Database")]
    public class DatabaseCollection : ICollectionFixture<StandIn>
    {
    }
}
