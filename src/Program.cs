/*
 * Starts the Windows Forms application. Before the main form is created, PrepareApp fills the
 * static fields of Statiche, which other code reads as shared global state. It sets paths under
 * the user's local application data folder, loads the draw archive, builds the engine on that
 * loaded archive and creates one shared save dialog. ImpostaDialogoSalvataggio sets up that shared
 * dialog for PDF and/or TXT output. GetPDF turns an HTML string into PDF bytes using fixed A4
 * settings.
 */
using System;
using System.Windows.Forms;
using LottoLibrary2;


namespace SuperMetodi
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Both calls must come before any window is created, and Windows Forms throws if
            // SetCompatibleTextRenderingDefault is called later.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // PrepareApp runs before Application.Run, so every Statiche field it sets is ready
            // when FormMain is constructed.
            PrepareApp();
            
            Application.Run(new FormMain());
        }

        static void PrepareApp()        
        {            
            // The literal starts with a backslash, so the program's folder sits directly inside
            // the LocalApplicationData folder.
            Statiche.archivioFileName = System.Environment.GetFolderPath
                (System.Environment.SpecialFolder.LocalApplicationData) + @"\Super Metodi 1.0\archivio_lotto.txt";
            Statiche.archivio = new ArchivioEstrazioni(Statiche.archivioFileName);            
            
            Statiche.configFileName = System.Environment.GetFolderPath
                (System.Environment.SpecialFolder.LocalApplicationData) + @"\Super Metodi 1.0\config.xml";

            Statiche.archivio.Carica(null);

            // The engine is built only after Carica has loaded the archive it receives.
            Statiche.lottoEngine = new LottoEngine(Statiche.archivio);
            
            Statiche.saveFileDialogPDFTXT = new SaveFileDialog();           
        }
    }

    public class Statiche
    {
        public static string configFileName;
        public static string archivioFileName;
        public static string metodiPath;
        public static ArchivioEstrazioni archivio;
        public static LottoEngine lottoEngine;
        public static SaveFileDialog saveFileDialogPDFTXT;

        /// <summary>
        /// With pdf and txt both true, DefaultExt becomes "pdf" and the Filter lists PDF and then
        /// TXT. With only txt, the extension and filter are TXT only. With both false, DefaultExt
        /// becomes "txt" and the Filter keeps whatever an earlier call set.
        /// </summary>
        public static void ImpostaDialogoSalvataggio(string title, bool pdf, bool txt)
        {
            if (pdf) Statiche.saveFileDialogPDFTXT.DefaultExt = "pdf";            
            else Statiche.saveFileDialogPDFTXT.DefaultExt = "txt";

            if (pdf)
            {
                Statiche.saveFileDialogPDFTXT.Filter = "Pdf files (*.pdf)|*.pdf";
            }
            if (txt)
            {
                if (pdf)
                    Statiche.saveFileDialogPDFTXT.Filter += "|Txt files(*.txt) | *.txt";
                else Statiche.saveFileDialogPDFTXT.Filter = "Txt files(*.txt) | *.txt";
            }
            Statiche.saveFileDialogPDFTXT.FilterIndex = 0;
        }        

       #region Protezione del programma
        public static bool checkProtection = true;
        public static int uniqueSoftwareId = 74;

        public static bool licenziato = false;

        #endregion

        /// <summary>
        /// Each call creates a new converter, applies A4 size, normal compression and the given
        /// orientation, and returns the bytes rendered from the HTML string.
        /// </summary>
        public static byte[] GetPDF(string html, Utility.HtmlConv.PDFPageOrientation pageOrientation)
        {
            Utility.HtmlConv.PdfConverter pdfConverter = new Utility.HtmlConv.PdfConverter();
            pdfConverter.LicenseKey = "YOUR_LICENSE_KEY";

            pdfConverter.PdfDocumentOptions.PdfPageSize = Utility.HtmlConv.PdfPageSize.A4;
            pdfConverter.PdfDocumentOptions.PdfCompressionLevel = Utility.HtmlConv.PdfCompressionLevel.Normal;
            pdfConverter.PdfDocumentOptions.PdfPageOrientation = pageOrientation;

            pdfConverter.PdfDocumentOptions.GenerateSelectablePdf = true;
            pdfConverter.PdfDocumentOptions.FitWidth = true;
            pdfConverter.PdfDocumentOptions.EmbedFonts = true;
            pdfConverter.PdfDocumentOptions.LiveUrlsEnabled = true;

            pdfConverter.ScriptsEnabled = true;
            pdfConverter.ActiveXEnabled = true;
            // The PDF produced can be printed, but its content cannot be edited.
            pdfConverter.PdfSecurityOptions.CanPrint = true;
            pdfConverter.PdfSecurityOptions.CanEditContent = false;

            pdfConverter.PdfDocumentInfo.AuthorName = "Metodi Evolution";

            pdfConverter.AvoidTextBreak = true;
            return pdfConverter.GetPdfBytesFromHtmlString(html);
        }
    }
}
