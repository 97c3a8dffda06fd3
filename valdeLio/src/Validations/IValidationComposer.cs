/*
 * Builds the validations that apply to a question's settings.
 */
using sysaVia.Forms;
using System.Collections.Generic;

namespace valdeLio.Validations
{
    public interface IValidationComposer
    {
        IEnumerable<IValidation> GetValidations(QuestionSettings settings);
    }
}
