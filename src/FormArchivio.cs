/*
 * Shows the shared lottery archive held in Statiche.archivio, refreshes it from a downloaded zip,
 * and exports a chosen range of draws to a PDF or text file. PrepareForm binds the archive viewer
 * and the two range pickers to that shared archive, so it must run again whenever the archive is
 * reloaded. An update goes from AggiornaArchivio to AggiornaDaInternetSito, which replaces the
 * archive file on disk and reloads it. Export reads the two picker indices, chooses a layout from
 * the radio buttons and a format from the file extension, then writes the file.
 */
using LottoLibrary2;
using LottoLibrary2.UserControls;
using System;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Windows.Forms;
using Utility;

namespace SuperMetodi
{
    public class FormArchivio : Form
    {
        private GroupBox groupBox1;
        private RadioButton radioButtonSingola;
        private RadioButton radioButtonTabulato;
        private UCEstrazione ucEstrazioneAl;
        private Button buttonEsporta;
        private Label label2;
        private UCEstrazione ucEstrazioneDal;
        private Label label1;
        private ToolStrip toolStrip1;
        private ToolStripButton toolStripButton3;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton toolStripButton1;
        private UCArchivio ucArchivio1;
        private System.ComponentModel.IContainer components = null;

        public FormArchivio()
        {
            this.InitializeComponent();
            this.PrepareForm();
        }

        private void PrepareForm()
        {
            this.Text = "Archivio";
            this.ucArchivio1.Inizializza(Statiche.archivio);
            this.ucEstrazioneAl.Inizializza(Statiche.archivio, Statiche.archivio.NumeroEstrazioni, "Estrazione finale");
            // The default range is the last hundred draws: with 5000 draws the end picker gets
            // 5000 and the start picker gets 4900.
            this.ucEstrazioneDal.Inizializza(Statiche.archivio, Statiche.archivio.NumeroEstrazioni - 100, "Estrazione iniziale");
        }

        private void toolStripButton3_Click(object sender, EventArgs e)
        {
            this.AggiornaArchivio();
            this.PrepareForm();
        }

        private void AggiornaArchivio()
        {
            // The download runs on the UI thread, so the form is disabled and shows a wait cursor
            // until it returns.
            this.Enabled = false;
            Cursor.Current = Cursors.WaitCursor;

            if (!this.AggiornaDaInternetSito("https://www.archivio-lotto.example/updates/archivio_lotto.zip"))
            {
                MessageBox.Show("Errore in aggiornamento archivio", "Errore", MessageBoxButtons.OK);
            }
            else
                MessageBox.Show("Aggiornamento terminato", "Avviso");

            // Runs after both success and failure, so the controls are rebound to whatever archive
            // is now loaded.
            this.PrepareForm();
            this.Enabled = true;
            Cursor.Current = Cursors.Default;
        }

        private bool AggiornaDaInternetSito(string urlName)
        {
            // Set only after the copy succeeds. If that first copy throws, nothing is restored,
            // because there is no backup to restore from.
            bool backupCreato = false;
            try
            {
                // A backup is taken before anything touches the archive, so a failed download,
                // extraction or reload can put the old file back.
                File.Copy(Statiche.archivio.FileName, Statiche.archivio.FileName + ".bak", true);
                backupCreato = true;
                WebClient client = new WebClient();
                string temp = Statiche.archivio.FileName + ".zip";
                client.DownloadFile(urlName, temp);
                // Every entry is extracted over the same archive file with overwrite on, so with
                // several entries the last one extracted is what remains.
                using (ZipArchive archive = ZipFile.OpenRead(temp))
                    foreach (var entry in archive.Entries)
                        entry.ExtractToFile(Statiche.archivio.FileName, true);
                // Reloads the shared archive from the replaced file. If this throws, the catch
                // still restores the file on disk from the backup.
                Statiche.archivio.Carica();
                return true;
            }
            catch (Exception)
            {
                if (backupCreato)
                    File.Copy(Statiche.archivio.FileName + ".bak", Statiche.archivio.FileName, true);
                return false;
            }
        }

        private void FormArchivio_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is set in InitializeComponent, so the form sees Escape even when a child
            // control has focus.
            if (e.KeyCode == Keys.Escape)
            {
                this.CloseForm();
            }
        }

