/*
 * Presents a question answered by a single check button and stores the button's text as the
 * answer. The button is built once in the constructor. AddDataEntryField fills it from the stored
 * answer and wires it to save on click only when the cell is editable. Dispose removes that
 * handler again.
 */
using System;

using Prism.Commands;
using Prism.Events;
using Prism.Navigation;

using velterio.Common.UI.Services;
using velterio.ViewModels.Base;

using Xamarin.Forms;

namespace velterio.Views.QuestionCell
{
    public class CheckButtonCell : QuestionCellBase
    {
        private readonly CheckButton _button;

        public CheckButtonCell(IEventAggregator eventAggregator, IColorAccessor colorAccessor)
            : base(eventAggregator, colorAccessor)
        {
            _button = new CheckButton
            {
                HorizontalOptions = LayoutOptions.Center,
                HeightRequest = App.Images.standardIconSize
            };
        }

        public override void Dispose()
        {
            if (_button != null)
            {
                _button.Clicked -= SaveEvent;
            }

            base.Dispose();
        }

        protected override void AddDataEntryField(bool isReadOnly)
        {
            SpecificResetAnswer();
            _button.IsReadOnly = isReadOnly;

            Children.Add(_button);

            if (isReadOnly)
            {
                return;
            }

            _button.Clicked += SaveEvent;
        }

        private void SaveEvent(object sender, EventArgs e)
        {
            // An Unknown status is saved as an empty string instead of the button's text, so that
            // state stores no answer.
            if ((CheckButtonStatus)_button._status == CheckButtonStatus.Unknown)
            {
                SaveAnswer("");
                return;
            }

            SaveAnswer(_button.Text);
        }

        protected override void SpecificResetAnswer()
        {
            if (_button == null)
            {
                return;
            }

            _button.TrySetText(_answer.Data.Text);
        }
    }
}
