/*
 * Pairs one equation with the file path it writes to, and runs it. The constructor gathers the
 * inputs from the file, the evaluator computes a result, and the thing-doer handles incomplete
 * input, success or failure. Callers use the two IsRelevant overloads to choose which automations
 * to rerun after a change.
 */
using CSharpFunctionalExtensions;
using sysaVia.Files;
using System;
using System.Linq;

namespace valdeLio.Automations
{
    public class Automation
    {
        public Equation Equation { get; }
        public FilePath Dependent { get; }
        public EvaluateableConstructor Constructor { get; }
        public IEvaluator Evaluator { get; }
        public IThingDoer ThingDoer { get; }

        public Automation(
            Equation equation,
            FilePath dependent,
            EvaluateableConstructor constructor,
            IEvaluator evaluator,
            IThingDoer thingDoer)
        {
            Equation = equation;
            Dependent = dependent;
            Constructor = constructor;
            Evaluator = evaluator;
            ThingDoer = thingDoer;
        }

        public bool IsRelevant(FilePath path)
        {
            return Dependent.MatchSmallestPath(path);
        }

        /// <summary>
        /// True when the id appears in the equation as either a Q reference or a QC reference.
        /// </summary>
        public bool IsRelevant(int questionId)
        {
            return Equation.RequiredQuestionIds.Contains(questionId)
                || Equation.RequiredQuestionCodeIds.Contains(questionId);
        }

        public void Automate(File file)
        {
            var evaluateableMaybe = Constructor.GetEvaluateable(Dependent, file, Equation);

            // When inputs are missing the method stops here: the evaluator is not called, and only
            // OnIncomplete runs.
            if (evaluateableMaybe.HasNoValue)
            {
                ThingDoer.OnIncomplete();
                return;
            }

            Evaluator
                .Evaluate(evaluateableMaybe.Value)
                .Tap(x => ThingDoer.OnDidEvaluate(x))
                .TapError(x => ThingDoer.OnFailToEvaluate(x));
        }
    }
}
