/*
 * Lists the named colours the UI reads for toolbars, backgrounds, separators, question and answer
 * text, and overlays.
 */
using Xamarin.Forms;

namespace velterio.Common.UI.Services
{
    public interface IColorAccessor
    {
        /// <summary>
        /// DeletableLabeledCounter uses this as the button colour of its counter.
        /// </summary>
        Color ToolbarColor { get; }
        Color BackgroundColor { get; }
        Color SeperatorLineColor { get; }
        Color UnansweredBackgroundColor { get; }
        Color AnsweredBackgroundColor { get; }
        Color AnswerTextColor { get; }
        Color QuestionTextColor { get; }
        Color QuestionBriefColor { get; }
        Color FormDetailsBackgroundColor { get; }
        Color OverlayColor { get; }
    }
}
