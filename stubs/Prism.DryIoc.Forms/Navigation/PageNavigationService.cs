// Stands in for Prism.Forms' page navigation service: builds pages and view models through the
// container, calls the lifecycle interfaces, and moves pages on the Forms navigation stacks.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Prism.Ioc;
using Xamarin.Forms;

namespace Prism.Navigation
{
    internal sealed class PageNavigationService : INavigationService
    {
        private readonly ContainerExtension _container;

        // The page this service belongs to (its view model's service); null for a service
        // resolved from the container, which acts on the page on top of the app.
        private readonly Page _page;

        internal PageNavigationService(ContainerExtension container, Page page)
        {
            _container = container;
            _page = page;
        }

        public Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters = null) =>
            Run(() => Navigate(name, parameters));

        public Task<INavigationResult> NavigateAsync(Uri uri, INavigationParameters parameters = null) =>
            Run(() => Navigate(uri.OriginalString, parameters));

        public Task<INavigationResult> GoBackAsync() => Run(() => GoBack(null));

        private static async Task<INavigationResult> Run(Func<Task> navigation)
        {
            try
            {
                await navigation();
                return new NavigationResult(null);
            }
            catch (Exception e)
            {
                // As in Prism the caller gets the failure in the result, not as an exception;
                // it is also written out, since the app never reads the result.
                Console.Error.WriteLine($"Navigation failed: {e}");
                return new NavigationResult(e);
            }
        }

        private async Task Navigate(string path, INavigationParameters parameters)
        {
            var absolute = path.StartsWith("/");
            var names = path.Split('/').Where(s => s.Length > 0 && s != ".").ToList();
            if (names.Count == 0)
            {
                // "./" names the current page only: the app uses it to go back.
                if (!absolute && path.StartsWith(".")) { await GoBack(parameters); return; }
                throw new ArgumentException($"The path '{path}' names no page.");
            }

            var app = Application.Current ?? throw new InvalidOperationException("No Application is running.");
            var arguments = Copy(parameters, NavigationMode.New);

            // Each page after the first goes into the last NavigationPage before it.
            var pages = new List<Page>();
            foreach (var name in names)
            {
                var page = _container.CreatePage(name);
                if (page is NavigationPage navigation) navigation.Popped += OnPopped;
                Each<IInitialize>(page, x => x.Initialize(arguments));
                if (pages.Count > 0)
                {
                    var holder = pages.OfType<NavigationPage>().LastOrDefault()
                        ?? throw new NotSupportedException($"'{name}' in '{path}' has no NavigationPage before it to go into.");
                    await holder.PushAsync(page);
                }
                pages.Add(page);
            }

            var from = TopPage(app);
            var removed = new List<Page>();
            if (absolute)
            {
                var modals = app.MainPage?.Navigation.ModalStack;
                while (modals != null && modals.Count > 0)
                    removed.AddRange(PagesOf(await app.MainPage.Navigation.PopModalAsync()));
                if (app.MainPage != null)
                    removed.AddRange(PagesOf(app.MainPage));
                app.MainPage = pages[0];
            }
            else
            {
                from = _page ?? from ?? throw new InvalidOperationException("There is no page to navigate from.");
                var holder = from as NavigationPage ?? from.Parent as NavigationPage;
                if (holder != null)
                    await holder.PushAsync(pages[0]);
                else
                    await app.MainPage.Navigation.PushModalAsync(pages[0]);
            }

            Each<INavigationAware>(from, x => x.OnNavigatedFrom(arguments));
            foreach (var page in pages)
                Each<INavigationAware>(page, x => x.OnNavigatedTo(arguments));
            foreach (var page in removed)
                Each<IDestructible>(page, x => x.Destroy());
        }

        private async Task GoBack(INavigationParameters parameters)
        {
            var app = Application.Current ?? throw new InvalidOperationException("No Application is running.");
            var current = _page ?? TopPage(app) ?? throw new InvalidOperationException("There is no page to go back from.");
            var arguments = Copy(parameters, NavigationMode.Back);

            Page gone;
            if (current.Parent is NavigationPage holder && holder.CurrentPage == current
                && holder.Navigation.NavigationStack.Count > 1)
            {
                _goingBack = true;
                try { gone = await holder.PopAsync(); }
                finally { _goingBack = false; }
            }
            else
            {
                // A page that is alone (or the root of its NavigationPage) goes back by leaving
                // the modal stack, NavigationPage and all.
                var root = current.Parent as NavigationPage ?? current;
                var modals = app.MainPage.Navigation.ModalStack;
                if (modals.Count == 0 || modals[modals.Count - 1] != root)
                    throw new InvalidOperationException("There is no page to go back to.");
                gone = await app.MainPage.Navigation.PopModalAsync();
            }

            Each<INavigationAware>(current, x => x.OnNavigatedFrom(arguments));
            Each<INavigationAware>(TopPage(app), x => x.OnNavigatedTo(arguments));
            foreach (var page in PagesOf(gone))
                Each<IDestructible>(page, x => x.Destroy());
        }

        // Set while this service pops a page itself, as Prism's PageNavigationService.NavigationSource.
        private static bool _goingBack;

        /// <summary>
        /// As Prism's NavigationPageSystemGoBackBehavior: a page popped from a NavigationPage by the
        /// device's back button (or by Forms directly) gets the lifecycle calls of a go-back.
        /// </summary>
        private static void OnPopped(object sender, NavigationEventArgs e)
        {
            if (_goingBack) return;
            var arguments = Copy(null, NavigationMode.Back);
            Each<INavigationAware>(e.Page, x => x.OnNavigatedFrom(arguments));
            Each<INavigationAware>(((NavigationPage)sender).CurrentPage, x => x.OnNavigatedTo(arguments));
            Each<IDestructible>(e.Page, x => x.Destroy());
        }

        /// <summary>The page the user sees: the last modal page or MainPage, inside any NavigationPage.</summary>
        private static Page TopPage(Application app)
        {
            var main = app.MainPage;
            if (main == null) return null;
            var modals = main.Navigation.ModalStack;
            var top = modals.Count > 0 ? modals[modals.Count - 1] : main;
            while (top is NavigationPage holder && holder.CurrentPage != null)
                top = holder.CurrentPage;
            return top;
        }

        /// <summary>A page and, for a NavigationPage, the pages in it, topmost first.</summary>
        private static IEnumerable<Page> PagesOf(Page page)
        {
            if (page is NavigationPage holder)
                foreach (var child in holder.Navigation.NavigationStack.Reverse())
                    foreach (var inner in PagesOf(child))
                        yield return inner;
            yield return page;
        }

        /// <summary>Calls the lifecycle method on the page, then on its view model.</summary>
        private static void Each<T>(Page page, Action<T> call) where T : class
        {
            if (page == null) return;
            if (page is T onPage) call(onPage);
            if (page.BindingContext is T onViewModel && !ReferenceEquals(onViewModel, page)) call(onViewModel);
        }

        private static NavigationParameters Copy(INavigationParameters parameters, NavigationMode mode)
        {
            var copy = new NavigationParameters { Mode = mode };
            if (parameters != null)
                foreach (var entry in parameters)
                    copy.Add(entry.Key, entry.Value);
            return copy;
        }

        private sealed class NavigationResult : INavigationResult
        {
            internal NavigationResult(Exception exception) => Exception = exception;

            public bool Success => Exception == null;

            public Exception Exception { get; }
        }
    }
}
