namespace velterio.Common.Progress
{
    /// <summary>
    /// How far a long task has come: Done items of Total.
    /// </summary>
    public class ProgressObject
    {
        public ProgressObject(int done, int total)
        {
            Done = done;
            Total = total;
        }

        public int Done { get; }
        public int Total { get; }

        /// <summary>
        /// 0 to 100; a task with nothing to do counts as finished.
        /// </summary>
        public double AsPercentage() => Total == 0 ? 100 : 100.0 * Done / Total;
    }
}
