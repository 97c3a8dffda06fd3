/*
 * Editor-based question cell that only picks the on-screen keyboard: a numeric keyboard for
 * NumberField questions and the telephone keyboard for any other question type.
 */
using velterio.Common.UI.Services;
using Prism.Events;
using sysaVia.Forms;
using Xamarin.Forms;

namespace velterio.Views.QuestionCell
{
    public class NumberFieldCell : EditorCellBase
    {
        public NumberFieldCell(IEventAggregator eventAggregator, IColorAccessor colorAccessor) : 
            base(eventAggregator, colorAccessor)
        {
        }

        protected override void FormatEditor(Editor editor)
        {
            if (Settings.Type == QuestionType.NumberField)
            {
                editor.Keyboard = Keyboard.Numeric;
            }
            else
            {
                editor.Keyboard = Keyboard.Telephone;
            }
        }
    }
}
