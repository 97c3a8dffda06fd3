namespace sysaVia.Lists
{
    /// <summary>
    /// One option-list item as the selection cells show and filter it.
    /// </summary>
    public class SelectionItem
    {
        public SelectionItem(string name, string code, double score, int index)
        {
            Name = name;
            Code = code;
            Score = score;
            Index = index;
        }

        public string Name { get; }
        public string Code { get; }
        public double Score { get; }
        public int Index { get; }
    }
}
