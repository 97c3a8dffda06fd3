/*
 * Tests answer validation, item filtering and required-question checks. Validation rules come from
 * settings tags on a text question, and all broken rules are reported, one per line.
 * FilterConverter turns a key and value into a predicate over selection items.
 * RequiredQuestionCheckService lists required questions that are unanswered, whether they are
 * marked one by one or required form-wide.
 */
using System.Linq;
using sysaVia;
using sysaVia.FileFormServices;
using sysaVia.Files;
using sysaVia.Forms;
using sysaVia.Lists;
using valdeLio.Filtering;
using valdeLio.Validations;
using Xunit;
using static velterio.Tests.TestForms;

namespace velterio.Tests.Domain
{
    public class ValidationAndFilterTests
    {
        /// <summary>
        /// One shared instance, which the tests assume keeps no state between calls.
        /// </summary>
        static readonly ValidationService Validation = new ValidationService(new ValidationComposer());

        /// <summary>
        /// Each row gives a rule, one answer it accepts and one it refuses. MAXCHAR=4 refuses four
        /// characters and MINCHAR=2 refuses two, so both limits are exclusive; the lowercase tag is
        /// recognised too.
        /// </summary>
        [Theory]
        [InlineData("[VALIDEMAIL]", "ann@example.com", "ann.example.com")]
        [InlineData("[AUSPHONE]", "(02) 9876 5432", "12345")]
        [InlineData("[IPADDRESS]", "192.168.0.1", "999.1.1")]
        [InlineData("[SPECIAL]", "a&b", "ab")]
        [InlineData("[NOTEMPTY]", "x", "")]
        [InlineData("[onlynumbers]", "123", "12a")]
        [InlineData("[REGEXVALID=^A\\d$]", "A1", "B1")]
        [InlineData("[MAXCHAR=4]", "abc", "abcd")]
        [InlineData("[MINCHAR=2]", "abc", "ab")]
        public void Each_rule_in_the_settings_accepts_good_input_and_refuses_bad(string settings, string good, string bad)
        {
            var question = new QuestionSettings(settings, (int)QuestionType.Text);

            Assert.True(Validation.HasValidations(question));
            Assert.True(Validation.ValidateAnswer(question, AnswerData.FromText(good)).IsSuccess);
            Assert.True(Validation.ValidateAnswer(question, AnswerData.FromText(bad)).IsFailure);
        }

        [Fact]
        public void Every_broken_rule_is_reported_and_a_regex_uses_its_own_message()
        {
            // RegexError after ';' inside the tag replaces that rule's message.
            var question = new QuestionSettings("[REGEXVALID=^\\d+$;RegexError=Digits only][MINCHAR=3]", (int)QuestionType.Text);

            var result = Validation.ValidateAnswer(question, AnswerData.FromText("a"));

            // Errors come back in rule order, joined by '\n'.
            Assert.Equal(new[] { "Digits only", "Answer is too short (must be more than 3 chars long)" }, result.Error.Split('\n'));
            // A required mark alone does not count as a validation.
            Assert.False(Validation.HasValidations(new QuestionSettings("[RQ]", (int)QuestionType.Text)));
        }

        [Fact]
        public void Filters_keep_the_items_their_key_and_value_select()
        {
            // Each item gets a name, a code and a score; the scores are 1, 5 and 3.
            var items = new[] { new SelectionItem("Red", "R1", 1, 0), new SelectionItem("Dark red", "R2", 5, 1), new SelectionItem("Blue", "B1", 3, 2) };
            string[] Kept(string key, string value) => items.Where(new FilterConverter().GetFilter(new FilterInfo(key, value))).Select(x => x.Code).ToArray();

            Assert.Equal(new[] { "R1" }, Kept("Name", "Red"));
            // Matching for NameContains and CodeContains ignores case, so "RED" matches both reds
            // and "r" matches R1 and R2.
            Assert.Equal(new[] { "R1", "R2" }, Kept("NameContains", "RED"));
            Assert.Equal(new[] { "B1" }, Kept("Code", "B1"));
            Assert.Equal(new[] { "R1", "R2" }, Kept("CodeContains", "r"));
            Assert.Equal(new[] { "B1" }, Kept("Score", "3"));
            // ScoreAbove 2 keeps scores 5 and 3, and ScoreBelow 2 keeps score 1.
            Assert.Equal(new[] { "R2", "B1" }, Kept("ScoreAbove", "2"));
            Assert.Equal(new[] { "R1" }, Kept("ScoreBelow", "2"));
            // A value that is not a number filters out nothing, and neither does FilterInfo.None.
            Assert.Equal(3, Kept("ScoreAbove", "many").Length);
            Assert.Equal(3, items.Count(new FilterConverter().GetFilter(FilterInfo.None)));
        }

        [Fact]
        public void Required_questions_are_those_marked_or_all_but_the_excused_and_dummies_until_answered()
        {
            // In the marked form, 1 and 3 carry [RQ] but 3 is a dummy. In the ARQ form, every
            // question is required except 2 ([NRQ]) and dummy 3. Both leave only question 1.
            var marked = Make("", Q(1, QuestionType.Text, "[RQ]"), Q(2, QuestionType.Text), Q(3, QuestionType.Text, "[RQ][Dummy]"));
            var all = Make("[ARQ]", Q(1, QuestionType.Text), Q(2, QuestionType.Text, "[NRQ]"), Q(3, QuestionType.Text, "[Dummy]"));
            var check = new RequiredQuestionCheckService();

            foreach (var form in new[] { marked, all })
            {
                var file = new CreateFileService(new SequentialIds()).CreateFile(form, 7);
                Assert.Equal(new[] { 1 }, check.GetUnansweredRequiredQuestions(form, file).Select(x => x.Id));

                file.UpdateAnswer(file.AnswerTo(1).Path, AnswerData.FromText("done"));
                Assert.Empty(check.GetUnansweredRequiredQuestions(form, file));
            }
        }
    }
}
