using Prism.Events;
using Xamarin.Forms;
using xf = Xamarin.Forms;

namespace velterio.Views.QuestionCell
{
    public class CounterCell : QuestionCellBase
    {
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
            
            Children.Add(_counter);
        }

        protected override void SpecificResetAnswer()
        {
            
        }
    }
}
