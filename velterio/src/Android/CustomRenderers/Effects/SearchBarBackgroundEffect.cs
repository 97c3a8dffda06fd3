/*
 * Platform effect that makes the native Android SearchView behind a Forms SearchBar transparent
 * when attached; detaching restores nothing.
 */
using Android.Views;
using Xamarin.Forms.Platform.Android;
using Android.Widget;
using Android.Graphics;

namespace velterio.Android.CustomRenderers.Effects
{
    public class SearchBarBackgroundEffect : PlatformEffect
    {
        public SearchBarBackgroundEffect()
        {
        }

        /// <summary>
        /// The cast throws if the effect is attached to a control that is not a SearchView.
        /// </summary>
        private SearchView NativeSearchBar => (SearchView)Control;
        private Xamarin.Forms.SearchBar XamarinSearchBar => (Xamarin.Forms.SearchBar)Element;

        protected override void OnAttached()
        {
            NativeSearchBar.SetBackgroundColor(Color.Transparent);
        }

        protected override void OnDetached()
        {
        }
    }
}