        private void toolStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {

        }

        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            this.CloseForm();
        }

        private void buttonEsporta_Click(object sender, EventArgs e)
        {
            // No finally block here, so the cursor and Enabled state are reset separately on the
            // success, failure and cancel paths.
            Cursor.Current = Cursors.WaitCursor;
            this.Enabled = false;

            Statiche.ImpostaDialogoSalvataggio("Metodi evolution: Export tabulato estrazioni", true, true);
            if (Statiche.saveFileDialogPDFTXT.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    // These two draws are used only for the dates in the header. The body text is
                    // built from the indices themselves.
                    LottoLibrary2.Estrazione estrazioneIniziale = Statiche.archivio.OttieniEstrazione(ucEstrazioneDal.IndiceEstrazione);
                    LottoLibrary2.Estrazione estrazioneFinale = Statiche.archivio.OttieniEstrazione(ucEstrazioneAl.IndiceEstrazione);

                    string testo = "";
                    if (radioButtonTabulato.Checked)
                    {
                        // The extension test is case-insensitive through ToUpper. The same PDF or
                        // TXT test picks both the body builder and the writer, so HTML always goes
                        // to PDF and plain text to TXT. A name ending in neither leaves the text
                        // empty and writes no file.
                        if (Statiche.saveFileDialogPDFTXT.FileName.ToUpper().EndsWith("PDF"))
                            testo = Statiche.archivio.GetHTMLTabulato(ucEstrazioneDal.IndiceEstrazione, ucEstrazioneAl.IndiceEstrazione);
                        else if (Statiche.saveFileDialogPDFTXT.FileName.ToUpper().EndsWith("TXT"))
                            testo = Statiche.archivio.GetTXTTabulato(ucEstrazioneDal.IndiceEstrazione, ucEstrazioneAl.IndiceEstrazione);
                    }
                    else
                    {
                        if (Statiche.saveFileDialogPDFTXT.FileName.ToUpper().EndsWith("PDF"))
                            testo = Statiche.archivio.GetHTMLPagine(ucEstrazioneDal.IndiceEstrazione, ucEstrazioneAl.IndiceEstrazione);
                        else if (Statiche.saveFileDialogPDFTXT.FileName.ToUpper().EndsWith("TXT"))
                            testo = Statiche.archivio.GetTXTPagine(ucEstrazioneDal.IndiceEstrazione, ucEstrazioneAl.IndiceEstrazione);
                    }

                    // The HTML fragment is wrapped in a page with a date-range paragraph,
                    // converted to PDF bytes in portrait orientation, and written in one call.
                    if (Statiche.saveFileDialogPDFTXT.FileName.ToUpper().EndsWith("PDF"))
                    {
                        string testoHtml = "<html><body>";
                        testoHtml += "<p>LottoPedia: stampa estrazioni dal " + estrazioneIniziale.Data.ToShortDateString() + " al " + estrazioneFinale.Data.ToShortDateString() + "</p>";
                        testoHtml += testo;
                        testoHtml += "</body></html>";
                        byte[] byteArray = Statiche.GetPDF(testoHtml, HtmlConv.PDFPageOrientation.Portrait);
                        File.WriteAllBytes(Statiche.saveFileDialogPDFTXT.FileName, byteArray);
                    }
                    else if (Statiche.saveFileDialogPDFTXT.FileName.ToUpper().EndsWith("TXT"))
                    {
                        // The header and the body are separated by a platform newline. The
                        // StreamWriter replaces any existing file.
                        string testoTxt = "LottoPedia: stampa estrazioni dal " + estrazioneIniziale.Data.ToShortDateString() + " al " + estrazioneFinale.Data.ToShortDateString();
                        testoTxt += Environment.NewLine;
                        testoTxt += testo;
                        using (System.IO.StreamWriter sw = new System.IO.StreamWriter(Statiche.saveFileDialogPDFTXT.FileName))
                            sw.WriteLine(testoTxt);
                    }

                    Cursor.Current = Cursors.Default;
                    this.Enabled = true;
                    MessageBox.Show("Export concluso correttamente in " + Statiche.saveFileDialogPDFTXT.FileName, "Informazione", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                catch (Exception)
                {
                    Cursor.Current = Cursors.Default;
                    this.Enabled = true;
                    MessageBox.Show("Export non riuscito in " + Statiche.saveFileDialogPDFTXT.FileName, "Errore", MessageBoxButtons.OK);
                }
            }
            else
            {
                Cursor.Current = Cursors.Default;
                this.Enabled = true;
            }
        }

        private void CloseForm()
        {
            this.Close();
        }

        /// <summary>
        /// Disposes the designer container only on an explicit dispose, not from the finalizer,
        /// then lets the base form dispose its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: export controls in the lower group box, the update and exit buttons
        /// in the toolbar above the archive viewer. It also turns on KeyPreview and wires up the
        /// click and key handlers.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormArchivio));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.radioButtonSingola = new System.Windows.Forms.RadioButton();
            this.radioButtonTabulato = new System.Windows.Forms.RadioButton();
            this.ucEstrazioneAl = new LottoLibrary2.UserControls.UCEstrazione();
            this.buttonEsporta = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.ucEstrazioneDal = new LottoLibrary2.UserControls.UCEstrazione();
            this.label1 = new System.Windows.Forms.Label();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripButton3 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.ucArchivio1 = new LottoLibrary2.UserControls.UCArchivio();
            this.groupBox1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.radioButtonSingola);
            this.groupBox1.Controls.Add(this.radioButtonTabulato);
            this.groupBox1.Controls.Add(this.ucEstrazioneAl);
            this.groupBox1.Controls.Add(this.buttonEsporta);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.ucEstrazioneDal);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(13, 526);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.groupBox1.Size = new System.Drawing.Size(335, 99);
            this.groupBox1.TabIndex = 12;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = " Esporta ";
            // 
            // radioButtonSingola
            // 
            this.radioButtonSingola.AutoSize = true;
            this.radioButtonSingola.Location = new System.Drawing.Point(94, 63);
            this.radioButtonSingola.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.radioButtonSingola.Name = "radioButtonSingola";
            this.radioButtonSingola.Size = new System.Drawing.Size(164, 17);
            this.radioButtonSingola.TabIndex = 6;
            this.radioButtonSingola.Text = "Singola estrazione per pagina";
            this.radioButtonSingola.UseVisualStyleBackColor = true;
            // 
            // radioButtonTabulato
            // 
            this.radioButtonTabulato.AutoSize = true;
            this.radioButtonTabulato.Checked = true;
            this.radioButtonTabulato.Location = new System.Drawing.Point(15, 63);
            this.radioButtonTabulato.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.radioButtonTabulato.Name = "radioButtonTabulato";
            this.radioButtonTabulato.Size = new System.Drawing.Size(67, 17);
            this.radioButtonTabulato.TabIndex = 5;
            this.radioButtonTabulato.TabStop = true;
            this.radioButtonTabulato.Text = "Tabulato";
            this.radioButtonTabulato.UseVisualStyleBackColor = true;
            // 
            // ucEstrazioneAl
            // 
            this.ucEstrazioneAl.Location = new System.Drawing.Point(190, 22);
            this.ucEstrazioneAl.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.ucEstrazioneAl.Name = "ucEstrazioneAl";
            this.ucEstrazioneAl.Size = new System.Drawing.Size(112, 30);
            this.ucEstrazioneAl.TabIndex = 3;
            // 
            // buttonEsporta
            // 
            this.buttonEsporta.Image = global::SuperMetodi.Properties.Resources.pdf_16x16;
            this.buttonEsporta.Location = new System.Drawing.Point(266, 56);
            this.buttonEsporta.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.buttonEsporta.Name = "buttonEsporta";
            this.buttonEsporta.Size = new System.Drawing.Size(35, 30);
            this.buttonEsporta.TabIndex = 4;
            this.buttonEsporta.UseVisualStyleBackColor = true;
            this.buttonEsporta.Click += new System.EventHandler(this.buttonEsporta_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(161, 30);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(15, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "al";
            // 
            // ucEstrazioneDal
            // 
            this.ucEstrazioneDal.Location = new System.Drawing.Point(47, 22);
            this.ucEstrazioneDal.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.ucEstrazioneDal.Name = "ucEstrazioneDal";
            this.ucEstrazioneDal.Size = new System.Drawing.Size(112, 30);
            this.ucEstrazioneDal.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 30);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(23, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Dal";
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButton3,
            this.toolStripSeparator1,
            this.toolStripButton1});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(357, 25);
            this.toolStrip1.TabIndex = 11;
            this.toolStrip1.Text = "toolStrip1";
            this.toolStrip1.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.toolStrip1_ItemClicked);
            // 
            // toolStripButton3
            // 
            this.toolStripButton3.Image = global::SuperMetodi.Properties.Resources.earth;
            this.toolStripButton3.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton3.Name = "toolStripButton3";
            this.toolStripButton3.Size = new System.Drawing.Size(136, 22);
            this.toolStripButton3.Text = "Aggiorna da internet";
            this.toolStripButton3.ToolTipText = "Aggiorna da internet";
            this.toolStripButton3.Click += new System.EventHandler(this.toolStripButton3_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.Image = global::SuperMetodi.Properties.Resources.back;
            this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Size = new System.Drawing.Size(47, 22);
            this.toolStripButton1.Text = "Esci";
            this.toolStripButton1.ToolTipText = "Esci";
            this.toolStripButton1.Click += new System.EventHandler(this.toolStripButton1_Click);
            // 
            // ucArchivio1
            // 
            this.ucArchivio1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ucArchivio1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ucArchivio1.Location = new System.Drawing.Point(13, 28);
            this.ucArchivio1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.ucArchivio1.Name = "ucArchivio1";
            this.ucArchivio1.Size = new System.Drawing.Size(335, 492);
            this.ucArchivio1.TabIndex = 10;
            // 
            // FormArchivio
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(357, 634);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.ucArchivio1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.Name = "FormArchivio";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Archivio";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormArchivio_KeyDown);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
