/*
 * Lists three sketch pad drawing modes: trace, arrow and circle.
 */
namespace velterio.Common.UI.Controls.SketchPad
{
    public enum DrawMode
    {
        Trace,
        Arrow,
        Circle
    }
}
