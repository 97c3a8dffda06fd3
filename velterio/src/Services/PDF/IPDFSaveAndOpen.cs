using System.IO;
using System.Threading.Tasks;

namespace velterio.Services.PDF
{
    /// <summary>
    /// The enum for the PDF context. Whether we want to open it in the app or not.
    /// </summary>
    public enum PDFOpenContext {
        InApp,
        ChooseApp
    }

    /// <summary>
    /// The interface that defines how we want to save and open PDF documents.
    /// </summary>
    public interface IPDFSaveAndOpen
    {
        /// <summary>
        /// The context decides whether the PDF opens in the app or in an app the user picks.
        /// </summary>
        public Task SaveAndView(string fileName, MemoryStream stream, PDFOpenContext context);
    }
}
