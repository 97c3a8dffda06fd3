/*
 * Prism event carrying download progress built from total and current counts.
 */
using System;
using Prism.Events;

namespace velterio.Events
{
    public class MajorDownloadProgressEvent : PubSubEvent<MajorDownloadProgress>
    {
    }

    public class MajorDownloadProgress
    {
        readonly int _total;
        readonly int _current;

        public MajorDownloadProgress(int total, int current)
        {
            _total = total;
            _current = current;
        }

        /// <summary>
        /// If either count is zero the result is 0; otherwise it is the ratio to two places, so 1
        /// of 3 gives 0.33.
        /// </summary>
        public float Progress => (float)Math.Round((_total == 0 || _current == 0) ? 0 : (float)_current / _total, 2);
    }


}
