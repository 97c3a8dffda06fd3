/*
 * Supplies a standard icon size, used for the counter row's delete button, and an integer row
 * height.
 */
namespace velterio.Common.UI.Services
{
    public interface IIconSizeAccessor
    {
        double StandardIconSize { get; }

        int RowHeight { get; }
    }
}
