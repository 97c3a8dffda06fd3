using velterio.Tests.Network;
using Xunit;

namespace velterio.Tests.Jobs
{
    [Collection("server")]
    public class StartJobsTests
    {
        public StartJobsTests(ServerFixture server)
        {
        }

        /// <summary>
        /// J1, J2: App started as the host starts it opens LoginView; the seeded inspector typed in
        /// and Login tapped reach HomeView against the back end's stand-in.
        /// </summary>
        [Fact]
        public void The_host_starts_at_LoginView_and_a_login_reaches_HomeView()
        {
            var shown = new HostSession().Run(HostSession.LogIn);
            Assert.Contains("== HomeView", HostSession.From(shown, "LoginView"));
        }
    }
}
