/*
 * Refreshes each direct child of a stack layout that is a SubformCellBase; a null layout gives an
 * empty sequence, so nothing happens.
 */
using System.Linq;
using Xamarin.Forms;

namespace velterio.Views
{
    public static class RefreshCellExtensions
    {
        public static void RefreshChildSubformCells(this StackLayout layout)
        {
            var ss = layout?.Children.Where(x => x is ViewCells.SubformCellBase) ?? Enumerable.Empty<View>();
            foreach (var subformLayout in ss)
            {
                (subformLayout as ViewCells.SubformCellBase)?.RefreshContent();
            }
        }
    }
}
