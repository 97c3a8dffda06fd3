/*
 * Builds the expression text for an equation by replacing each referenced question token with that
 * question's answers from the file, converted by the injected converter. If any referenced
 * question has no usable answer, the whole result is empty, so incomplete data yields no
 * expression.
 */
using CSharpFunctionalExtensions;
using sysaVia.Files;
using System;
using System.Linq;
using Expressive;

namespace valdeLio.Automations
{
    /// <summary>
    /// Takes an equation and returns a string to be evaluated
    /// </summary>
    public class EvaluateableConstructor
    {
        IDataConverter _dataConverter;
        public EvaluateableConstructor(IDataConverter dataConverter)
        {
            _dataConverter = dataConverter;
        }

        private Maybe<string> GetReplacement(int questionId, File file,  FilePath dependent, Func<AnswerData, string> convertData)
        {
            var answers = file.GetRelevantAnswers(questionId, dependent);

            // Blank conversions are dropped, and several answers, as in a repeatable section, are
            // joined with "," so SUM(Q4) with answers 3 and 5 becomes SUM(3,5).
            var datas = answers.Select( x => convertData(x.Data))
                                .Where(x => !string.IsNullOrEmpty(x))
                                .ToList();

            if (!datas.Any())
            {
                return null;
            }

            return string.Join(",", datas);
        }

        public Maybe<string> GetEvaluateable(FilePath dependent, File file, Equation equation)
        {
            // Ids are sorted descending so longer tokens go first: Q12 is replaced before Q1,
            // which would otherwise turn Q12 into the Q1 value followed by "2".
            var questionReplacements = equation.RequiredQuestionIds.OrderByDescending(x => x).Select(id => (id, GetReplacement(id, file, dependent, x => _dataConverter.ConvertData(x))))
                .ToList();

            var codeReplacements = equation.RequiredQuestionCodeIds.OrderByDescending(x => x).Select(id => (id, GetReplacement(id, file, dependent, x => _dataConverter.ConvertCodeData(x))))
                .ToList();

            if (questionReplacements.Any(x => x.Item2.HasNoValue) || codeReplacements.Any(x => x.Item2.HasNoValue))
            {
                return null;
            }

            var evaluateable = equation.Text;

            questionReplacements.ForEach( x => evaluateable = evaluateable.Replace($"Q{x.Item1}", x.Item2.Value));

            codeReplacements.ForEach(x => evaluateable = evaluateable.Replace($"QC{x.Item1}", x.Item2.Value));


            return evaluateable;
        }
    }
}
