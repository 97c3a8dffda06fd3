/*
 * Shows a chain of dependent drop-downs, one per level of an entity list, where each level's
 * choices are narrowed by the pick above it, and stores the picks as one joined answer.
 * AddDataEntryField loads and reverses the lists, creates one read-only entry per list and
 * restores the selection from the saved text. Tapping an entry opens DropdownView and waits on a
 * TaskCompletionSource for the chosen entity. _selectedEntities holds one pick per level from the
 * top down; SetDropdowns renders it and SaveAnswer stores it.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using velterio.AppServices;
using velterio.Common.UI.Controls;
using velterio.Common.UI.Services;
using velterio.Helpers;
using velterio.Services.Database;
using velterio.ViewModels;
using velterio.ViewModels.Base;
using dalvaNex.Entities;
using sysaVia.Files;
using sysaVia.Lists;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace velterio.Views.QuestionCell
{
    /// <summary>
    /// represents a question cell with the dropdownview
    /// </summary>
    public class DropDownCell : SelectionCellBase
    {
        /// <summary>
        /// Levels in top-down order after the Reverse in AddDataEntryField; index i here matches
        /// index i in _dropDowns and _selectedEntities.
        /// </summary>
        private List<BaseEntityGroup> _allLists;
        private readonly List<ReadonlyEntry> _dropDowns = new List<ReadonlyEntry>();
        /// <summary>
        /// Stays a prefix of the levels: entry i is the pick for list i, and no level is skipped.
        /// </summary>
        private readonly List<BaseEntity> _selectedEntities = new List<BaseEntity>();

        public DropDownCell(IEventAggregator eventAggregator, LoginAppService loginAppService, EntityGetter entityGetter, IColorAccessor colorAccessor)
            :base(eventAggregator, loginAppService, entityGetter, colorAccessor)
        {
        }

        /// <summary>
        /// unsubscribe events and clear lists
        /// </summary>
        public override void Dispose()
        {
            foreach (var d in _dropDowns)
            {
                d.Clicked -= OnElementClicked;
            }

            _allLists?.Clear();
            _dropDowns?.Clear();
            _selectedEntities?.Clear();
            Children.Clear();
            base.Dispose();
        }

        protected override void SpecificResetAnswer()
        {
            // A null answer text becomes the empty list below, which selects nothing.
            var splitAnswers = _answer.Data.Text?.Split(new[] { ArrayConversionHelper.listSeperator }, StringSplitOptions.None)
                .Where(x => !string.IsNullOrEmpty(x))
                .ToList();

            if (splitAnswers == null)
            {
                splitAnswers = new List<string>();
            }

            _selectedEntities.Clear();
            // For segments a and b with three lists, a is looked up in list 0 and b in list 1, and
            // the third level stays unselected.
            for (int i = 0; i < splitAnswers.Count() && i < _allLists.Count; i++)
            {
                // Segment i is matched only against list i; matching stops at the first name that
                // is not found, and segments beyond the last list are ignored.
                var entity = _allLists[i].Items.FirstOrDefault(x => x.Entity_Name == splitAnswers[i]);
                if (entity == null)
                {
                    break;
                }
                _selectedEntities.Add(entity);
            }

            SetDropdowns(_selectedEntities);
        }

        protected override void AddDataEntryField(bool isReadOnly)
        {
            _allLists = _entityGetter.GetEntityLists(Settings.BaseString, _question.ListId, _account.Id);
            _allLists.Reverse();

            // A negative list id or an empty list at any level shows the empty-list label instead
            // of the whole chain.
            if (_allLists.Any(x => x.Id < 0 || (x.Items?.Any() ?? false) == false))
            {
                AddEmptyListLabel();
                return;
            }

            foreach (var list in _allLists)
            {
                var tempEntry = new ReadonlyEntry
                {
                    TextColor = App.Layouts.AnswerTextColor,
                };
                AddBorder(tempEntry, false);
                _dropDowns.Add(tempEntry);
            }

            // Must run after the entries exist, because SetDropdowns writes names and visibility
            // into _dropDowns.
            SpecificResetAnswer();

            // Read-only cells stop here, before the restored selection is saved and before any
            // entry is wired or added to Children.
            if (isReadOnly)
            {
                return;
            }

            SaveAnswer(_selectedEntities);

            for (int i = 0; i < _allLists.Count; i++)
            {
                var dropdown = _dropDowns.ElementAtOrDefault(i);

                if (dropdown != null)
                {
                    dropdown.Clicked += OnElementClicked;
                    Children.Add(dropdown);
                }
            }
        }

        private async void OnElementClicked(object sender, EventArgs e)
        {
            if (!(sender is ReadonlyEntry dropdown))
            {
                return;
            }

            if (!_dropDowns.Contains(dropdown))
            {
                return;
            }

            int tempIndex = _dropDowns.IndexOf(dropdown);

            var tcs = new TaskCompletionSource<BaseEntity>();
            var filteredItems = _allLists[tempIndex].Items.Where(ConvertAndFilter).ToList();

            // An entry at index i is only visible when picks exist for levels 0 to i-1 (see
            // SetDropdowns), so tempIndex - 1 is in range.
            BaseEntity parentOption = tempIndex > 0 ? _selectedEntities[tempIndex - 1] : null;

            // When a parent is picked but none of the filtered items belongs to it, the tap does
            // nothing.
            if (parentOption != null && !filteredItems.Any(x => x.Parent_Entity_Id == parentOption.Id))
            {
                return;
            }

            var navData = new DropdownNavData(tcs)
            {
                AllItems = filteredItems,
                ParentOption = parentOption,
                CurrentSelection = _selectedEntities.Count > tempIndex ?
                    _selectedEntities[tempIndex] : null
            };

            // The pick itself is awaited separately through tcs, which navData hands to the view.
            await NavigationService.NavigateAsync(nameof(DropdownView), NavigationParametersCreator.Create(navData));

            var result = await tcs.Task;

            // Keeps only the picks above this level. Changing level 1 of three therefore discards
            // the old level-2 pick, and a null result leaves this level empty.
            var tempEntities = _selectedEntities.Take(tempIndex).ToList();
            _selectedEntities.Clear();
            _selectedEntities.AddRange(tempEntities);

            if(result != null)
            {
                _selectedEntities.Add(result);
            }

            SetDropdowns(_selectedEntities);

            // A non-null pick with a level below it chains straight into that level's entry. The
            // answer is saved only when the chain ends or a null result comes back.
            if (tempIndex + 1 < _dropDowns.Count && result != null)
            {
                _dropDowns[tempIndex + 1].RaiseTapped();
            }
            else
            {
                SaveAnswer(_selectedEntities);
            }
        }

        private bool ConvertAndFilter(BaseEntity baseEntity)
        {
            // Wraps the entity as a SelectionItem so the same filter predicate used for selection
            // items can judge it.
            return GetFilter().Invoke(new SelectionItem(
                baseEntity.Entity_Name,
                baseEntity.Entity_Code,
                baseEntity.Entity_Score,
                baseEntity.Entity_Index));
        }

        private void SetDropdowns(IEnumerable<BaseEntity> entities)
        {
            var tempEntities = entities.ToArray();

            foreach (var d in _dropDowns)
            {
                d.Text = "";
            }

            for (int i = 0; i < _dropDowns.Count; i++)
            {
                var dropDown = _dropDowns.ElementAtOrDefault(i);
                if (dropDown != null)
                {
                    // Shows every picked level plus the next one: with 3 entries and 1 pick,
                    // entries 0 and 1 are visible and entry 2 is hidden.
                    bool setVisible = i <= tempEntities.Length;
                    dropDown.IsVisible = setVisible;
                }
            }

            for (int i = 0; i < tempEntities.Length; i++)
            {
                _dropDowns[i].Text = tempEntities[i]?.Entity_Name;
            }
        }

        private void SaveAnswer(IEnumerable<BaseEntity> entries)
        {
            var tempEntities = entries.ToArray();

            var text = string.Join(ArrayConversionHelper.listSeperator,
                tempEntities.Select(x => x.Entity_Name));
            // Scores use the invariant culture, so 1.5 is stored as "1.5" whatever the device
            // culture.
            var scores = tempEntities.Select(x => x.Entity_Score.ToString(CultureInfo.InvariantCulture));
            var eCodes = tempEntities.Select(x => x.Entity_Code);

            // Names, codes and scores are passed in the same level order, one per pick.
            AnswerData newData = AnswerData.UpdateEntity(
                text: text,
                code: eCodes,
                score: scores,
                old: _answer.Data);

            InternalSaveAnswer(newData);
        }
    }
}
