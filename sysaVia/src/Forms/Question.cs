/*
 * Holds a question's fixed data in read-only properties set once in the constructor. Its raw
 * settings string and category id are wrapped in a QuestionSettings, which both the setting flags
 * and GetConditions read.
 */
using System.Collections.Generic;

namespace sysaVia.Forms
{
    public class Question : Entity
    {
        public Question(int id, int categoryId, int optionListId, string question, string question2, string brief, string details, byte[] image, int index, string name, string settings) : base(id)
        {
            // The option list id is kept under the name ListId.
            ListId = optionListId;
            QuestionText = question;
            Question2Text = question2;
            Brief = brief;
            Details = details;
            Image = image;
            Index = index;
            Name = name;
            // categoryId is not stored on the question; it becomes Settings.Type.
            Settings = new QuestionSettings(settings, categoryId);
        }

        public int ListId { get; }
        public string QuestionText { get; }
        public string Question2Text { get; }
        public string Brief { get; }
        public string Details { get; }
        public byte[] Image { get; }
        public int Index { get; }
        public string Name { get; }
        public QuestionSettings Settings { get; }

        /// <summary>
        /// The question passes its own Id, so each condition names this question. Each call builds
        /// a new list.
        /// </summary>
        public IEnumerable<QuestionConditionDTO> GetConditions() => Settings.GetConditions(Id);
    }
}
