using Prism.Events;
using velterio.Common.UI.Services;
using Xamarin.Forms;

namespace velterio.Views.QuestionCell
{
    /// <summary>
    /// cell wich has only a label with the question
    /// </summary>
    public class EmptyCell : QuestionCellBase
    {
        public EmptyCell(IEventAggregator eventAggregator, IColorAccessor colorAccessor)
            : base(eventAggregator, colorAccessor)
        {
        }

        protected override void AddDataEntryField(bool isReadOnly)
        {
        }

        protected override void SpecificResetAnswer()
        {
        }
    }
}
