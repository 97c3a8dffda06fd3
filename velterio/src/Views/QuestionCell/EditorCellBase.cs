/*
 * Base for question cells whose input is a multi-line editor; subclasses only style it through
 * FormatEditor. When the base Load calls AddDataEntryField, the editor is filled from the answer
 * text and given a border whose colour is bound to the answer's IsComplete. Unless the cell is
 * read-only, every text change and every loss of focus saves the text. A refresh for this answer
 * rewrites the text and forces the editor to re-measure, and Dispose unhooks both handlers.
 */
using Prism.Events;
using velterio.Common.UI.Effects.BorderedEditor;
using velterio.Controls;
using sysaVia.Files;
using Xamarin.Forms;
using xf = Xamarin.Forms;

namespace velterio.Views.QuestionCell
{
    public abstract class EditorCellBase : QuestionCellBase
    {
        /// <summary>
        /// Built in the constructor with auto-size on text changes, so the editor grows and shrinks
        /// with its content.
        /// </summary>
        private readonly CustomEditor _freeText;

        protected EditorCellBase(IEventAggregator eventAggregator, velterio.Common.UI.Services.IColorAccessor colorAccessor) 
            : base(eventAggregator, colorAccessor)
        {
            this._freeText = new CustomEditor
            {
                TextColor = velterio.App.Layouts.AnswerTextColor,
                AutoSize = EditorAutoSizeOption.TextChanges
            };
        }

        public override void Dispose()
        {
            if (_freeText != null)
            {
                _freeText.Unfocused -= SaveEvent;
                _freeText.TextChanged -= TextChanged;
            }

            base.Dispose();
        }

        /// <summary>
        /// FormatEditor runs first so the subclass styling is in place before the text, border and
        /// handlers are applied.
        /// </summary>
        protected override void AddDataEntryField(bool isReadOnly)
        {
            VerticalOptions = xf.LayoutOptions.FillAndExpand;
            
            FormatEditor(_freeText);
            
            _freeText.Text = _answer.Data.Text;
            // A height request of -1 means no fixed height, which leaves sizing to the auto-size
            // option.
            _freeText.HeightRequest = -1;
            _freeText.IsReadOnly = isReadOnly;

            // AddBorder only sets the starting colour from IsComplete; the binding below keeps it
            // following the answer afterwards.
            AddBorder(_freeText, _answer.IsComplete);
            AddBinding(
                _freeText, 
                BorderedElementEffect.BorderColorProperty, 
                nameof(Answer.IsComplete), 
                new BoolToBorderColorConverter()
            );

            Children.Add(_freeText);

            // Read-only editors get no handlers, so they never save.
            if (isReadOnly) {
                return;
            }

            _freeText.Unfocused += SaveEvent;
            _freeText.TextChanged += TextChanged;
        }

        protected override void SpecificResetAnswer()
        {
            if (_freeText == null) return;

            _freeText.Text = _answer.Data.Text;
            // Setting a fixed height and then -1 forces a re-measure for the restored text;
            // assigning -1 alone when the value is already -1 would not register as a change.
            _freeText.HeightRequest = 250;
            _freeText.HeightRequest = -1;
        }

        /// <summary>
        /// Saves once more on loss of focus, in addition to the saves made by TextChanged.
        /// </summary>
        private void SaveEvent(object sender, FocusEventArgs e)
        {
            SaveAnswer(_freeText.Text);

            // Huge internal issue - https://github.com/xamarin/Xamarin.Forms/issues/13520
            _freeText.HeightRequest = -1;
        }

        private void TextChanged(object sender, TextChangedEventArgs e)
        {
            SaveAnswer(_freeText.Text);
        }

        /// <summary>
        /// Called before the editor is added to the cell; subclasses set fonts, keyboard and
        /// similar options here.
        /// </summary>
        protected abstract void FormatEditor(Editor editor);
    }
}
