using System.Threading.Tasks;
using velterio.AppServices;
using velterio.Tests.Network;
using velterio.ViewModels;
using velterio.Views;
using Xamarin.Forms;
using Xunit;
using static velterio.Tests.ViewModels.TestApp;

namespace velterio.Tests.ViewModels
{
    [Collection("server")]
    public class LoginViewModelTests
    {
        public LoginViewModelTests(ServerFixture server)
        {
        }

        [Fact]
        public async Task Login_asks_for_both_fields_is_refused_on_a_wrong_password_and_goes_home_on_the_right_one()
        {
            using var app = new TestApp();
            await Until(() => app.Top is LoginView);
            var login = (LoginViewModel)app.Top.BindingContext;

            login.Username.Value = "inspector";
            login.LoginCommand.Execute(null);
            await Until(() => app.Alerts.Count == 1);
            Assert.Equal(("Login Error", "A username and password are required"), app.Alerts[0]);
            Assert.False(login.Password.IsValid);

            login.Password.Value = "wrong";
            login.LoginCommand.Execute(null);
            await Until(() => app.Alerts.Count == 2);
            Assert.Equal(("Login Failed", "Username or password is incorrect, please check your credentials."), app.Alerts[1]);
            Assert.IsType<LoginView>(app.Top);

            login.Password.Value = "inspect1";
            login.LoginCommand.Execute(null);
            await Until(() => app.Top is HomeView);
            Assert.Equal(42, app.Resolve<LoginAppService>().CurrentLogin.Id);
            Assert.True(app.App.MainPage is NavigationPage);
        }
    }
}
