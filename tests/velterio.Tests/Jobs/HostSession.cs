using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using SQLite;
using velterio.Host;
using Xunit;

namespace velterio.Tests.Jobs
{
    /// <summary>
    /// The program as a user runs it: stubs/host's program (App with HostInitializer) run as its own
    /// process on a data folder of its own, fed console lines until their end, against the back end's
    /// stand-in that the server collection starts. Run again on the same folder, it starts again on
    /// what the last run left.
    /// </summary>
    sealed class HostSession
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "velterio-job-" + Guid.NewGuid().ToString("N"));

        /// <summary>The device's language, as LANG names it; the machine's when null.</summary>
        public string Language;

        /// <summary>Runs the host, as its own process, on the lines and gives what it printed.</summary>
        public string Run(params string[] lines)
        {
            var start = new ProcessStartInfo(Environment.ProcessPath)
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            };
            start.ArgumentList.Add(typeof(Program).Assembly.Location);
            start.Environment["VELTERIO_DATA_DIR"] = Folder;
            if (Language != null) start.Environment["LANG"] = Language;
            var output = new StringBuilder();
            using var host = Process.Start(start);
            DataReceivedEventHandler keep = (_, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
            host.OutputDataReceived += keep;
            host.ErrorDataReceived += keep;
            host.BeginOutputReadLine();
            host.BeginErrorReadLine();
            foreach (var line in lines) host.StandardInput.WriteLine(line);
            host.StandardInput.Close();
            if (!host.WaitForExit(180000)) host.Kill(true);
            host.WaitForExit();
            lock (output)
            {
                Assert.True(host.ExitCode == 0, output.ToString());
                return output.ToString();
            }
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
