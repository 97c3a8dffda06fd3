/*
 * Reports exceptions to App Center Crashes along with caller-supplied key/value properties. It can
 * also register a callback whose pairs become a text attachment on crash reports. The public
 * Initialise passes no callback, so no attachment handler is registered.
 */
using System;
using System.Collections.Generic;

using velterio.Common.ErrorLogger;

using Microsoft.AppCenter.Crashes;

namespace velterio.Logger.ErrorLogger
{
    public class ErrorLogger : IErrorLogger
    {

        /// <summary>
        /// Supplies the pairs for a crash report's attachment, and is null when none was given.
        /// </summary>
        Func<ErrorReport, IEnumerable<(string, string)>> _attachToErrorReport;


        public void Initialise(string appKey)
        {
            Initialise(appKey, null);
        }



        void Initialise(
            string appKey,
            Func<ErrorReport, IEnumerable<(string, string)>> attachToErrorReport)
        {

            if (attachToErrorReport != null) {

                Microsoft.AppCenter.Crashes.Crashes.GetErrorAttachments = AttachToErrorReport;

            }

            _attachToErrorReport = attachToErrorReport;
        }

        /// <summary>
        /// App Center calls this when it gathers attachments. Each pair is joined as key, colon,
        /// tab, value and newline, so ("os","ios") becomes "os: \tios\n". When the callback yields
        /// null, it returns null and no attachment is added.
        /// </summary>
        List<ErrorAttachmentLog> AttachToErrorReport(ErrorReport errorReport)
        {

            IEnumerable<(string, string)> list = _attachToErrorReport?.Invoke(errorReport);

            if (list == null) { return null; }

            // flatten all the key/value pairs into a single string
            string extraData = "";
            if (list != null)
            {
                foreach (var kvp in list)
                {
                    extraData = extraData + kvp.Item1 + ": \t" + kvp.Item2 + "\n";
                }
            }

            return new List<ErrorAttachmentLog> { ErrorAttachmentLog.AttachmentWithText(extraData, "ErrorReport") };
        }

        public void ReportError(Exception e, string functionName = "") {

            ReportError(e, ("functionName",functionName));

        }

        public void ReportError(Exception e, params (string property, string value)[] extraData)
        {
            // Dictionary.Add throws on a repeated property name, so each name in extraData must be
            // unique.
            Dictionary<string, string> dictionary = new Dictionary<string, string>();

            foreach (var item in extraData)
            {
                dictionary.Add(item.Item1, item.Item2);
            }

            Microsoft.AppCenter.Crashes.Crashes.TrackError(e, dictionary);

        }

    }
}
