/*
 * Shared base for list-selection question cells. It loads option list items for the logged-in
 * account, turns selected items into answer data and splits stored answer text back into names. It
 * also builds the predicate from the answer's filter info. It can wire an expand/collapse toggle
 * to the view model's IsVisible, which subclasses must set before calling AddMinimiseButton.
 */
using velterio.AppServices;
using velterio.Common.UI.Services;
using velterio.Helpers;
using velterio.Services.Database;
using velterio.Views.ViewCells;
using Prism.Events;
using valdeLio.Filtering;
using sysaVia.Authentication;
using sysaVia.Files;
using sysaVia.Lists;
using sysaVia.UI.SelectionList;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace velterio.Views.QuestionCell
{
    public abstract class SelectionCellBase : QuestionCellBase, IExpandableCell
    {
        protected readonly Account _account;
        protected readonly EntityGetter _entityGetter;
        protected SelectionViewModelBase ViewModel { get; set; }

        protected SelectionCellBase(IEventAggregator eventAggregator, LoginAppService loginAppService, EntityGetter entityGetter, 
            IColorAccessor colorAccessor) : base (eventAggregator, colorAccessor)
        {
            // The account is read once at construction, so GetItems keeps using this login's id
            // for the life of the cell.
            _account = loginAppService.CurrentLogin;
            _entityGetter = entityGetter;
        }

        public override void Dispose()
        {
            _expandCollaspeImage?.RemoveBinding(Image.SourceProperty);
            base.Dispose();
        }

        protected void SaveAnswer(IEnumerable<SelectionItem> items)
        {
            // Names are joined with the same separator that GetAnswers splits on, so the text
            // round-trips: items named Red and Blue are stored as Red, separator, Blue and come
            // back as two names.
            var text = string.Join(ArrayConversionHelper.boxSeperator, items.Select(x => x.Name));
            var scores = items.Select(x => x.Score.ToString());
            var codes = items.Select(x => x.Code);

            // The scores and codes are passed as sequences in the same order as the joined names,
            // and the current data is passed along for UpdateEntity to build from.
            var data = AnswerData.UpdateEntity(text, codes, scores, _answer.Data);
            InternalSaveAnswer(data);
        }

        protected IEnumerable<SelectionItem> GetItems(int optionListId)
        {
            // Only the first matching entity list is used; when there is none, an empty list is
            // returned and subclasses show the empty-list notice.
            var entity = _entityGetter.GetEntityLists(Settings.BaseString, optionListId, _account.Id).FirstOrDefault();
            if (entity == null)
            {
                return new List<SelectionItem>();
            }
            // Items are ordered by the question's OrderBy setting before they are mapped, so the
            // display order comes from that setting.
            return _entityGetter
                .OrderOptionListItems(entity.Items, Settings.OrderBy)
                .Select(x => new SelectionItem(x.Entity_Name, x.Entity_Code, x.Entity_Score, x.Entity_Index))
                .ToList();
        }

        protected string[] GetAnswers()
        {
            return ArrayConversionHelper.convertStringToArray(_answer.Data.Text, ArrayConversionHelper.boxSeperator);
        }

        protected Func<SelectionItem, bool> GetFilter()
        {
            // The predicate is rebuilt from FilterInfo on every call, so each call reflects the
            // answer's current filter.
            return new FilterConverter().GetFilter(_answer.FilterInfo);
        }

        protected void AddMinimiseButton(SelectionViewModelBase viewModelBase)
        {
            // Without the setting, the expand image and label get no tap handler and no binding,
            // and the content stays visible.
            if (!Settings.HasMinimiseButton) { return; }

            // Clearing first keeps a second call from adding a second recognizer, which would
            // toggle twice per tap and cancel itself out.
            _expandCollaspeImage.GestureRecognizers.Clear();
            _questionLabel.GestureRecognizers.Clear();

            var gr = new TapGestureRecognizer
            {
                Command = new Command(() => ToggleVisibility()),
            };
            _expandCollaspeImage.GestureRecognizers.Add(gr);
            _questionLabel.GestureRecognizers.Add(gr);

            _expandCollaspeImage.BindingContext = viewModelBase;
            // The expand image's source follows the view model's IsVisible, so any change to
            // IsVisible, from a tap or from ToggleVisibility, updates the icon.
            _expandCollaspeImage.SetBinding(
                Image.SourceProperty,
                nameof(viewModelBase.IsVisible),
                converter: new ExpandCollaspeConverter());

            if (Settings.HideContentByDefault)
            {
                viewModelBase.IsVisible = false;
            }
        }

        protected void AddEmptyListLabel()
        {
            Children.Add(new Label
            {
                Text = "List data unavailable, please use the 'Forms' button on the home page",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold
            });
        }

        public void ToggleVisibility(bool? newValue = null)
        {
            if (ViewModel != null)
            {
                // With no argument the visibility flips; with a value, the view model is set to
                // that value.
                bool updatedVisibility = newValue ?? !ViewModel.IsVisible;

                // Returns early when already in the requested state, so no property change is
                // raised.
                if (updatedVisibility == ViewModel.IsVisible) { return; }

                ViewModel.IsVisible = updatedVisibility;
            }
        }

        /// <summary>
        /// False while Settings is null, so a cell that is not set up yet reports that it cannot
        /// expand.
        /// </summary>
        public bool CanExpand => Settings?.HasMinimiseButton ?? false;

        public bool IsExpanded => ViewModel?.IsVisible ?? false;
    }
}
