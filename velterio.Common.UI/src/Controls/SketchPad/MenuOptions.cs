/*
 * Lists four sketch pad menu options: colour, style, delete and save.
 */
namespace velterio.Common.UI.Controls.SketchPad
{
    public enum MenuOptions
    {
        Color,
        Style,
        Delete,
        Save,
    }
}
