/*
 * Lists two counter row kinds, named Add and Row.
 */
namespace velterio.Common.UI.Controls.Counter
{
    public enum RowType
    {
        Add,
        Row
    }
}
