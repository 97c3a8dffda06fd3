/*
 * Fails with "Answer is empty" when the answer's IsComplete flag is false; unlike the regex
 * checks, it never reads the text.
 */
using CSharpFunctionalExtensions;
using sysaVia.Files;

namespace valdeLio.Validations
{
    public class NotEmptyValidation : IValidation
    {
        private string ErrorMessage => "Answer is empty";

        public Result Check(AnswerData data)
        {
            if (!data.IsComplete)
            {
                return Result.Failure(ErrorMessage);
            }

            return Result.Success();
        }
    }
}
