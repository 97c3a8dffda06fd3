using System.Linq;
using System.Threading.Tasks;
using dalvaNex.Files;
using Prism.Navigation;
using sysaVia.Files;
using velterio.AppServices;
using velterio.Tests.Network;
using velterio.ViewModels;
using velterio.ViewModels.Base;
using velterio.Views;
using velterio.Views.QuestionCell;
using Xamarin.Forms;
using Xunit;
using static velterio.Tests.ViewModels.TestApp;

namespace velterio.Tests.ViewModels
{
    /// <summary>
    /// A file of the seeded Site Inspection form (101), made and filled in through the pages as
    /// the user does, after logging in and downloading from the stand-in server.
    /// </summary>
    [Collection("server")]
    public class FormFileTests
    {
        public FormFileTests(ServerFixture server)
        {
        }

        [Fact]
        public async Task A_new_file_opens_keeps_typed_answers_and_their_calculation_and_a_dropdown_choice_searched_for()
        {
            using var app = await LoggedInAsync();
            var form = await NewFileAsync(app);

            Type(Cell(app, 101), "4");
            Type(Cell(app, 102), "3");
            Assert.Equal(("4", "12"), (await SavedAnswerAsync(app, form, 101), await SavedAnswerAsync(app, form, 103)));

            Descendants(Cell(app, 109)).OfType<Common.UI.Controls.ReadonlyEntry>().Single().RaiseTapped();
            await Until(() => app.Top is DropdownView);
            var dropdown = app.Top;
            dropdown.FindByName<SearchBar>("searchBar").Text = "oo";
            var list = dropdown.FindByName<ListView>("listView");
            var options = list.ItemsSource.Cast<dalvaNex.Entities.BaseEntity>().ToList();
            Assert.Equal(new[] { "Good", "Poor" }, options.Select(x => x.Entity_Name));
            list.SelectedItem = options[1];
            await Until(() => app.Top is FormPage);
            await Until(() => SavedAnswerAsync(app, form, 109).Result == "Poor");
        }

        /// <summary>Logged in as the seeded inspector, with the account's forms and lists downloaded.</summary>
        private static async Task<TestApp> LoggedInAsync()
        {
            var app = new TestApp();
            await Until(() => app.Top is LoginView);
            var login = app.Resolve<LoginAppService>();
            Assert.True((await login.Login("inspector", "inspect1", "test-device-1")).IsSuccess);
            Assert.True((await app.Resolve<DownloadAppService>().SyncAllData(login.CurrentLogin)).IsSuccess);
            return app;
        }

        /// <summary>The form's file list, then "+": the new file opens on the form page.</summary>
        private static async Task<FormPageViewModel> NewFileAsync(TestApp app)
        {
            var navigation = app.Resolve<INavigationService>();
            await navigation.NavigateAsync("/NavigationPage/HomeView");
            await navigation.NavigateAsync("ResultsView", NavigationParametersCreator.Create(101));
            await Until(() => app.Top is ResultsView);
            ((ResultsViewModel)app.Top.BindingContext).NewResultCommand.Execute(null);
            await Until(() => app.Top is FormPage && Descendants(app.Top).OfType<QuestionCellBase>().Any());
            return (FormPageViewModel)app.Top.BindingContext;
        }

        private static QuestionCellBase Cell(TestApp app, int questionId) =>
            Descendants(app.Top).OfType<QuestionCellBase>().First(x => (x.BindingContext as Answer)?.QuestionId == questionId);

        /// <summary>Typed in, then the entry loses focus, as the platform reports it.</summary>
        private static void Type(QuestionCellBase cell, string text)
        {
            var editor = Descendants(cell).OfType<Editor>().First();
            editor.Text = text;
            ((IElementController)editor).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
            ((IElementController)editor).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
        }

        private static Task<File> SavedFileAsync(TestApp app, FormPageViewModel form) =>
            app.Resolve<FileRepository>().GetFileByIdAsync(form.File.Id);

        private static async Task<string> SavedAnswerAsync(TestApp app, FormPageViewModel form, int questionId)
        {
            var file = await SavedFileAsync(app, form);
            return file.GetAnswerPathsForQuestion(questionId).Select(x => file.TryGetAnswer(x).Value.Data.Text).First();
        }
    }
}
