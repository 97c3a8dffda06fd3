/*
 * Base page that gives subclasses empty virtual hooks for refreshing and for Prism's navigation
 * callbacks, and that tears down its view tree when Prism destroys it. Destroy walks the content
 * recursively, clearing binding contexts and gesture recognizers, then detaches the content, waits
 * briefly and forces a garbage collection.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Prism.Navigation;
using velterio.ViewModels.Base;
using Xamarin.Forms;

namespace velterio.Views
{
    public class ContentPageBase : ContentPage, INavigationAware, IDestructible
    {
        protected ContentPageBase()
        {
        }

        /// <summary>
        /// Empty by default; subclass pages override it to refresh their subform cells and then
        /// call base.
        /// </summary>
        protected virtual void RefreshEvent()
        {
        }

        public virtual void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public virtual void OnNavigatedTo(INavigationParameters parameters)
        {
        }

        public virtual async void Destroy()
        {
            // The walk starts at the page content, so it reaches only the views still attached
            // when Destroy runs.
            CleanupViews(new View[] { Content });
            Content = null;
            await Task.Delay(TimeSpan.FromMilliseconds(10));
            GC.Collect();
        }

        private void CleanupViews(IEnumerable<Element> children)
        {
            foreach (var child in children)
            {
                // Null entries are skipped, which covers a page whose Content is already null.
                if (child == null) continue;

                var view = (BindableObject)child;
                view.BindingContext = null;

                (view as View)?.GestureRecognizers.Clear();
                if (view is Layout layout)
                {
                    // Recursion descends only into layouts; any other view is cleared and not
                    // entered further.
                    CleanupViews(layout.Children);
                }
            }
        }
    }
}
