// Stand-in for the maker's LottoLibrary2 draw picker, which can't be had: a list of the draws'
// dates, oldest first, with the title as its tooltip.
using System;
using System.Windows.Forms;

namespace LottoLibrary2.UserControls
{
    public class UCEstrazione : UserControl
    {
        private readonly ComboBox comboBoxEstrazione = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ToolTip toolTipTitolo = new ToolTip();

        public UCEstrazione()
        {
            Controls.Add(comboBoxEstrazione);
        }

        /// <summary>The index of the draw picked, 1 being the oldest.</summary>
        public int IndiceEstrazione => comboBoxEstrazione.SelectedIndex + 1;

        /// <summary>Lists the archive's draws and picks draw indice, the first one when indice is below 1.</summary>
        public void Inizializza(ArchivioEstrazioni archivio, int indice, string titolo)
        {
            comboBoxEstrazione.BeginUpdate();
            comboBoxEstrazione.Items.Clear();
            for (int i = 1; i <= archivio.NumeroEstrazioni; i++)
                comboBoxEstrazione.Items.Add(archivio.OttieniEstrazione(i).DataTesto);
            comboBoxEstrazione.EndUpdate();
            comboBoxEstrazione.SelectedIndex = Math.Max(indice, 1) - 1;
            toolTipTitolo.SetToolTip(comboBoxEstrazione, titolo);
        }
    }
}
