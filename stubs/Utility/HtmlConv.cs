// Plain stand-in for the commercial HTML-to-PDF converter that Statiche.GetPDF drives, which can't
// be had: it writes the HTML's text, a line for each paragraph, br and table row, on A4 pages with
// PdfSharpCore. It renders no CSS but the page break, and checks no licence key.
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;

namespace Utility
{
    public static class HtmlConv
    {
        public enum PdfPageSize { A4 }

        public enum PdfCompressionLevel { Normal }

        public enum PDFPageOrientation { Portrait, Landscape }

        public class PdfDocumentOptions
        {
            public PdfPageSize PdfPageSize { get; set; }
            public PdfCompressionLevel PdfCompressionLevel { get; set; }
            public PDFPageOrientation PdfPageOrientation { get; set; }
            public bool GenerateSelectablePdf { get; set; }
            /// <summary>Shrinks the font so that the longest line fits the page's width.</summary>
            public bool FitWidth { get; set; }
            public bool EmbedFonts { get; set; }
            public bool LiveUrlsEnabled { get; set; }
        }

        public class PdfSecurityOptions
        {
            /// <summary>
            /// CanPrint and CanEditContent are stored but never read, so the saved PDF carries no
            /// permission limits, whereas the converter's security options restrict printing and
            /// editing of its output when they are false.
            /// </summary>
            public bool CanPrint { get; set; }
            public bool CanEditContent { get; set; }
        }

        public class PdfDocumentInfo
        {
            public string AuthorName { get; set; }
        }

        public class PdfConverter
        {
            private const string Font = "DejaVu Sans Mono";
            private const double Margine = 36, Dimensione = 10;

            public string LicenseKey { get; set; }
            public PdfDocumentOptions PdfDocumentOptions { get; } = new PdfDocumentOptions();
            public PdfSecurityOptions PdfSecurityOptions { get; } = new PdfSecurityOptions();
            public PdfDocumentInfo PdfDocumentInfo { get; } = new PdfDocumentInfo();
            public bool ScriptsEnabled { get; set; }
            public bool ActiveXEnabled { get; set; }
            public bool AvoidTextBreak { get; set; }

            public byte[] GetPdfBytesFromHtmlString(string html)
            {
                List<List<string>> pagine = Pagine(html);
                bool orizzontale = PdfDocumentOptions.PdfPageOrientation == PDFPageOrientation.Landscape;
                double larghezza = orizzontale ? 842 : 595, altezza = orizzontale ? 595 : 842;

                double dimensione = Dimensione;
                if (PdfDocumentOptions.FitWidth)
                {
                    XGraphics misura = XGraphics.CreateMeasureContext(new XSize(larghezza, altezza), XGraphicsUnit.Point, XPageDirection.Downwards);
                    XFont fontMisura = new XFont(Font, Dimensione);
                    foreach (List<string> pagina in pagine)
                        foreach (string riga in pagina)
                            dimensione = System.Math.Min(dimensione, Dimensione * (larghezza - 2 * Margine) / misura.MeasureString(riga, fontMisura).Width);
                }
                XFont font = new XFont(Font, dimensione);
                int righePerPagina = (int)((altezza - 2 * Margine) / (dimensione * 1.25));

                PdfDocument documento = new PdfDocument();
                documento.Info.Author = PdfDocumentInfo.AuthorName;
                foreach (List<string> pagina in pagine)
                    for (int inizio = 0; inizio == 0 || inizio < pagina.Count; inizio += righePerPagina)
                    {
                        PdfPage pdfPage = documento.AddPage();
                        pdfPage.Width = larghezza;
                        pdfPage.Height = altezza;
                        using (XGraphics gfx = XGraphics.FromPdfPage(pdfPage))
                            for (int i = inizio; i < pagina.Count && i < inizio + righePerPagina; i++)
                                gfx.DrawString(pagina[i], font, XBrushes.Black, Margine, Margine + (i - inizio) * dimensione * 1.25, XStringFormats.TopLeft);
                    }
                using (MemoryStream stream = new MemoryStream())
                {
                    documento.Save(stream, false);
                    return stream.ToArray();
                }
            }

            /// <summary>The HTML's text as pages of lines: a line ends at p, br, div and tr; table cells are
            /// joined by a space; a tag whose style has page-break-before: always starts a new page.</summary>
            private static List<List<string>> Pagine(string html)
            {
                List<List<string>> pagine = new List<List<string>> { new List<string>() };
                StringBuilder riga = new StringBuilder();
                foreach (Match parte in Regex.Matches(html, "<[^>]*>|[^<]+"))
                {
                    string testo = parte.Value;
                    if (!testo.StartsWith("<"))
                    {
                        riga.Append(Regex.Replace(WebUtility.HtmlDecode(testo), @"\s+", " "));
                        continue;
                    }
                    string tag = Regex.Match(testo, @"^</?\s*(\w+)").Groups[1].Value.ToLowerInvariant();
                    bool nuovaPagina = Regex.IsMatch(testo, @"page-break-before\s*:\s*always", RegexOptions.IgnoreCase);
                    if (nuovaPagina || Regex.IsMatch(tag, "^(p|br|div|tr)$"))
                    {
                        if (riga.ToString().Trim().Length > 0) pagine[pagine.Count - 1].Add(riga.ToString().Trim());
                        riga.Clear();
                    }
                    if (nuovaPagina && pagine[pagine.Count - 1].Count > 0) pagine.Add(new List<string>());
                    if ((tag == "td" || tag == "th") && !testo.StartsWith("</")) riga.Append(' ');
                }
                if (riga.ToString().Trim().Length > 0) pagine[pagine.Count - 1].Add(riga.ToString().Trim());
                return pagine;
            }
        }
    }
}
