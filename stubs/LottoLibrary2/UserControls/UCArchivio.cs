// Stand-in for the maker's LottoLibrary2 archive viewer, which can't be had: a draw at a time,
// its date and the five numbers of each wheel; the index box moves to any other draw.
using System.Windows.Forms;

namespace LottoLibrary2.UserControls
{
    public class UCArchivio : UserControl
    {
        private readonly NumericUpDown numericIndice = new NumericUpDown { Dock = DockStyle.Top, Minimum = 1 };
        private readonly Label labelData = new Label { Dock = DockStyle.Top, TextAlign = System.Drawing.ContentAlignment.MiddleCenter };
        private readonly ListView listViewRuote = new ListView { Dock = DockStyle.Fill, View = View.Details, GridLines = true, FullRowSelect = true };
        private ArchivioEstrazioni _archivio;

        public UCArchivio()
        {
            listViewRuote.Columns.Add("Ruota", 90);
            for (int i = 1; i <= 5; i++) listViewRuote.Columns.Add(i + "°", 45);
            numericIndice.ValueChanged += (sender, e) => Mostra();
            Controls.Add(listViewRuote);
            Controls.Add(labelData);
            Controls.Add(numericIndice);
        }

        /// <summary>Shows the latest draw of the archive; called again, shows the reloaded archive.</summary>
        public void Inizializza(ArchivioEstrazioni archivio)
        {
            _archivio = archivio;
            numericIndice.Maximum = archivio.NumeroEstrazioni;
            numericIndice.Value = archivio.NumeroEstrazioni;
            Mostra();
        }

        private void Mostra()
        {
            Estrazione estrazione = _archivio.OttieniEstrazione((int)numericIndice.Value);
            labelData.Text = "Estrazione n. " + numericIndice.Value + " del " + estrazione.DataTesto;
            listViewRuote.BeginUpdate();
            listViewRuote.Items.Clear();
            foreach (TipoRuota ruota in ArchivioEstrazioni.Ruote)
                listViewRuote.Items.Add(new ListViewItem((ruota + " " + estrazione.NumeriRuota(ruota)).Split(' ')));
            listViewRuote.EndUpdate();
        }
    }
}
