using System;
using System.IO;
using System.Threading;
using SQLite;
using velterio.Host;
using Xunit;

namespace velterio.Tests.Jobs
{
    /// <summary>
    /// The program as a user runs it: stubs/host's start (Program.Start, App with HostInitializer)
    /// on a data folder of its own, fed console lines until their end, against the back end's
    /// stand-in that the server collection starts. Run again on the same folder, it starts again on
    /// what the last run left.
    /// </summary>
    sealed class HostSession
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "velterio-job-" + Guid.NewGuid().ToString("N"));

        /// <summary>Runs the host on the lines and gives what it printed.</summary>
        public string Run(params string[] lines)
        {
            var platform = Xamarin.Forms.Device.PlatformServices;
            var dataFolder = Environment.GetEnvironmentVariable("VELTERIO_DATA_DIR");
            var home = Environment.GetEnvironmentVariable("HOME");
            var output = new StringWriter();
            try
            {
                Environment.SetEnvironmentVariable("VELTERIO_DATA_DIR", Folder);
                var console = Program.Start(new MainLoop(), new StringReader(string.Join("\n", lines) + "\n"), TextWriter.Synchronized(output));
                var host = new Thread(() => console.Run(() => new global::velterio.App(new HostInitializer()).SendStart()));
                host.Start();
                Assert.True(host.Join(TimeSpan.FromMinutes(3)), output.ToString());
            }
            finally
            {
                Xamarin.Forms.Device.PlatformServices = platform;
                Environment.SetEnvironmentVariable("VELTERIO_DATA_DIR", dataFolder);
                Environment.SetEnvironmentVariable("HOME", home);
            }
            return output.ToString();
        }

        /// <summary>The app's database as the last run left it.</summary>
        public SQLiteConnection Database() => new SQLiteConnection(Path.Combine(Folder, "Documents", "PSSQLiteV2.db3"));

        /// <summary>The printed text from the first screen of the given name on.</summary>
        public static string From(string shown, string page)
        {
            var at = shown.IndexOf("== " + page, StringComparison.Ordinal);
            Assert.True(at >= 0, shown);
            return shown.Substring(at);
        }

        /// <summary>The lines that log the seeded inspector in from LoginView.</summary>
        public static readonly string[] LogIn = { "type 1 inspector", "type 2 inspect1", "tap 3" };
    }
}
