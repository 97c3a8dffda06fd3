/*
 * Recursively climbs an element's parent chain to the nearest Page, including the element itself,
 * and returns null at the root.
 */
using Xamarin.Forms;

namespace velterio.Extensions
{
    public static class ElementExtensions
    {
        public static Page GetPage(this Element view)
        {
            if (view is Page p)
                return p;

            if (view.Parent is Page pp)
                return pp;

            if (view.Parent is null)
                return null;

            return view.Parent.GetPage();
        }

    }
}
