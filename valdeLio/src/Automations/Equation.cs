/*
 * Holds an equation's text and the question ids it references, parsed from "Q" and "QC" tokens
 * followed by digits. Equality covers the text and both id lists.
 */
using CSharpFunctionalExtensions;
using System.Collections.Generic;
using System.Linq;

namespace valdeLio.Automations
{
    public class Equation : ValueObject
    {
        public string Text { get; }
        public List<int> RequiredQuestionIds { get; }
        public List<int> RequiredQuestionCodeIds { get; }

        public Equation(string equation)
        {
            Text = equation;

            RequiredQuestionIds = GetDependentIds(equation, "Q");
            RequiredQuestionCodeIds = GetDependentIds(equation, "QC");
        }

        protected override IEnumerable<object> GetEqualityComponents()
        {
            yield return Text;
            yield return RequiredQuestionIds;
            yield return RequiredQuestionCodeIds;
        }

        private List<int> GetDependentIds(string inputString, string key)
        {
            if (string.IsNullOrWhiteSpace(inputString))
            {
                return new List<int>();
            }

            var positions = new List<int>();

            // Scans every occurrence of the key, resuming just after each one, and keeps those
            // directly followed by a digit. For key Q, the Q in "QC5" is skipped because C is not
            // a digit.
            for (int position = inputString.IndexOf(key); position > -1; position = inputString.IndexOf(key, position + key.Length))
            {
                var index = position + key.Length;

                if (inputString.Count() > index)
                {
                    if (char.IsDigit(inputString[index]))
                    {
                        positions.Add(position);
                    }
                }
            }

            var ints = new List<int>();

            foreach (var position in positions)
            {
                // Cuts out the digit run after the key, so "Q12+Q3" gives 12 and 3.
                var sub = inputString.Substring(position + key.Length);

                for (int i = 0; i < sub.Length; i++)
                {
                    if (!char.IsDigit(sub[i]))
                    {
                        sub = sub.Substring(0, i);
                        break;
                    }
                }

                if (sub.Count() == 0)
                {
                    continue;
                }

                // A digit run too long for int makes int.Parse throw OverflowException.
                var id = int.Parse(sub);

                if (!ints.Contains(id))
                {
                    ints.Add(id);
                };
            }

            // Duplicates are dropped and ids are sorted from high to low, so "Q5+Q12+Q5" yields
            // [12, 5].
            return ints.OrderByDescending(x => x).ToList();
        }
    }
}
