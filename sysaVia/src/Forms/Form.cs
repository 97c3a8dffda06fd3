/*
 * Models a form as two lists of sections, single and repeatable, and answers lookups by merging
 * the sections and fanning each lookup out to them: conditions, question ids filtered by settings,
 * a question by id, and option list ids. Container conditions and DSN question ids come only from
 * the repeatable sections, and the page lookup only from the single ones. The settings string is
 * parsed once into FormSettings in the constructor. QuestionType and SectionType give several
 * names to the same numeric values.
 */
using CSharpFunctionalExtensions;
using System.Collections.Generic;
using System.Linq;

namespace sysaVia.Forms
{
    /// <summary>
    /// A form: its top-level single and repeatable sections, with the same lookups as
    /// RepeatableSection, gathered over all of them.
    /// </summary>
    public class Form : Entity
    {
        /// <summary>
        /// The section lists are stored by reference, not copied, so later changes to them show up
        /// in every lookup.
        /// </summary>
        public Form(int id, string brief, string details, byte[] image, string name, string settings, List<SingleSection> singleSections, List<RepeatableSection> repeatableSections) : base(id)
        {
            Brief = brief;
            Details = details;
            Image = image;
            Name = name;
            Settings = new FormSettings(settings);
            SingleSections = singleSections;
            RepeatableSections = repeatableSections;
        }

        public string Brief { get; }
        public string Details { get; }
        public byte[] Image { get; }
        public string Name { get; }
        public FormSettings Settings { get; }
        public List<SingleSection> SingleSections { get; }
        public List<RepeatableSection> RepeatableSections { get; }

        /// <summary>
        /// Rebuilt on every access: single and repeatable sections are merged and sorted by Index,
        /// with Id breaking ties, so each lookup below pays for the merge and the sort and sees
        /// sections in that order.
        /// </summary>
        public List<SectionBase> AllSections => SingleSections.Cast<SectionBase>().Concat(RepeatableSections.Cast<SectionBase>()).OrderBy(x => x.Index).ThenBy(x => x.Id).ToList();

        public IEnumerable<QuestionConditionDTO> GetConditions() => AllSections.SelectMany(x => x.GetQuestionConditions());

        public IEnumerable<SectionConditionDTO> GetSectionConditions() => AllSections.SelectMany(x => x.GetSectionConditions());

        public IEnumerable<ContainerConditionDTO> GetAllContainerConditions() => RepeatableSections.SelectMany(x => x.GetAllContainerConditions());

        /// <summary>
        /// Shorthand for one included setting and no excluded ones.
        /// </summary>
        public IEnumerable<int> GetQuestionIdsWithSetting(string setting) => GetQuestionIdsWithSetting(new[] { setting }, new string[0]);

        /// <summary>
        /// Concatenates each section's matches in AllSections order; unlike GetAllOptionListIds,
        /// ids are not deduplicated here.
        /// </summary>
        public IEnumerable<int> GetQuestionIdsWithSetting(IEnumerable<string> include, IEnumerable<string> exclude) => AllSections.SelectMany(x => x.GetQuestionIdsWithSetting(include, exclude));

        /// <summary>
        /// The form's own page: its single sections.
        /// </summary>
        public IEnumerable<int> GetQuestionIdsWithSettingOnPage(string setting) => SingleSections.SelectMany(x => x.GetQuestionIdsWithSetting(new[] { setting }, new string[0]));

        public IEnumerable<int> GetDSNQuestionIds() => RepeatableSections.SelectMany(x => x.GetDSNQuestionIds());

        /// <summary>
        /// Asks sections in AllSections order and returns the first lookup that has a value; if
        /// none has one, FirstOrDefault gives the default Maybe.
        /// </summary>
        public Maybe<Question> TryGetQuestion(int id) => AllSections.Select(x => x.TryGetQuestion(id)).FirstOrDefault(x => x.HasValue);

        /// <summary>
        /// Distinct drops ids that several sections share.
        /// </summary>
        public IEnumerable<int> GetAllOptionListIds() => AllSections.SelectMany(x => x.GetAllOptionListIds()).Distinct();
    }

    /// <summary>
    /// Values are explicit and not in declaration order (CheckBoxHorizontal is 10, CheckBoxVertical
    /// is 9), so reordering members keeps every value. The aliases below share these values, so
    /// turning a value back into a name may give any of the names that share it.
    /// </summary>
    public enum QuestionType
    {
        ReadOnly = 0,
        FreeText = 1,
        DatePicker = 2,
        TimePicker = 3,
        DateTimePicker = 4,
        TelephoneKeyboard = 5,
        NumericKeyboard = 6,
        AlphanumericKeyboard = 7,
        DropDown = 8,
        CheckBoxHorizontal = 10,
        CheckBoxVertical = 9,
        RadioBoxHorizontal = 12,
        RadioBoxVertical = 11,
        CheckButton = 13,
        ImageSignature = 14,
        ImageSketchpad = 16,
        ImagePhoto = 15,
        Location = 17,
        SubformPlaceholder = 18,
        Address = 19,
        Calculated = 20,
        Barcode = 21,
        Counter = 22,

        // The names the cells and mappers use, each equal to the category it names.
        Text = FreeText,
        Date = DatePicker,
        Time = TimePicker,
        DateTime = DateTimePicker,
        Integer = TelephoneKeyboard,
        Numeric = NumericKeyboard,
        NumberField = NumericKeyboard,
        Decimal = AlphanumericKeyboard,
        DropdownSingleSelect = DropDown,
        Checkboxes = CheckBoxVertical,
        DropdownMultiSelect = CheckBoxHorizontal,
        Picker = CheckBoxHorizontal,
        Radio = RadioBoxVertical,
        DropdownRadio = RadioBoxHorizontal,
        HorizontalRadioBox = RadioBoxHorizontal,
        SketchMap = ImageSignature,
        Signature = ImageSignature,
        SketchMapQuestion = ImagePhoto,
        SketchMapDraw = ImageSketchpad,
        Sketch = ImageSketchpad,
        LocationGPS = Location,
        SupplementForm = SubformPlaceholder,
        SubRepeatableSection = SubformPlaceholder,
        BasicAddress = Address
    }

    /// <summary>
    /// Cat2 and Cat3 carry the same values as SamePage and NewPage; they are not separate members.
    /// </summary>
    public enum SectionType
    {
        SamePage = 2,
        NewPage = 3,

        Cat2 = SamePage,
        Cat3 = NewPage
    }
}
