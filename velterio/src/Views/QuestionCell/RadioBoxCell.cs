/*
 * Single-choice list question cell. It loads the option list, restores the saved selection into a
 * SingleSelectViewModel and writes that selection back at once. After that, every selection change
 * is saved, and a change to the answer's FilterInfo re-filters the items. The layout is horizontal
 * only for HorizontalRadioBox questions. Dispose removes both event handlers that this setup
 * attaches.
 */
using velterio.AppServices;
using velterio.Common.UI.Services;
using velterio.Services.Database;
using Prism.Events;
using valdeLio.Filtering;
using sysaVia.UI.SelectionList;
using System.Linq;
using sysaVia.Forms;
using Xamarin.Forms;
using System.ComponentModel;

namespace velterio.Views.QuestionCell
{
    public class RadioBoxCell : SelectionCellBase
    {
        public RadioBoxCell(IEventAggregator eventAggregator, LoginAppService loginAppService, EntityGetter entityGetter,
            IColorAccessor colorAccessor) : base(eventAggregator, loginAppService, entityGetter, colorAccessor)
        {
        }

        public override void Dispose()
        {
            // Both handlers are attached in AddDataEntryField; detaching them here releases the
            // references that the answer and the view model hold to this cell.
            _answer.PropertyChanged -= FilterChanged;
            ViewModel.SelectedItemsChanged -= OnSelectedItemsChanged;
            base.Dispose();
        }

        protected override void AddDataEntryField(bool isReadOnly)
        {
            // An empty list still gets a view model and a layout; the notice label is only added
            // above them.
            if (!GetItems(_question.ListId).Any())
            {
                AddEmptyListLabel();
            }

            ViewModel = new SingleSelectViewModel(GetItems(_question.ListId), GetFilter())
            {
                HasSearchBar = Settings.HasSearchBar
            };

            // GetAnswers splits the stored text into names, and SetSelection matches the items
            // against them.
            var answers = GetAnswers();
            ViewModel.SetSelection(answers);

            var selectedItems = ViewModel.GetSelectedItems();
            // Saving straight after restoring makes the stored answer reflect the view model's
            // selection, including its scores and codes, not just the names it was read from.
            SaveAnswer(selectedItems);

            ViewModel.SelectedItemsChanged += OnSelectedItemsChanged;

            AddMinimiseButton(ViewModel);

            // Any type other than HorizontalRadioBox gets the vertical layout.
            View content = Settings.Type != QuestionType.HorizontalRadioBox ? new VerticalRadioBoxLayout(isReadOnly) : (View)new HorizontalRadioBoxLayout(isReadOnly);

            content.BindingContext = ViewModel;

            Children.Add(content);
            _answer.PropertyChanged += FilterChanged;
        }

        private void OnSelectedItemsChanged(object sender, sysaVia.Lists.SelectionItem[] arg)
        {
            SaveAnswer(arg);
        }

        private void FilterChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other answer property changes, such as the data being saved, are ignored, so only a
            // filter change re-filters the list.
            if(e.PropertyName == nameof(_answer.FilterInfo))
            {
                ViewModel?.FilterItems(GetFilter());
            }
        }

        protected override void SpecificResetAnswer()
        {
            ViewModel?.SetSelection(GetAnswers());
        }
    }
}
