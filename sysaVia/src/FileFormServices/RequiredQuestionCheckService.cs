/*
 * Finds the required questions a file has not completed: it picks question ids by the form's
 * settings, keeps those the file has not completed, and maps each back to its Question, all
 * evaluated lazily.
 */
namespace sysaVia.FileFormServices
{
    using System.Collections.Generic;
    using System.Linq;
    using Forms;
    using Files;

    public class RequiredQuestionCheckService
    {
        public IEnumerable<Question> GetUnansweredRequiredQuestions(
            Form form,
            File file
        )
        {
            return GetRequiredQuestionIds(form)
            .Where(x => file.IsQuestionComplete(x) == false)
            .Select(id => form.TryGetQuestion(id).Value);
        }

        IEnumerable<int> GetRequiredQuestionIds(Form form)
        {
            // With AllQuestionsRequired, "All" questions count except "NRQ" ones; otherwise only
            // "RQ" questions count, and "Dummy" ones are excluded either way.
            if (form.Settings.AllQuestionsRequired)
            {
                return form.GetQuestionIdsWithSetting(new[] { "All" }, new[] { "NRQ", "Dummy" });
            }

            return form.GetQuestionIdsWithSetting(new[] { "RQ" }, new[] { "Dummy" });
        }
    }
}
