/*
 * Turns each evaluation outcome into AnswerData and hands it to the callback given at
 * construction: the evaluated text, an error message followed by the failed equation, or empty
 * data when answers are missing.
 */
using sysaVia.Files;
using System;

namespace valdeLio.Automations
{
    public class AnswerDataThingDoer : IThingDoer
    {
        Action<AnswerData> _action;
        public AnswerDataThingDoer(Action<AnswerData> action)
        {
            _action = action;
        }
        public void OnDidEvaluate(string evaluated)
        {
            _action(AnswerData.FromText(evaluated));
        }

        public void OnFailToEvaluate(string failedExpression)
        {
            _action(AnswerData.FromText("Calculation Error. Equation:\n" + failedExpression));
        }

        public void OnIncomplete()
        {
            _action(AnswerData.Empty);
        }
    }
}
