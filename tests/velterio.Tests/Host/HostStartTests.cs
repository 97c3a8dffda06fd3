using System;
using System.IO;
using System.Threading;
using velterio.Host;
using velterio.Tests.Network;
using Xunit;

namespace velterio.Tests.Host
{
    [Collection("server")]
    public class HostStartTests
    {
        public HostStartTests(ServerFixture server)
        {
        }

        /// <summary>
        /// App started as the host starts it opens LoginView; the seeded inspector typed in and
        /// Login tapped reach HomeView against the back end's stand-in.
        /// </summary>
        [Fact]
        public void The_host_starts_at_LoginView_and_a_login_reaches_HomeView()
        {
            var platform = Xamarin.Forms.Device.PlatformServices;
            var home = Environment.GetEnvironmentVariable("HOME");
            var output = new StringWriter();
            try
            {
                var console = Program.Start(new MainLoop(), new StringReader("type 1 inspector\ntype 2 inspect1\ntap 3\n"), output);
                var host = new Thread(() => console.Run(() => new global::velterio.App(new HostInitializer()).SendStart()));
                host.Start();
                Assert.True(host.Join(TimeSpan.FromMinutes(2)), output.ToString());
            }
            finally
            {
                Xamarin.Forms.Device.PlatformServices = platform;
                Environment.SetEnvironmentVariable("HOME", home);
            }
            var shown = output.ToString();
            var login = shown.IndexOf("== LoginView", StringComparison.Ordinal);
            Assert.True(login >= 0, shown);
            Assert.True(shown.IndexOf("== HomeView", login, StringComparison.Ordinal) > login, shown);
        }
    }
}
