/*
 * Main window whose toolbar has a single Archivio button. Clicking it opens FormArchivio as a
 * modal dialog owned by this form. The click handler blocks until that dialog closes, then
 * disposes it.
 */
using System;
using System.Windows.Forms;

namespace SuperMetodi
{
    public class FormMain : Form
    {
        private ToolStrip toolStrip1;
        private ToolStripButton toolStripButtonArchivio;
        private System.ComponentModel.IContainer components = null;

        public FormMain()
        {
            this.InitializeComponent();
        }

        private void toolStripButtonArchivio_Click(object sender, EventArgs e)
        {
            // A form shown with ShowDialog is only hidden when it closes, so this using is what
            // disposes the archive window once ShowDialog returns.
            using (FormArchivio formArchivio = new FormArchivio())
            {
                formArchivio.ShowDialog(this);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonArchivio = new System.Windows.Forms.ToolStripButton();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonArchivio});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(784, 25);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripButtonArchivio
            // 
            this.toolStripButtonArchivio.Name = "toolStripButtonArchivio";
            this.toolStripButtonArchivio.Size = new System.Drawing.Size(56, 22);
            this.toolStripButtonArchivio.Text = "Archivio";
            this.toolStripButtonArchivio.ToolTipText = "Archivio";
            this.toolStripButtonArchivio.Click += new System.EventHandler(this.toolStripButtonArchivio_Click);
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 561);
            this.Controls.Add(this.toolStrip1);
            this.Name = "FormMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Super Metodi";
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
