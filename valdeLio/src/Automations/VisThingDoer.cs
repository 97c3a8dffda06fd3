/*
 * Turns an evaluation outcome into a visibility flag for the callback: missing answers hide, and a
 * failed expression shows when its text is non-empty.
 */
using sysaVia.Files;
using System;

namespace valdeLio.Automations
{
    public class VisThingDoer : IThingDoer
    {
        private readonly Action<VisibilityInput> _action;
        public VisThingDoer(Action<VisibilityInput> action)
        {
            _action = action;
        }

        public void OnFailToEvaluate(string failedExpression)
        {
            _action(new VisibilityInput(failedExpression.Length > 0));
        }

        public void OnIncomplete()
        {
            _action(new VisibilityInput(false));
        }

        public void OnDidEvaluate(string evaluated)
        {
            double number = 0;
            // A numeric result shows only when above zero, so "0" or "-2" hide; any other
            // non-empty text shows.
            if (Double.TryParse(evaluated, out number))
            {
                VisibilityInput bInput = new VisibilityInput(number > 0);
                _action(bInput);
            }
            else
            {
                _action(new VisibilityInput(evaluated.Length > 0));
            }
        }
    }
}
