/*
 * Prism pub/sub event whose payload is a download status message; the subclass adds a fraction of
 * items done, so subscribers can treat it as a plain message or read progress from it.
 */
using Prism.Events;

namespace valmeRa.Events
{
    public class DownloadProgressEvent : PubSubEvent<DownloadProgress>
    {

    }

    public class DownloadProgress
    {
        public DownloadProgress(string message)
        {
            Message = message;
        }

        public string Message { get; private set; }
    }

    public class DownloadAllProgress : DownloadProgress
    {
        private readonly int _total;
        private readonly int _current;

        public DownloadAllProgress(string message, int total, int current) : base(message)
        {
            _total = total;
            _current = current;
        }

        /// <summary>
        /// Rounded to two places and 0 when either count is 0, so a zero total never divides; e.g.
        /// current 1, total 3 gives 0.33.
        /// </summary>
        public float Progress => (float) System.Math.Round(_total == 0 || _current == 0 ? 0 : (float)_current / (float)_total, 2);


    }
}
