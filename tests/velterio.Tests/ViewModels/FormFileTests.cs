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
        public async Task Sub_files_are_added_duplicated_and_deleted_from_the_object_page()
        {
            using var app = await LoggedInAsync();
            var form = await NewFileAsync(app);
            Type(Cell(app, 101), "2");

            var addDefect = Descendants(app.Top).OfType<Image>()
                .Last(x => (x.Source as FileImageSource)?.File == "newResult.png");
            ((TapGestureRecognizer)addDefect.GestureRecognizers.Single()).Command.Execute(null);
            await Until(() => (app.Top?.BindingContext as ObjectPageViewModel)?.SubFile != null);
            var added = (ObjectPageViewModel)app.Top.BindingContext;
            Assert.Equal(1002, added.Section.Id);

            added.DuplicateCommand.Execute(null);
            await Until(() => app.Top.BindingContext is ObjectPageViewModel copy && copy != added && copy.SubFile != null);
            var duplicate = (ObjectPageViewModel)app.Top.BindingContext;
            Assert.Equal(2, (await SavedFileAsync(app, form)).GetAllSubFiles().Count);

            duplicate.DeleteCommand.Execute(null);
            await Until(() => app.Top is FormPage);
            var left = (await SavedFileAsync(app, form)).GetAllSubFiles();
            Assert.Equal(added.SubFile.Id, left.Single().Id);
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
    }
}
