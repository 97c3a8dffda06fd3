/*
 * Question cell whose input is a counter control. When the base Load calls AddDataEntryField, the
 * counter is made read-only if asked, seeded from the stored answer text, and then watched so that
 * each change to its Data property becomes a SaveAnswer call. Dispose detaches that watcher before
 * the base clears the cell.
 */
using Prism.Events;
using Xamarin.Forms;
using xf = Xamarin.Forms;

namespace velterio.Views.QuestionCell
{
    public class CounterCell : QuestionCellBase
    {
        /// <summary>
        /// Created in the constructor, so it exists before Load; it joins the cell's children only
        /// in AddDataEntryField.
        /// </summary>
        private readonly global::velterio.Common.UI.Controls.Counter.Counter _counter;

        public CounterCell(IEventAggregator eventAggregator,
            velterio.Common.UI.Services.IColorAccessor colorAccessor)
            : base(eventAggregator, colorAccessor)
        {
            this._counter = new velterio.Common.UI.Controls.Counter.Counter();
        }

        protected override void AddDataEntryField(bool isReadOnly)
        {
            if (isReadOnly)
            {
                _counter.SetReadOnly();
            }
            
            // The stored "name=count;..." text builds the rows; each later change of the counts
            // is saved as the answer.
            _counter.SetValue(global::velterio.Common.UI.Controls.Counter.Counter.DataProperty, _answer.Data.Text ?? string.Empty);
            // Subscribed after the initial value is set, so seeding the stored text does not
            // itself trigger a save.
            _counter.PropertyChanged += OnCounterPropertyChanged;
            Children.Add(_counter);
        }

        /// <summary>
        /// Reacts only to the counter's Data property and passes its text to SaveAnswer, which
        /// drops an empty value when the stored text is also empty.
        /// </summary>
        private void OnCounterPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == global::velterio.Common.UI.Controls.Counter.Counter.DataProperty.PropertyName)
            {
                SaveAnswer((string)_counter.GetValue(global::velterio.Common.UI.Controls.Counter.Counter.DataProperty));
            }
        }

        public override void Dispose()
        {
            _counter.PropertyChanged -= OnCounterPropertyChanged;
            base.Dispose();
        }

        /// <summary>
        /// Left empty, so a refresh for this answer's path does not re-read the text into the
        /// counter.
        /// </summary>
        protected override void SpecificResetAnswer()
        {
            
        }
    }
}
