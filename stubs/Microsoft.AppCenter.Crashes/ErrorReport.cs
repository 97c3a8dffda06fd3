// Stand-in for Microsoft.AppCenter.Crashes.ErrorReport and ErrorAttachmentLog, as the app's
// ErrorLogger names them.
using System.Text;

namespace Microsoft.AppCenter.Crashes
{
    /// <summary>
    /// Empty here, whereas App Center's ErrorReport carries the crash's id, times and device
    /// details.
    /// </summary>
    public class ErrorReport
    {
    }

    public class ErrorAttachmentLog
    {
        private ErrorAttachmentLog(byte[] data, string fileName, string contentType)
        {
            Data = data;
            FileName = fileName;
            ContentType = contentType;
        }

        public byte[] Data { get; }
        public string FileName { get; }
        public string ContentType { get; }

        public static ErrorAttachmentLog AttachmentWithText(string text, string fileName) =>
            new ErrorAttachmentLog(Encoding.UTF8.GetBytes(text ?? string.Empty), fileName, "text/plain");
    }
}
