/*
 * Turns a stored form and its sections and questions into a sysaVia Form. Sections whose settings
 * contain "[SIS]" are held back as candidates for nesting, and the rest are split by Category_Id
 * into single and repeatable sections. A repeatable section claims, from the candidates, those
 * whose Id is named by its SubRepeatableSection questions. It builds them as its own sections in
 * the same way and passes the unclaimed candidates further down.
 */
using sysaVia.Forms;
using System;
using System.Collections.Generic;
using System.Linq;

namespace dalvaNex.Forms
{
    public class FormMapper
    {
        public Form ConvertFormLegacy(FormDefinition legacyForm)
        {
            var (singles, repeatables) = ConvertSections(legacyForm.Sections);

            return new Form(legacyForm.Id, legacyForm.Form_Brief, legacyForm.Form_Details, legacyForm.Form_Image, legacyForm.Form_Name, legacyForm.Form_Settings, singles, repeatables);
        }

        private (List<SingleSection> singles, List<RepeatableSection> repeatables) ConvertSections(FormSection[] legacySections)
        {
            // Sections with null settings go into this first list, because the null check yields
            // false and is then negated.
            var sisSections = legacySections.Where(x => !(x.Section_Settings?.Contains("[SIS]") ?? false)).ToList();
            var nonSisSections = legacySections.Where(x => x.Section_Settings?.Contains("[SIS]") ?? false).ToList();

            return ConstructSections(sisSections, nonSisSections);
        }

        private (List<SingleSection> singles, List<RepeatableSection> repeatables) ConstructSections(IEnumerable<FormSection> legacySections, IEnumerable<FormSection> potentialSubSections)
        {
            // Category 1 becomes a SingleSection, and categories 2 and 3 become
            // RepeatableSections; any other Category_Id is dropped. For example, sections with
            // categories 1, 3 and 4 give one single section, one repeatable section and nothing
            // for the 4.
            var nonrepeatables = legacySections.Where(x => x.Category_Id == 2 || x.Category_Id == 3).ToList();
            var repeatables = legacySections.Where(x => x.Category_Id == 1).ToList();

            return (ConstructSingleSections(repeatables),
                    ConstructRepeatableSections(nonrepeatables, potentialSubSections));
        }

        private List<RepeatableSection> ConstructRepeatableSections(
            IEnumerable<FormSection> legacySections, 
            IEnumerable<FormSection> potentialSubSections) =>
            legacySections.Select(x => ConstructRepeatableSection(x, potentialSubSections)).ToList();

        private RepeatableSection ConstructRepeatableSection(FormSection legacySection, IEnumerable<FormSection> potentialSubSections)
        {
            #region question conversion
            var questions = ConvertQuestions(legacySection.Questions);
            #endregion

            #region sub forms
            // Only questions of type SubRepeatableSection contribute, and their SubFormId values
            // are matched against candidate section Ids.
            var subSectionIds = questions.Where(x => x.Settings.Type == QuestionType.SubRepeatableSection).Select(x => x.Settings.SubFormId).ToList();
            var subSections = potentialSubSections.Where(x => subSectionIds.Contains(x.Id));
            var nonSubSections = potentialSubSections.Where(x => !subSectionIds.Contains(x.Id));
            // Claimed candidates become this section's own sections, while the unclaimed ones stay
            // available to repeatable sections nested under them.
            var sections = ConstructSections(subSections, nonSubSections);
            #endregion

            return new RepeatableSection(
                legacySection.Id, 
                questions, 
                legacySection.Section_Brief, 
                legacySection.Section_Details, 
                legacySection.Section_Index, 
                legacySection.Section_Name, 
                legacySection.Section_Settings,
                (SectionType)legacySection.Category_Id,
                sections.singles, 
                sections.repeatables);
        }

        private List<SingleSection> ConstructSingleSections(IEnumerable<FormSection> legacySections)
        {
            return legacySections.Select(x => new SingleSection(x.Id, ConvertQuestions(x.Questions), x.Section_Brief, x.Section_Details, x.Section_Index, x.Section_Name, x.Section_Settings)).ToList();
        }

        /// <summary>
        /// Questions keep the order they arrive in; no sorting by Question_Index happens here.
        /// </summary>
        private List<Question> ConvertQuestions(FormQuestion[] legacyQuestions)
        {
            return legacyQuestions.Select(x => new Question(
                x.Id, 
                x.Category_Id, 
                x.Option_List_Id, 
                x.Question, 
                x.Question2, 
                x.Question_Brief, 
                x.Question_Details, 
                x.Question_Image, 
                x.Question_Index, 
                x.Question_Name, 
                x.Question_Settings)).ToList();
        }
    }
}
