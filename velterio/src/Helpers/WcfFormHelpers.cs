/*
 * Collects the distinct positive option list ids used by questions across all sections of a form
 * definition, in first-seen order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using sysaVia.Files;
using PSWCF27;

namespace velterio.Helpers
{
    public static class WcfFormHelpers
    {
        public static List<int> GetOptionListIdsFromForm(Form_Definition f)
        {
            var optionListIds = new List<int>();

            // Null section or question arrays count as empty, so a form with none gives an empty
            // list.
            foreach(var s in f.Sections ?? new Form_Section[]{})
                foreach (var q in s.Questions ?? new Form_Question[]{})
                {
                    if (q.Option_List_Id > 0 && !optionListIds.Contains(q.Option_List_Id))
                    {
                        optionListIds.Add(q.Option_List_Id);
                    }
                }

            return optionListIds;
        }
    }
}
