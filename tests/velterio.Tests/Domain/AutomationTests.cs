/*
 * Tests automations and the expression evaluator. Forms are built from question ids, types and
 * settings tags. AutomateAll wires calculations, visibility and filters to a file, and each later
 * UpdateAnswer reruns them. The evaluator's date-difference and polygon functions are also called
 * directly.
 */
using sysaVia;
using sysaVia.FileFormServices;
using sysaVia.Files;
using sysaVia.Forms;
using valdeLio.Automations;
using Xunit;
using static velterio.Tests.TestForms;

namespace velterio.Tests.Domain
{
    public class AutomationTests
    {
        [Fact]
        public void AutomateAll_runs_calculations_visibility_and_filters_and_reruns_them_on_each_answer()
        {
            // Q102 multiplies Q100 by Q101. Q103 is visible only while Q100 is above 5. Q104
            // filters its items with ScoreAbove by Q101's answer.
            var form = Make("",
                Q(100, QuestionType.Integer),
                Q(101, QuestionType.Integer),
                Q(102, QuestionType.Calculated, "[CALC=Q100*Q101]"),
                Q(103, QuestionType.Text, "[VIS=If(Q100>5,1,0)]"),
                Q(104, QuestionType.Checkboxes, "[FILTER=Q101][FILTERBY=ScoreAbove]"));
            var file = new CreateFileService(new SequentialIds()).CreateFile(form, 7);

            // Must run before the answers change so that the updates below trigger the
            // automations.
            new AutomationService(new AutomationFactory(), new SetFileContainerService()).AutomateAll(file, form);
            file.UpdateAnswer(file.AnswerTo(100).Path, AnswerData.FromText("2"));
            file.UpdateAnswer(file.AnswerTo(101).Path, AnswerData.FromText("0.5"));

            // 2 × 0.5 = 1, and 2 is not above 5, so Q103 is hidden; the filter takes Q101's text
            // "0.5" as its value.
            Assert.Equal("1", file.AnswerTo(102).Data.Text);
            Assert.False(file.AnswerTo(103).IsVisible);
            Assert.Equal(new FilterInfo("ScoreAbove", "0.5"), file.AnswerTo(104).FilterInfo);

            file.UpdateAnswer(file.AnswerTo(100).Path, AnswerData.FromText("8"));

            // 8 × 0.5 = 4, and 8 > 5 makes Q103 visible.
            Assert.Equal("4", file.AnswerTo(102).Data.Text);
            Assert.True(file.AnswerTo(103).IsVisible);
        }

        [Fact]
        public void A_calculation_over_several_answers_sums_them_and_a_bad_equation_is_reported()
        {
            var form = Make("",
                Q(100, QuestionType.Integer),
                Q(101, QuestionType.Integer),
                Q(102, QuestionType.Calculated, "[CALC=SUM(Q100,Q101)]"),
                Q(103, QuestionType.Calculated, "[CALC=Q100+*]"));
            var file = new CreateFileService(new SequentialIds()).CreateFile(form, 7);
            new AutomationService(new AutomationFactory(), new SetFileContainerService()).AutomateAll(file, form);

            file.UpdateAnswer(file.AnswerTo(100).Path, AnswerData.FromText("0.1"));
            file.UpdateAnswer(file.AnswerTo(101).Path, AnswerData.FromText("0.2"));

            // The sum of 0.1 and 0.2 must read as "0.3" exactly, not as a long binary float
            // expansion.
            Assert.Equal("0.3", file.AnswerTo(102).Data.Text);
            Assert.StartsWith("Calculation Error", file.AnswerTo(103).Data.Text);
        }

        [Fact]
        public void The_date_differences_and_the_geofence_functions_evaluate_through_an_equation()
        {
            var evaluator = new ExpressiveEvaluator();

            // 10:30 minus 08:00 is 2.5 hours; the next line's 36 hours is 1.5 days.
            Assert.Equal("2.5", evaluator.Evaluate("HourDiff(#2021-01-01 10:30#,#2021-01-01 08:00#)").Value);
            Assert.Equal("1.5", evaluator.Evaluate("DayDiff(#2021-01-02 12:00#,#2021-01-01 00:00#)").Value);
            // The unit square's corners as "x,y" pairs, one per line.
            var square = "'0,0\n0,1\n1,1\n1,0'";
            Assert.Equal("True", evaluator.Evaluate($"IsInsidePolygon({square},'0.5,0.5')").Value);
            // Function names match without regard to case.
            Assert.Equal("False", evaluator.Evaluate($"isinsidepolygon({square},'2,2')").Value);
            var metres = double.Parse(evaluator.Evaluate($"DistanceBetweenPolygon({square},'0.5,2')").Value, System.Globalization.CultureInfo.InvariantCulture);
            // The point lies one degree past the square's edge, about 111 km, hence the 110–112.5
            // km range.
            Assert.InRange(metres, 110000, 112500);
        }
    }
}
