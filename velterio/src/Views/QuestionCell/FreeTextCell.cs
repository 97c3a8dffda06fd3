/*
 * Shows a text question as an Entry, filled from the stored answer and masked when
 * Settings.IsPassword is set. Unless read-only, each text change saves the whole text.
 */
using velterio.Common.UI.Services;
using Prism.Events;
using Xamarin.Forms;

namespace velterio.Views.QuestionCell
{
    public class FreeTextCell : QuestionCellBase
    {
        readonly Entry _freeText;

        public FreeTextCell(IEventAggregator eventAggregator, IColorAccessor colorAccessor) : base(eventAggregator, colorAccessor)
        {
            _freeText = new Entry { TextColor = App.Layouts.AnswerTextColor, Keyboard = Keyboard.Chat };
        }

        public override void Dispose()
        {
            if (_freeText != null)
            {
                _freeText.TextChanged -= TextChanged;
            }
            base.Dispose();
        }

        protected override void AddDataEntryField(bool isReadOnly)
        {
            if (Settings.IsPassword)
            {
                _freeText.IsPassword = true;
            }
            _freeText.IsReadOnly = isReadOnly;
            AddBorder(_freeText);
            // A null answer shows as an empty field.
            _freeText.Text = this._answer.Data.Text ?? "";
            Children.Add(_freeText);

            //if readonly we're done.
            if (isReadOnly)
            {
                return;
            }

            // Subscribed after Text is set above, so loading the stored answer does not cause a
            // save.
            _freeText.TextChanged += TextChanged;
        }
        private void TextChanged(object sender, TextChangedEventArgs e)
        {
            SaveAnswer(_freeText.Text);
        }

        protected override void SpecificResetAnswer()
        {
            if (_freeText == null)
            {
                return;
            }

            // In an editable cell, setting Text here can raise TextChanged and save the text
            // again.
            _freeText.Text = _answer.Data.Text;
        }
    }
}
