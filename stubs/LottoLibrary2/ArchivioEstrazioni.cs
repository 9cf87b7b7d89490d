// Stand-in for the maker's LottoLibrary2 archive class, which can't be had: it reads the plain
// text archive that README describes and writes the draws out as TXT and HTML tables and pages.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace LottoLibrary2
{
    public class ArchivioEstrazioni
    {
        internal static readonly TipoRuota[] Ruote = (TipoRuota[])Enum.GetValues(typeof(TipoRuota));

        private readonly List<Estrazione> _estrazioni = new List<Estrazione>();

        public ArchivioEstrazioni(string fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; }

        public int NumeroEstrazioni => _estrazioni.Count;

        /// <summary>
        /// Reads the archive file (FileName when fileName is null), a draw a line, oldest first, and
        /// replaces the draws held in place, so that whoever holds this archive sees the reload.
        /// </summary>
        public void Carica(string fileName = null)
        {
            List<Estrazione> lette = new List<Estrazione>();
            foreach (string riga in File.ReadAllLines(fileName ?? FileName))
            {
                string[] campi = riga.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (campi.Length == 0) continue;
                Estrazione estrazione = new Estrazione(DateTime.ParseExact(campi[0], "dd/MM/yyyy", CultureInfo.InvariantCulture));
                for (int i = 0; i < Ruote.Length * 5; i++)
                    estrazione.Estratti[i / 5, i % 5] = int.Parse(campi[i + 1]);
                lette.Add(estrazione);
            }
            _estrazioni.Clear();
            _estrazioni.AddRange(lette);
        }

        /// <summary>1 is the oldest draw, NumeroEstrazioni the latest.</summary>
        public Estrazione OttieniEstrazione(int indice) => _estrazioni[indice - 1];

        public string GetTXTTabulato(int dal, int al)
        {
            StringBuilder testo = new StringBuilder("Data      ");
            foreach (TipoRuota ruota in Ruote) testo.Append("  " + ruota.ToString().PadRight(14));
            for (int i = dal; i <= al; i++)
            {
                testo.AppendLine().Append(OttieniEstrazione(i).DataTesto);
                foreach (TipoRuota ruota in Ruote) testo.Append("  " + OttieniEstrazione(i).NumeriRuota(ruota));
            }
            return testo.ToString();
        }

        /// <summary>A draw a page; pages are split by a form feed.</summary>
        public string GetTXTPagine(int dal, int al)
        {
            StringBuilder testo = new StringBuilder();
            for (int i = dal; i <= al; i++)
            {
                if (i > dal) testo.AppendLine().Append('\f');
                testo.Append(OttieniEstrazione(i).DataTesto);
                foreach (TipoRuota ruota in Ruote) testo.AppendLine().Append(ruota.ToString().PadRight(10) + OttieniEstrazione(i).NumeriRuota(ruota));
            }
            return testo.ToString();
        }

        public string GetHTMLTabulato(int dal, int al)
        {
            StringBuilder html = new StringBuilder("<table><tr><th>Data</th>");
            foreach (TipoRuota ruota in Ruote) html.Append("<th>" + ruota + "</th>");
            html.Append("</tr>");
            for (int i = dal; i <= al; i++)
            {
                html.Append("<tr><td>" + OttieniEstrazione(i).DataTesto + "</td>");
                foreach (TipoRuota ruota in Ruote) html.Append("<td>" + OttieniEstrazione(i).NumeriRuota(ruota) + "</td>");
                html.Append("</tr>");
            }
            return html.Append("</table>").ToString();
        }

        /// <summary>A draw a page; each page after the first starts with a CSS page break.</summary>
        public string GetHTMLPagine(int dal, int al)
        {
            StringBuilder html = new StringBuilder();
            for (int i = dal; i <= al; i++)
            {
                html.Append(i > dal ? "<div style=\"page-break-before: always\">" : "<div>");
                html.Append("<p>" + OttieniEstrazione(i).DataTesto + "</p><table>");
                foreach (TipoRuota ruota in Ruote)
                    html.Append("<tr><td>" + ruota + "</td><td>" + OttieniEstrazione(i).NumeriRuota(ruota) + "</td></tr>");
                html.Append("</table></div>");
            }
            return html.ToString();
        }
    }
}
