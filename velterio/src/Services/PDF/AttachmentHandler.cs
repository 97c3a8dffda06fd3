/*
 * Gives a PDF attachment a .pdf file name and passes its bytes, in a memory stream, to the
 * platform save-and-open service, asking it to let the user choose an app.
 */
using System.IO;
using System.Threading.Tasks;

namespace velterio.Services.PDF
{
    /// <summary>
    /// Opens a downloaded PDF attachment through the platform's viewer.
    /// </summary>
    public class AttachmentHandler
    {
        private readonly IPDFSaveAndOpen _pdfSaveAndOpen;

        public AttachmentHandler(IPDFSaveAndOpen pdfSaveAndOpen)
        {
            _pdfSaveAndOpen = pdfSaveAndOpen;
        }

        public Task OpenPdf(string title, byte[] content)
        {
            // The extension check ignores case, so "Report.PDF" is kept as it is, while "Report"
            // becomes "Report.pdf".
            var fileName = title.EndsWith(".pdf", System.StringComparison.OrdinalIgnoreCase) ? title : title + ".pdf";
            return _pdfSaveAndOpen.SaveAndView(fileName, new MemoryStream(content), PDFOpenContext.ChooseApp);
        }
    }
}
