/*
 * Runs the composed validations for a question against an answer and merges their results into one
 * Result.
 */
using sysaVia.Files;
using sysaVia.Forms;
using System.Linq;
using static CSharpFunctionalExtensions.ResultExtensions;
using CSharpFunctionalExtensions;

namespace valdeLio.Validations
{
    public class ValidationService
    {
        private readonly IValidationComposer _composer;

        public ValidationService(IValidationComposer composer)
        {
            _composer = composer;
        }

        public bool HasValidations(QuestionSettings settings)
        {
            // Any() stops at the first validation yielded, so only that one is built.
            return _composer.GetValidations(settings).Any();
        }

        public Result ValidateAnswer(QuestionSettings settings, AnswerData answer)
        {
            var validations = _composer.GetValidations(settings);
            var results = validations.Select(x => x.Check(answer));
            // Combine succeeds only if every check does, and joins failure messages with newlines.
            return results.Combine("\n");
        }
    }
}
