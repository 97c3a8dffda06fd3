/*
 * Shows a multi-select list question with an optional search bar, check-all box and minimise
 * button, and stores the chosen items as the answer. AddDataEntryField builds a
 * MultiSelectViewModel from the question's list and filter, restores the saved selection into it
 * and saves that selection straight away. It then binds the view model to a vertical or horizontal
 * checkbox layout. Later changes come back through SelectedItemsChanged, the check-all tap and
 * FilterInfo changes on the answer, and Dispose detaches those handlers.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Prism.Events;
using Prism.Navigation;
using velterio.AppServices;
using velterio.Common.UI.Services;
using velterio.Services.Database;
using velterio.ViewModels.Base;
using sysaVia.Files;
using sysaVia.Forms;
using sysaVia.Lists;
using sysaVia.UI.SelectionList;
using Xamarin.Forms;

namespace velterio.Views.QuestionCell
{
    public class CheckboxCell : SelectionCellBase
    {
        public CheckboxCell(IEventAggregator eventAggregator, LoginAppService loginAppService, EntityGetter entityGetter, IColorAccessor colorAccessor)
            : base(eventAggregator, loginAppService, entityGetter, colorAccessor)
        {
        }

        public override void Dispose()
        {
            ViewModel.SelectedItemsChanged -= OnSelectedItemsChanged;
            _answer.PropertyChanged -= FilterChanged;
            if (_checkBoxAll != null)
            {
                _checkBoxAll.gestureRecognizer.Tapped -= CheckBoxAllTapEvent;
            }

            base.Dispose();
        }

        protected override void AddDataEntryField(bool isReadOnly)
        {
            // When items is null the empty-list label is skipped and the check-all box starts unticked.
            var items = GetItems(_question.ListId);
            if (items != null && items.Any() == false)
            {
                AddEmptyListLabel();
            }

            ViewModel = new MultiSelectViewModel(GetItems(_question.ListId), GetFilter());
            ViewModel.HasSearchBar = Settings.HasSearchBar;
            SpecificResetAnswer();

            if (isReadOnly == false)
            {
                // Only editable cells listen for selection changes, so a read-only cell stores
                // nothing after the save just below.
                ViewModel.SelectedItemsChanged += OnSelectedItemsChanged;
            }
            
            var answers = GetAnswers();
            ViewModel.SetSelection(answers);

            var selectedItems = ViewModel.GetSelectedItems();
            // Saves the restored selection at once, in read-only mode as well.
            SaveAnswer(selectedItems);

            // The check-all box starts ticked only when the selected count equals the item count.
            // With 4 items and 4 selected it is ticked, and with 3 selected it is not. An empty
            // list gives 0 == 0 and starts ticked, while a null item list starts unticked.
            var checkAll = items != null && ViewModel.GetSelectedItems().Length == items.Count();
            AddCheckBoxAllGesture(checkAll, isReadOnly);
            AddMinimiseButton(ViewModel);

            View control;
            // Picker questions get the horizontal layout; every other question type gets the
            // vertical one.
            if (_question.Settings.Type != QuestionType.Picker)
            {
                control = new VerticalCheckboxLayout(isReadOnly);
            }
            else
            {
                control = new HorizontalCheckboxLayout(isReadOnly);
            }

            control.BindingContext = ViewModel;

            Children.Add(control);
            _answer.PropertyChanged += FilterChanged;
        }

        private void OnSelectedItemsChanged(object sender, SelectionItem[] arg)
        {
            SaveAnswer(arg);
        }

        private void FilterChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Answer.FilterInfo))
            {
                ViewModel.FilterItems(GetFilter());
            }
        }

        private void AddCheckBoxAllGesture(bool checkAll, bool isReadOnly)
        {
            if (Settings.HasCheckAllButton == false)
            {
                return;
            }

            // The box is first disabled and set to the restored state, then enabled and given a
            // tap handler only for editable cells. Read-only cells therefore show the box but
            // cannot change it.
            _checkBoxAll.IsEnabled = false;
            _checkBoxAll.Checked = checkAll;
            if (isReadOnly == false)
            {
                _checkBoxAll.IsEnabled = true;
                _checkBoxAll.gestureRecognizer.Tapped += CheckBoxAllTapEvent;
            }
        }

        private void CheckBoxAllTapEvent(object sender, EventArgs e)
        {
            if (ViewModel is MultiSelectViewModel multi)
            {
                // The box's Checked value at the moment the handler runs decides between selecting
                // and deselecting every item.
                if (_checkBoxAll.Checked)
                {
                    multi.SelectAll();
                }
                else
                {
                    multi.DeselectAll();
                }
            }
        }

        protected override void SpecificResetAnswer()
        {
            if (ViewModel is MultiSelectViewModel multi)
            {
                multi.SetSelection(GetAnswers());
            }
        }
    }
}
