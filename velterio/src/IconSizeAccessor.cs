/*
 * Forwards icon size and row height from App.Images on every read.
 */
using velterio.Common.UI.Services;

namespace velterio
{
    public class IconSizeAccessor : IIconSizeAccessor
    {  
        public double StandardIconSize => App.Images.standardIconSize;
        public int RowHeight => App.Images.RowHeight;
    }
}
