/*
 * Picks and loads the subform cell for a section. A SingleSection becomes a Cat1SubformCell, which
 * also receives the question factory and this factory so nested sections can be built. A
 * RepeatableSection becomes a Cat2 or Cat3 cell according to its Type. Any other combination
 * returns null, and QuestionCellFactory.Make passes that value straight through.
 */
using System;
using Xamarin.Forms;
using sysaVia.Forms;
using sysaVia.Files;
using velterio.ViewModels.Navigation;
using velterio.ViewModels.Base;

namespace velterio.Views.ViewCells
{
    public class SubCellFactory
    {
        public SubCellFactory()
        {

        }

        public SubformCellBase Make(SectionBase section, FileBase file, QuestionCellFactory questionCellFactory)
        {
            switch (section)
            {
                case SingleSection _:
                    Cat1SubformCell cat1Cell = new Cat1SubformCell();
                    cat1Cell.Load(section, file, questionCellFactory, this);
                    return cat1Cell;

                case RepeatableSection repeatableSection:
                    {
                        var repSect = section as RepeatableSection;
                        if (repSect.Type == SectionType.Cat2)
                        {
                            Cat2SubformCell cat2Cell = new Cat2SubformCell();
                            cat2Cell.Load(repSect, file, 3);
                            // The side margins are set after Load and match those of question
                            // cells.
                            cat2Cell.Margin = new Thickness(5, 0, 5, 0);
                            return cat2Cell;
                        }
                        else if (repSect.Type == SectionType.Cat3)
                        {
                            Cat3SubformCell cat3Cell = new Cat3SubformCell();
                            cat3Cell.Load(repSect, file);
                            cat3Cell.Margin = new Thickness(5, 0, 5, 0);
                            return cat3Cell;
                        }
                        // A repeatable section whose type is neither Cat2 nor Cat3 yields null, as
                        // does a section of any other kind below.
                        return null;
                    }
            }
            return null;
        }
    }
}
