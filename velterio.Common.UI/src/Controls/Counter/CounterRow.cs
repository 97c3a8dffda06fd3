/*
 * CounterRow holds one list entry: its kind, its model, and an identity that is unique per
 * instance.
 */
using System;

namespace velterio.Common.UI.Controls.Counter
{
    public class CounterRow
    {
        public CounterRow()
        {
            Id = Guid.NewGuid();
        }
        
        public RowType     Type  { get; set; }
        public CounterModel Model { get; set; }
        public Guid        Id    { get; }
    }
}
