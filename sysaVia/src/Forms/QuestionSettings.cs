/*
 * Reads a question's flags, values and equations out of one settings string through
 * SettingsHelpers, and sets its type from the category id. Every property parses BaseString again
 * on each read; nothing is cached. GetConditions turns the non-blank CALC, TEXT, VIS and FILTER
 * values into condition objects for the question whose id it is given.
 */
using System.Collections.Generic;
using System.Linq;
using velterio.Helpers;

namespace sysaVia.Forms
{
    /// <summary>
    /// A question's settings string, read once. Flags are bracketed ("[RQ]", "[HIDE]"); values are
    /// "KEY=value;" or "[KEY=value]". Equations: CALC (calculation), TEXT (text), VIS (visibility)
    /// and FILTER with FILTERBY, each with CalcEmpty as its empty value. The type is the
    /// question's category.
    /// </summary>
    public class QuestionSettings
    {
        public QuestionSettings(string settings, int categoryId)
        {
            BaseString = settings ?? "";
            // Any integer casts to QuestionType, so the category id is taken as it stands.
            Type = (QuestionType)categoryId;
        }

        public string BaseString { get; }
        public QuestionType Type { get; }

        public string CalcString => Value("CALC");
        /// <summary>
        /// Any one of three things makes a question calculated: the Calculated category, a
        /// non-blank CALC, or a non-blank TEXT. For example, a ReadOnly-category question with
        /// "CALC=a+b;" is calculated.
        /// </summary>
        public bool IsCalculated => Type == QuestionType.Calculated || !string.IsNullOrWhiteSpace(CalcString) || !string.IsNullOrWhiteSpace(Value("TEXT"));
        /// <summary>
        /// Read-only comes either from the category or from the "[RO]" flag.
        /// </summary>
        public bool ReadOnly => Type == QuestionType.ReadOnly || Flag("RO");
        public bool IsHidden => Flag("HIDE");
        public bool IsRequired => Flag("RQ");
        public bool AreValidationsForced => Flag("FV");
        public bool DoNotDuplicate => Flag("DND");
        public bool HasSearchBar => Flag("SEARCH");
        public bool HasCheckAllButton => Flag("CHECKALL");
        public bool HasMinimiseButton => Flag("MIN");
        public bool HideContentByDefault => Flag("HC");
        public bool HasAutoButton => Flag("AUTO");
        public bool IsAutomatic => Flag("AUTOMATIC");
        public bool ImageStoredInDeviceGallery => Flag("GALLERY");
        public bool ImageNotInDatabase => Flag("NODB");
        public bool IsPassword => Flag("PW");
        public bool IsPassword2 => Flag("PW2");
        public bool IsImageHidden => Flag("HIDEIMG");
        public bool IsSubQuestionHidden => Flag("HIDESUB");
        public string OrderBy => Value("ORDERBY");
        public string ButtonText => Value("BUTTONTEXT");
        public string FrontLabelText => Value("FRONTLABEL");
        public string BackLabelText => Value("BACKLABEL");
        public string LookupUrl => Value("LOOKUP");
        /// <summary>
        /// A missing or non-numeric MAXIMAGE gives 0; "MAXIMAGE=abc;" also gives 0.
        /// </summary>
        public int MaxImageLength => int.TryParse(Value("MAXIMAGE"), out var length) ? length : 0;
        /// <summary>
        /// A missing or non-numeric SUBFORM gives 0 as well.
        /// </summary>
        public int SubFormId => int.TryParse(Value("SUBFORM"), out var id) ? id : 0;

        /// <summary>
        /// At most one link comes from the settings. When LINK_TEXT is blank, UrlData shows the
        /// address itself.
        /// </summary>
        public IEnumerable<UrlData> UrlLinks => string.IsNullOrWhiteSpace(Value("LINK"))
            ? new UrlData[0]
            : new[] { UrlData.CreateUrlData(Value("LINK"), Value("LINK_TEXT")) };

        public string GetDefaultAnswer() => Value("DEFAULT");

        /// <summary>
        /// True when any included flag is set ("All" includes every question) and no excluded one is.
        /// </summary>
        public bool ContainsKey(IEnumerable<string> include, IEnumerable<string> exclude)
        {
            // An empty include list gives false. "All" is compared exactly, not through Flag. For
            // example, include {"All"} with exclude {"HIDE"} on a "[HIDE]" question gives false.
            return include.Any(x => x == "All" || Flag(x)) && !exclude.Any(Flag);
        }

        internal IEnumerable<QuestionConditionDTO> GetConditions(int questionId)
        {
            // One CalcEmpty value is shared by every condition of the question.
            var emptyValue = Value("CalcEmpty");
            var conditions = new List<QuestionConditionDTO>();

            // Conditions are added in the order CALC, TEXT, VIS, FILTER, at most one of each, so
            // the list holds zero to four entries.
            if (!string.IsNullOrWhiteSpace(CalcString))
            {
                conditions.Add(new CalcConditionDTO { QuestionId = questionId, Equation = CalcString, EmptyValue = emptyValue });
            }
            if (!string.IsNullOrWhiteSpace(Value("TEXT")))
            {
                conditions.Add(new TextConditionDTO { QuestionId = questionId, Equation = Value("TEXT"), EmptyValue = emptyValue });
            }
            if (!string.IsNullOrWhiteSpace(Value("VIS")))
            {
                conditions.Add(new VisConditionDTO { QuestionId = questionId, Equation = Value("VIS"), EmptyValue = emptyValue });
            }
            if (!string.IsNullOrWhiteSpace(Value("FILTER")))
            {
                // FILTERBY is copied even when it is blank.
                conditions.Add(new FilterConditionDTO { QuestionId = questionId, Equation = Value("FILTER"), EmptyValue = emptyValue, FilterBy = Value("FILTERBY") });
            }
            return conditions;
        }

        /// <summary>
        /// The key is wrapped in brackets before the search, so Flag("RQ") looks for "[RQ]", and
        /// "RQ=1;" does not count.
        /// </summary>
        bool Flag(string key) => SettingsHelpers.CaselessContains(BaseString, "[" + key + "]");

        /// <summary>
        /// Values are read through the helper, which the summary says accepts both the "KEY=value;"
        /// and "[KEY=value]" forms.
        /// </summary>
        string Value(string key) => SettingsHelpers.GetValueForKeyInString(key, BaseString);
    }
}
