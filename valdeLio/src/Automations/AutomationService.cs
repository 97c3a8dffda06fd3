/*
 * Keeps a file's automations in step with its answers. AutomateAll prepares the file, builds the
 * automations and runs each one once. It also installs file callbacks that rerun only the affected
 * automations after an answer changes or a section is added or removed. A section change rebuilds
 * everything, because the factory reads target paths from the file's current structure.
 */
using CSharpFunctionalExtensions;
using sysaVia.Forms;
using sysaVia.Files;
using System.Linq;
using System;

namespace valdeLio.Automations
{
    public class AutomationService
    {
        private readonly AutomationFactory _factory;
        private readonly SetFileContainerService _setFileContainerService;

        public AutomationService(AutomationFactory factory, SetFileContainerService setFileContainerService)
        {
            _factory = factory;
            _setFileContainerService = setFileContainerService;
        }

        public void AutomateAll(File file, Form form)
        {
            var automationDetails = ResetAutomations(file, form);
            foreach (var automation in automationDetails.Automations)
            {
                automation.Automate(file);
            }
        }

        private AutomationDetails ResetAutomations(File file, Form form)
        {
            // Container and dummy setup run first, so the factory reads the paths as they are
            // after SetUnsetFileContainers.
            _setFileContainerService.SetUnsetFileContainers(file, form);

            var dummies = form.GetQuestionIdsWithSetting("Dummy").ToList();

            file.SetDummyQuestions(dummies);

            var details = GetAutomationDetails(file, form);
            file.OnAnswerChanged = (path, input) => OnAnswerChanged(path, input, file, details);
            // Each rebuild reassigns both callbacks, so later answer changes use the new details
            // in place of the old ones.
            file.OnSectionAddedOrRemoved = (path) =>
            {
                var resetDetails = ResetAutomations(file, form);
                OnSectionAddedOrRemoved(path, file, resetDetails);
            };

            return details;
        }

        private AutomationDetails GetAutomationDetails(File file, Form  form)
        {
            // ToList fixes the automations once; without it, each enumeration of Automations would
            // rerun the factory and create fresh objects.
            var automations = _factory.CreateAllAutomations(form, file).ToList();
            var dSNQuestionIds = form.GetDSNQuestionIds();
            // If no question has the DFN setting, FirstOrDefault gives 0.
            var dFNQuestionId = form.GetQuestionIdsWithSetting("DFN").FirstOrDefault();

            return new AutomationDetails(dSNQuestionIds, dFNQuestionId, automations);
        }

        private void OnAnswerChanged(AnswerPath path, IAnswerInput input, File file, AutomationDetails details)
        {
            if (!(input is AnswerData answerInput))
            {
                return;
            }

            // -1 stands for no answer at the path. It never matches an equation id, because parsed
            // ids are non-negative digit runs.
            var questionId = file.TryGetAnswer(path).Map(x => x.QuestionId).GetValueOrDefault(-1);

            // An automation reruns only when its path matches and its equation reads this
            // question.
            var relevantAutomations = details.Automations.Where(x => x.IsRelevant(path) && x.IsRelevant(questionId)).ToList();

            foreach (var automation in relevantAutomations)
            {
                automation.Automate(file);
            }

            if (questionId == details.DFNQuestionId)
            {
                file.AutoRename(answerInput.LastElement);
            }
            if (details.DSNQuestionIds.Contains(questionId))
            {
                file.AutoRename(answerInput.LastElement, path);
            }
        }

        private void OnSectionAddedOrRemoved(FilePath path, File file, AutomationDetails details)
        {
            foreach (var automation in details.Automations.Where(x => x.IsRelevant(path)))
            {
                automation.Automate(file);
            }
        }
    }
}
