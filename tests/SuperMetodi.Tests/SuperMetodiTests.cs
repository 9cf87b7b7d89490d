/*
 * xUnit tests that drive the WinForms application mostly through reflection. They open FormMain or
 * FormArchivio, press buttons and set controls reached by their private field names, then check
 * the exported files, the archive and the message boxes shown. Code that opens modal windows
 * blocks, so a WinForms timer polls Application.OpenForms on the UI thread and answers those
 * windows from inside the modal loop. All tests share the static state in Statiche (the loaded
 * archive and the save dialog) and the process-wide environment and proxy, which is why parallel
 * runs are turned off for the assembly.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using LottoLibrary2;
using LottoLibrary2.UserControls;
using SuperMetodi;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SuperMetodi.Tests
{
    /// <summary>
    /// Each test starts as Program does: PrepareApp on a per-user folder of its own (XDG_DATA_HOME under
    /// Mono) that holds a twelve-draw archive.
    /// </summary>
    public class SuperMetodiTests : IDisposable
    {
        /// <summary>
        /// Flags for private instance members: the forms' control fields, Control.OnKeyDown,
        /// FileDialog's inner controls and FormArchivio.AggiornaDaInternetSito.
        /// </summary>
        private const BindingFlags Privati = BindingFlags.NonPublic | BindingFlags.Instance;
        /// <summary>
        /// A fresh random folder for each test instance; it is created in the constructor and
        /// deleted with everything in it, the exported files and any .bak included, in Dispose.
        /// </summary>
        private readonly string cartella = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public SuperMetodiTests()
        {
            // CreateDirectory also makes every missing parent, so this one call creates both
            // cartella and its "Super Metodi 1.0" subfolder.
            Directory.CreateDirectory(Path.GetDirectoryName(Archivio));
            File.WriteAllLines(Archivio, Estrazioni(12));
            // The variable is process-wide, so each test's constructor replaces the previous
            // test's value before PrepareApp runs.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", cartella);
            // Program and PrepareApp are not public, so they are looked up by name in the assembly
            // that holds Statiche and invoked as a static method with no arguments.
            typeof(Statiche).Assembly.GetType("SuperMetodi.Program").GetMethod("PrepareApp", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        }

        public void Dispose() => Directory.Delete(cartella, true);

        private string Archivio => Path.Combine(cartella, "Super Metodi 1.0", "archivio_lotto.txt");

        /// <summary>Draw i is dated i days after 1/1/2026 and its 55 numbers run from i + 1 on.</summary>
        private static IEnumerable<string> Estrazioni(int quante) => Enumerable.Range(1, quante).Select(i =>
            Data(i) + " " + string.Join(" ", Enumerable.Range(i, 55).Select(n => n % 90 + 1)));

        /// <summary>
        /// Gives draw i's date in dd/MM/yyyy with the invariant culture. Estrazioni writes its
        /// archive lines with it, and the export tests search the output text for it. In Estrazioni
        /// each number is n % 90 + 1, so draw 40 runs 41 to 90 and then wraps to 1 through 5.
        /// </summary>
        private static string Data(int i) => new DateTime(2026, 1, 1).AddDays(i).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);

        /// <summary>
        /// Pass tipo when the field is declared on a base class such as FileDialog, because
        /// GetField on the derived type does not return a base type's private fields. A misspelt
        /// name yields null from GetField, and the following GetValue call then throws.
        /// </summary>
        private static T Campo<T>(object oggetto, string nome, Type tipo = null) => (T)(tipo ?? oggetto.GetType()).GetField(nome, Privati).GetValue(oggetto);

        /// <summary>Runs azione while a timer answers its modal windows as a user would: the save dialog
        /// gets nomeFile and Save (Cancel when nomeFile is null), a message box, the prompt to overwrite
        /// among them, gets OK. Returns the title of the last message box.</summary>
        private static string Rispondi(string nomeFile, Action azione)
        {
            // The shared dialog that the code under test shows, so its private controls can be
            // reached here.
            FileDialog dialogo = Statiche.saveFileDialogPDFTXT;
            dialogo.InitialDirectory = Path.GetTempPath(); // else Mono's last folder, which a past run may have deleted
            // Stays null when no message box appears during azione.
            string titolo = null;
            // This is System.Windows.Forms.Timer: its Tick runs on the UI thread and keeps firing
            // inside the modal loops that azione starts.
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    // Copied to a list first, because setting DialogResult closes the modal box
                    // and changes OpenForms while it is being walked.
                    List<Form> messaggi = Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList();
                    foreach (Form messaggio in messaggi)
                    {
                        titolo = messaggio.Text;
                        messaggio.DialogResult = DialogResult.OK;
                    }
                    ComboBox nome = Campo<ComboBox>(dialogo, "fileNameComboBox", typeof(FileDialog));
                    // Waits while a message box was answered on this tick, or while the save
                    // dialog is not shown (its name box is hidden).
                    if (messaggi.Count > 0 || !nome.Visible) return;
                    nome.Text = nomeFile ?? "";
                    // Clicked after the tick, so that the timer answers the prompt to overwrite too.
                    nome.BeginInvoke((Action)Campo<Button>(dialogo, nomeFile == null ? "cancelButton" : "openSaveButton", typeof(FileDialog)).PerformClick);
                };
                timer.Start();
                // Runs synchronously and returns only after every modal window it opened has been
                // answered; the timer is disposed afterwards.
                azione();
            }
            return titolo;
        }

        /// <summary>
        /// Checks that the main window opens the archive window on the full range, draw 1 to draw
        /// 12, and that closing it disposes it.
        /// </summary>
        [Fact]
        public void MainWindowOpensTheArchiveWindowOnTheLatestDraw()
        {
            using (FormMain main = new FormMain())
            {
                main.Show();
                FormArchivio archivio = null;
                int dal = 0, al = 0;
                // Needed because PerformClick on Archivio blocks inside ShowDialog until the
                // archive window closes.
                using (Timer timer = new Timer { Interval = 100 })
                {
                    timer.Tick += (sender, e) =>
                    {
                        archivio = Application.OpenForms.OfType<FormArchivio>().FirstOrDefault();
                        if (archivio == null) return;
                        // Stopped so the indices are read and the close button is pressed only
                        // once.
                        timer.Stop();
                        dal = Campo<UCEstrazione>(archivio, "ucEstrazioneDal").IndiceEstrazione;
                        al = Campo<UCEstrazione>(archivio, "ucEstrazioneAl").IndiceEstrazione;
                        // Closes the archive window, so ShowDialog returns and FormMain's using
                        // disposes the form, which the IsDisposed assert checks.
                        Campo<ToolStripButton>(archivio, "toolStripButton1").PerformClick();
                    };
                    timer.Start();
                    Campo<ToolStrip>(main, "toolStrip1").Items.Cast<ToolStripItem>().Single(i => i.Text == "Archivio").PerformClick();
                }
                Assert.Equal("Super Metodi", main.Text);
                Assert.Equal(1, dal);
                Assert.Equal(12, al);
                Assert.True(archivio.IsDisposed);
            }
        }

        [Fact]
        public void EscClosesTheArchiveWindow()
        {
            FormArchivio form = new FormArchivio();
            form.Show();
            // OnKeyDown is protected on Control, so it is invoked through reflection with Escape.
            // A form shown with Show is disposed when it closes, so IsDisposed proves that the
            // window closed itself.
            typeof(Control).GetMethod("OnKeyDown", Privati).Invoke(form, new object[] { new KeyEventArgs(Keys.Escape) });
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void ExportWritesTheDrawsPickedAsTabulatoAndPagineToTxtAndPdf()
        {
            using (FormArchivio form = new FormArchivio())
            {
                form.Show();
                // Picks draws 4 to 6. The loop then expects 4, 5 and 6 in each output, and neither
                // 3 nor 7.
                Campo<UCEstrazione>(form, "ucEstrazioneDal").Inizializza(Statiche.archivio, 4, "Dal");
                Campo<UCEstrazione>(form, "ucEstrazioneAl").Inizializza(Statiche.archivio, 6, "Al");
                foreach (string layout in new[] { "Tabulato", "Singola" })
                    foreach (string estensione in new[] { "txt", "pdf" })
                    {
                        Campo<RadioButton>(form, "radioButton" + layout).Checked = true;
                        string file = Path.Combine(cartella, layout + "." + estensione);
                        Rispondi(file, () => Campo<Button>(form, "buttonEsporta").PerformClick());

                        string testo = estensione == "txt" ? File.ReadAllText(file) : Pdftotext(file);
                        for (int i = 3; i <= 7; i++)
                            Assert.Equal(i >= 4 && i <= 6, testo.Contains(Data(i)));
                        // Only draw 6 (numbers 7 to 61) ends with this run, since draw 5 stops at
                        // 60 and draw 7 is excluded. Its presence shows a draw's numbers were
                        // written to the end.
                        Assert.Contains("57 58 59 60 61", testo);
                        // pdftotext ends every page with a form feed, while the txt output only
                        // puts one between pages, so one is added for txt. Tabulato fits on one
                        // page; Singola gives each of the three draws a page.
                        int pagine = testo.Count(c => c == '\f') + (estensione == "txt" ? 1 : 0);
                        Assert.Equal(layout == "Tabulato" ? 1 : 3, pagine);
                        Assert.True(form.Enabled);
                    }

                string aperto = Path.Combine(cartella, "Aperto.txt");
                // The file is held open with FileShare.None so that writing it fails. The test
                // then expects the message box titled Errore, after the overwrite prompt has been
                // answered OK.
                using (new FileStream(aperto, FileMode.Create, FileAccess.Write, FileShare.None))
                    Assert.Equal("Errore", Rispondi(aperto, () => Campo<Button>(form, "buttonEsporta").PerformClick()));
                Assert.True(form.Enabled);
            }
        }

        private static string Pdftotext(string file)
        {
            // The "-" argument sends the text to standard output, and the quotes keep a path with
            // spaces as one argument; pdftotext must be on the PATH.
            using (Process pdftotext = Process.Start(new ProcessStartInfo("pdftotext", "\"" + file + "\" -") { RedirectStandardOutput = true, UseShellExecute = false }))
                return pdftotext.StandardOutput.ReadToEnd();
        }

        [Fact]
        public void CancelInTheSaveDialogWritesNothing()
        {
            using (FormArchivio form = new FormArchivio())
            {
                form.Show();
                Rispondi(null, () => Campo<Button>(form, "buttonEsporta").PerformClick());
                // GetFiles only looks at the top level of cartella, which holds just the data
                // subfolder unless something was written there.
                Assert.Empty(Directory.GetFiles(cartella));
                Assert.True(form.Enabled);
            }
        }

        [Fact]
        public void UpdateReloadsTheServedArchiveAndKeepsTheOldOneInBak()
        {
            // Fourteen draws, whose first twelve equal the archive written by the constructor.
            string[] servite = Estrazioni(14).ToArray();
            HttpListener listener = new HttpListener();
            int porta = PortaLibera();
            listener.Prefixes.Add("http://127.0.0.1:" + porta + "/");
            listener.Start();
            // Answers exactly one request, whatever its path, with a zip holding
            // archivio_lotto.txt. The ZipArchive is disposed before Response.Close so the zip's
            // closing directory is written.
            Task.Run(() =>
            {
                HttpListenerContext richiesta = listener.GetContext();
                using (ZipArchive zip = new ZipArchive(richiesta.Response.OutputStream, ZipArchiveMode.Create))
                using (StreamWriter writer = new StreamWriter(zip.CreateEntry("archivio_lotto.txt").Open()))
                    foreach (string riga in servite) writer.WriteLine(riga);
                richiesta.Response.Close();
            });

            using (FormArchivio form = new FormArchivio())
                Assert.True(Aggiorna(form, "http://127.0.0.1:" + porta + "/updates/archivio_lotto.zip"));
            listener.Stop();
            Assert.Equal(14, Statiche.archivio.NumeroEstrazioni);
            // Each served line starts with its ten-character dd/MM/yyyy date.
            Assert.Equal(servite[13].Substring(0, 10), Statiche.archivio.OttieniEstrazione(14).Data.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture));
            // The twelve-line archive from the constructor must survive as the .bak copy.
            Assert.Equal(Estrazioni(12), File.ReadAllLines(Archivio + ".bak"));
        }

        [Fact]
        public void UpdateAsksTheSiteOverHttpsAndAFailureKeepsTheArchive()
        {
            using (FormArchivio form = new FormArchivio())
                Assert.False(Aggiorna(form, "http://127.0.0.1:" + PortaLibera() + "/updates/archivio_lotto.zip"));

            // Port 0 lets the OS choose the fake proxy's port; it reads only the first request
            // line and then closes the connection without replying.
            TcpListener proxy = new TcpListener(IPAddress.Loopback, 0);
            proxy.Start();
            Task<string> richiesta = Task.Run(() =>
            {
                using (TcpClient client = proxy.AcceptTcpClient())
                    return new StreamReader(client.GetStream()).ReadLine();
            });
            IWebProxy predefinito = WebRequest.DefaultWebProxy;
            // The default proxy is process-wide, so it is restored in finally even when the assert
            // fails.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)proxy.LocalEndpoint).Port);
            try
            {
                using (FormArchivio form = new FormArchivio())
                    Assert.Equal("Errore", Rispondi(null, () => Campo<ToolStripButton>(form, "toolStripButton3").PerformClick()));
            }
            finally
            {
                WebRequest.DefaultWebProxy = predefinito;
                proxy.Stop();
            }
            // A CONNECT to port 443 shows the update went through the proxy as an HTTPS tunnel.
            // The unanswered tunnel makes it fail, and the archive file and the loaded draws stay
            // at twelve.
            Assert.StartsWith("CONNECT www.archivio-lotto.example:443 ", richiesta.Result);
            Assert.Equal(12, Statiche.archivio.NumeroEstrazioni);
            Assert.Equal(Estrazioni(12), File.ReadAllLines(Archivio));
        }

        private static bool Aggiorna(FormArchivio form, string url) =>
            (bool)typeof(FormArchivio).GetMethod("AggiornaDaInternetSito", Privati).Invoke(form, new object[] { url });

        private static int PortaLibera()
        {
            // Port 0 makes the OS assign a free port, which is read and then released by Stop
            // before returning.
            TcpListener tcp = new TcpListener(IPAddress.Loopback, 0);
            tcp.Start();
            int porta = ((IPEndPoint)tcp.LocalEndpoint).Port;
            tcp.Stop();
            return porta;
        }

        [Fact]
        public void ImpostaDialogoSalvataggioSetsExtensionAndFiltersForEachChoice()
        {
            SaveFileDialog dialogo = Statiche.saveFileDialogPDFTXT;
            // The second argument picks DefaultExt (true gives pdf) and the third adds the txt
            // filter. With both false, DefaultExt is txt while the filter lists pdf only.
            Statiche.ImpostaDialogoSalvataggio("", true, true);
            Assert.Equal("pdf", dialogo.DefaultExt);
            Assert.Equal("Pdf files (*.pdf)|*.pdf|Txt files(*.txt) | *.txt", dialogo.Filter);
            Statiche.ImpostaDialogoSalvataggio("", false, true);
            Assert.Equal("txt", dialogo.DefaultExt);
            Assert.Equal("Txt files(*.txt) | *.txt", dialogo.Filter);
            Statiche.ImpostaDialogoSalvataggio("", true, false);
            Assert.Equal("pdf", dialogo.DefaultExt);
            Assert.Equal("Pdf files (*.pdf)|*.pdf", dialogo.Filter);
            Statiche.ImpostaDialogoSalvataggio("", false, false);
            Assert.Equal("txt", dialogo.DefaultExt);
            Assert.Equal("Pdf files (*.pdf)|*.pdf", dialogo.Filter);
        }

        [Fact]
        public void ParametroToStringDescribesItsTypeWrappedInItsFunction()
        {
            Parametro parametro = new Parametro(0) { Ruota = TipoRuota.Napoli, PosizioneRuota = 3, Fisso = 7 };
            Assert.Equal("3° estratto sulla ruota di Napoli", parametro.ToString());
            // _funzione is set through reflection because the test reaches it only as a private
            // field.
            FieldInfo funzione = typeof(Parametro).GetField("_funzione", Privati);
            funzione.SetValue(parametro, Funzione.Complemento91);
            Assert.Equal("Compl 91 (3° estratto sulla ruota di Napoli)", parametro.ToString());
            // With the Fisso type the description shows the fixed value, Fisso 7, in place of the
            // wheel position.
            parametro.TipoParametro = TipoParametro.Fisso;
            funzione.SetValue(parametro, Funzione.Figura);
            Assert.Equal("Figura (Fisso 7)", parametro.ToString());
        }

        [Fact]
        public void ConfigurazioneSpiaDefaultsAndTheEndTakenAtConstruction()
        {
            ConfigurazioneSpia configurazione = new ConfigurazioneSpia();
            Assert.Equal(new[] { TipoRuota.Cagliari }, configurazione.RuoteSpie.ToArray());
            // Defaults to every Posizione value, in declaration order.
            Assert.Equal((Posizione[])Enum.GetValues(typeof(Posizione)), configurazione.PosizioniSpie.ToArray());
            Assert.Equal(new[] { TipoRuota.Cagliari }, configurazione.RuoteGiocoImpostate.ToArray());
            Assert.Equal(Enumerable.Range(1, 12), configurazione.MesiCiclica);

            File.WriteAllLines(Archivio, Estrazioni(14));
            // The archive is rewritten with fourteen draws and reloaded. The instance made earlier
            // keeps 12, the end taken at its construction, while a new one sees 14.
            Statiche.archivio.Carica();
            Assert.Equal(12, configurazione.IdxEstrazioneEnd);
            Assert.Equal(14, new ConfigurazioneSpia().IdxEstrazioneEnd);
        }
    }
}
