using System.Collections.Generic;
using System.Linq;
using sysaVia.FileFormServices;
using sysaVia.Files;
using sysaVia.Forms;

namespace velterio.Tests
{
    /// <summary>
    /// Builds forms as the form mapper does, from questions with their category and settings.
    /// </summary>
    static class TestForms
    {
        public static Question Q(int id, QuestionType type, string settings = "") =>
            new Question(id, (int)type, 0, "Question " + id, "", "", "", null, id, "q" + id, settings);

        public static Form Make(string formSettings, params Question[] questions) =>
            new Form(1, "", "", null, "Inspection", formSettings,
                new List<SingleSection> { new SingleSection(10, questions.ToList(), "", "", 1, "Main", "") },
                new List<RepeatableSection>());

        public static Answer AnswerTo(this File file, int questionId) =>
            file.TryGetAnswer(file.GetAnswerPathsForQuestion(questionId).Single()).Value;
    }

    /// <summary>
    /// Hands out ids in sequence, for tests that run before the database's ClaimIdService.
    /// </summary>
    class SequentialIds : IClaimIdService
    {
        int _next = 1;

        public FileIdBag ClaimIdsForFile(int numFileIds, int numSectionIds, int numAnswerIds) =>
            new FileIdBag(Take(numFileIds), Take(numSectionIds), Take(numAnswerIds));

        IEnumerator<int> Take(int count)
        {
            var ids = Enumerable.Range(_next, count).ToList();
            _next += count;
            return ids.GetEnumerator();
        }
    }
}
