/*
 * Differs from EditorCellBase only by giving its editor the chat keyboard.
 */
using Prism.Events;
using velterio.Common.UI.Services;
using Xamarin.Forms;

namespace velterio.Views.QuestionCell
{
    public class EditorCell : EditorCellBase
    {
        public EditorCell(IEventAggregator eventAggregator, IColorAccessor colorAccessor) : base(eventAggregator, colorAccessor)
        {
        }

        protected override void FormatEditor(Editor editor)
        {
            editor.Keyboard = Keyboard.Chat;
        }
    }
}
