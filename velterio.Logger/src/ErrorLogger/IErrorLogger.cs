/*
 * Declares error reports of an exception, with a function name or named extra values.
 */
using System;

namespace velterio.Common.ErrorLogger
{
    public interface IErrorLogger
    {
        void ReportError(Exception e, string functionName = "");

        void ReportError(Exception e, params (string property, string value)[] extraData);
    }
}
