/*
 * Builds one automation for each place in a file that a form condition applies to. A question
 * condition gives one per answer path of its question, a section condition one per matching
 * section path, and a container condition one per path returned for its repeatable section. Each
 * automation gets a converter, an evaluator and a result handler chosen by the condition's type,
 * plus a callback that writes the result back into the file. All the sequences are lazy LINQ, so
 * nothing is created until they are enumerated.
 */
using sysaVia.Files;
using sysaVia.Forms;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valdeLio.Automations
{
    public class AutomationFactory
    {
        public IEnumerable<Automation> CreateAllAutomations(Form form, File file)
        {
            var conditionAutomations = form
                .GetConditions()
                .SelectMany(x => CreateAutomationsForQuestion(x, file));

            var sectionAutomations = form
                .GetSectionConditions()
                .SelectMany(x => CreateAutomationsForSection(x, file));

            var containerAutomations = form
                .GetAllContainerConditions()
                .SelectMany(x => CreateAutomationsForContainer(x, file));

            // Question automations come first, then section ones, then container ones, and
            // AutomateAll runs them in this order.
            return conditionAutomations.Concat(sectionAutomations).Concat(containerAutomations);
        }

        private IEnumerable<Automation> CreateAutomationsForQuestion(QuestionConditionDTO condition, File file)
        {
            return file
                .GetAnswerPathsForQuestion(condition.QuestionId)
                .Select(x => CreateAnswerAutomation(x, condition, file));
        }

        private IEnumerable<Automation> CreateAutomationsForSection(SectionConditionDTO condition, File file)
        {
            return file
                .GetMatchingSectionPaths(condition.SectionId)
                .Select(x => CreateSectionAutomation(x, condition, file));
        }

        private IEnumerable<Automation> CreateAutomationsForContainer(ContainerConditionDTO condition, File file)
        { 
            return file
                .GetAllParentPathsForContainers(condition.RepeatableSectionId)
                .Select(x => CreateContainerAutomation(x, condition, file));
        }

        private Automation CreateAnswerAutomation(AnswerPath path, QuestionConditionDTO condition, File file)
        {
            var equation = new Equation(condition.Equation);

            // Visibility conditions turn an empty or null EmptyValue into "0", while other
            // conditions keep theirs as is. For example, a VisConditionDTO with "" gets "0", but a
            // CalcConditionDTO with "" keeps "".
            var emptyValue = string.IsNullOrEmpty(condition.EmptyValue) && condition is VisConditionDTO ? "0" : condition.EmptyValue;

            IDataConverter converter = new DefaultDataConverter(emptyValue);

            // Text conditions swap in the text converter here and the text evaluator below. All
            // other conditions use the default converter and the expression evaluator.
            if (condition is TextConditionDTO)
            {
                converter = new TextDataConverter(emptyValue);
            }

            var constructor = new EvaluateableConstructor(converter);

            IEvaluator evaluator = new ExpressiveEvaluator();
            if (condition is TextConditionDTO)
            {
                evaluator = new TextEvaluator();
            }

            IThingDoer thingDoer = null;

            // The handler is chosen by condition type. Each callback captures this path and this
            // file, so the result lands on the answer this automation was built for. Any other
            // type throws NotSupportedException, which only surfaces when the lazy sequence is
            // enumerated.
            if (condition is CalcConditionDTO || condition is TextConditionDTO)
            {
                thingDoer = new AnswerDataThingDoer(x => file.UpdateAnswer(path, x));
            }
            else if (condition is VisConditionDTO vCondition)
            {
                thingDoer = new VisThingDoer(x => file.UpdateAnswer(path, x));
            }
            else if (condition is FilterConditionDTO fCondition)
            {
                thingDoer = new FilterThingDoer(x => file.UpdateAnswer(path, x), fCondition.FilterBy);
            }      
            else
            {
                throw new NotSupportedException();
            }

            return new Automation(equation, path, constructor, evaluator, thingDoer);
        }

        private Automation CreateSectionAutomation(DataSectionPath path, SectionConditionDTO condition, File file)
        {
            var equation = new Equation(condition.Equation);

            // Section conditions always use the default converter and the expression evaluator,
            // with "0" as the empty value for visibility conditions that lack one, and results go
            // to UpdateSection for this path.
            var converter = new DefaultDataConverter(string.IsNullOrEmpty(condition.EmptyValue) && condition is VisSectionConditionDTO ? "0" : condition.EmptyValue);
            var constructor = new EvaluateableConstructor(converter);

            IEvaluator evaluator = new ExpressiveEvaluator();

            var thingDoer = new VisThingDoer(x => file.UpdateSection(path, x));

            return new Automation(equation, path, constructor, evaluator, thingDoer);
        }

        private Automation CreateContainerAutomation(FilePath path, ContainerConditionDTO condition, File file)
        {
            var equation = new Equation(condition.Equation);

            var converter = new DefaultDataConverter(string.IsNullOrEmpty(condition.EmptyValue) && condition is VisContainerConditionDTO ? "0" : condition.EmptyValue);
            var constructor = new EvaluateableConstructor(converter);

            IEvaluator evaluator = new ExpressiveEvaluator();

            var thingDoer = new VisThingDoer(x => file.UpdateContainer(path, condition.RepeatableSectionId, x));

            return new Automation(equation, path, constructor, evaluator, thingDoer);
        }
    }
}
