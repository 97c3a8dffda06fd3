/*
 * Checks one answer, returning success or a failure result.
 */
using CSharpFunctionalExtensions;
using sysaVia.Files;

namespace valdeLio.Validations
{
    public interface IValidation
    {
        Result Check(AnswerData data);
    }
}
