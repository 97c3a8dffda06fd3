/*
 * Exposes the app's layout colors through IColorAccessor by reading App.Layouts each time a
 * property is accessed, so callers get the current value rather than one captured at construction.
 * OverlayColor is the one fixed value.
 */
using velterio.Common.UI.Services;
using Xamarin.Forms;

namespace velterio
{
    public class ColorAccessor : IColorAccessor
    {  
        public Color ToolbarColor => App.Layouts.ToolbarColor;
        public Color BackgroundColor => App.Layouts.BackgroundColor;
        public Color SeperatorLineColor => App.Layouts.SeperatorLineColor;
        public Color UnansweredBackgroundColor => App.Layouts.UnAnsweredBackgroundColor;
        public Color AnsweredBackgroundColor => App.Layouts.AnsweredBackgroundColor;
        public Color AnswerTextColor => App.Layouts.AnswerTextColor;
        public Color QuestionTextColor => App.Layouts.QuestionTextColor;
        public Color QuestionBriefColor => App.Layouts.QuestionBriefColor;
        public Color FormDetailsBackgroundColor => App.Layouts.FormDetailsBackgroundColor;
        /// <summary>
        /// Black with alpha 150 of 255, about 59% opaque.
        /// </summary>
        public Color OverlayColor => Color.FromRgba(0, 0, 0, 150);
    }
}
