/*
 * Holds the form's UI-side handlers and helpers: the export worker's progress and completion
 * handlers, an error log callable from any thread, and small ADODB queries on subConn that turn
 * dictionary ids into names or return counts. DoWork calls the lookups and ListBoxSendError from
 * the worker thread, while ProgressChanged and RunWorkerCompleted run on the UI thread.
 * RunWorkerCompleted is the last user of the shared excel package and disposes it. Each lookup
 * opens a client-side, forward-only, read-only recordset, reads at most its first row, closes it,
 * and returns a default when there is no row.
 */
using ADODB;
using ApiNexoDodatki;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using zensatia;
using System.Diagnostics;

namespace SGT_Eksport_Kh
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Status text passed to the UI through a shared field rather than the progress event's
        /// UserState. ProgressChanged displays its latest value, not the value at the time of the
        /// report.
        /// </summary>
        private static string opisPrac = "";

        private void backgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {

            statusLabel.Text = opisPrac;

            // ProgressChanged runs on the UI thread. ProgressBar.Value throws outside its 0–100
            // range, so a negative percentage updates only the status text. opisPrac is shown as
            // whatever it holds at that moment.
            if (e.ProgressPercentage > -1)
            {
                progressBar1.Value = e.ProgressPercentage;
            }
        }

        /// <summary>
        /// Runs once after DoWork ends, whatever the path. e.Error is the only outcome it tells
        /// apart, so a cancelled or demo-limited run is offered for saving like a complete one.
        /// </summary>
        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Re-enabled before the save dialog, so a cancelled or failed save still leaves the
            // export button usable.
            buttonEksportuj.Enabled = true;
            

            try
            {
                // A worker that failed leaves no workbook to offer: its error is shown instead.
                if (e.Error != null)
                {
                    MessageBox.Show("Błąd podczas eksportu:\n\n" + e.Error.Message, "Błąd eksportu", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                var saveFileDialog1 = new SaveFileDialog();
                saveFileDialog1.Filter = "Excel|*.xlsx";
                saveFileDialog1.Title = "Zapisz plik";

                // The default name is the company name with characters not allowed in file names
                // replaced; the dialog's filter supplies the .xlsx extension.
                saveFileDialog1.FileName = usunSpecjalne(sub.PodmiotNazwa + " - baza kontrahentów");

                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    // SaveAs writes the package to the chosen path. If it throws, the catch below
                    // reports the failure and the success message is never shown.
                    excel.SaveAs(new FileInfo(saveFileDialog1.FileName));

                    statusLabel.Text = "Zapisano plik";

                    MessageBox.Show("Utworzono pomyślnie", "Utworzono", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                // Catches failures from the dialog and from SaveAs. The form stays open and the
                // export button is already enabled again.
                MessageBox.Show("Błąd podczas próby zapisu:\n\n" + ex.Message, "Błąd zapisu", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Saved or not, the workbook is released; the next export makes a new one.
                excel.Dispose();
            }

        }

	

        /// <summary>
        /// Callable from the worker thread. BeginInvoke queues the add without waiting for the UI
        /// thread. Any exception is swallowed so an error report can never stop the export.
        /// </summary>
        private void ListBoxSendError(string symbol, string blad)
        {
            try
            {
                MethodInvoker inv = delegate
                {
                    listBox1.Items.Add(blad);
                };

                // On the UI thread itself InvokeRequired is false, so the item is added at once.
                if (this.InvokeRequired)
                {
                    this.BeginInvoke(inv);
                }
                else
                {
                    inv();
                }
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Returns 0 when no discount row has this id. The decimal cast requires rt_Procent to
        /// arrive as a decimal; a DBNull would throw InvalidCastException.
        /// </summary>
        private static decimal getRabatWartosc(int id)
        {
            decimal wartosc = 0;
            // id is an int, so the query text only ever receives digits here.
            string SQLquery = "SELECT rt_Procent FROM sl_Rabat WHERE rt_id = " + id.ToString();

            // Options -1 leaves it to ADO to work out the command type from the text.
            ADODB.Recordset RSet = new ADODB.Recordset();
            RSet.CursorLocation = CursorLocationEnum.adUseClient;
            RSet.Open(SQLquery, subConn, CursorTypeEnum.adOpenForwardOnly, LockTypeEnum.adLockReadOnly, -1);
            // The break means only the first row is read; the loop acts as an if.
            while (!(RSet.EOF))
            {

                wartosc = (decimal)RSet.Fields["rt_Procent"].Value;

                break;
            }
            RSet.Close();

            return wartosc;
        }
        /// <summary>
        /// Returns an empty string when no row matches. A NULL rt_Nazwa also becomes an empty
        /// string, because DBNull's ToString() gives an empty string.
        /// </summary>
        private static string getRabatNazwa(int id)
        {
            string wartosc = "";
            string SQLquery = "SELECT rt_Nazwa FROM sl_Rabat WHERE rt_id = " + id.ToString();

            ADODB.Recordset RSet = new ADODB.Recordset();
            RSet.CursorLocation = CursorLocationEnum.adUseClient;
            RSet.Open(SQLquery, subConn, CursorTypeEnum.adOpenForwardOnly, LockTypeEnum.adLockReadOnly, -1);
            while (!(RSet.EOF))
            {

                wartosc = RSet.Fields["rt_Nazwa"].Value.ToString();

                break;
            }
            RSet.Close();

            return wartosc;
        }



        /// <summary>
        /// Like the other name lookups, returns an empty string when no row matches the id.
        /// </summary>
        private string getCechaKhNazwa(int id)
        {
            string wartosc = "";
            string SQLquery = "SELECT ckh_Nazwa FROM sl_CechaKh WHERE ckh_Id = " + id.ToString();

            ADODB.Recordset RSet = new ADODB.Recordset();
            RSet.CursorLocation = CursorLocationEnum.adUseClient;
            RSet.Open(SQLquery, subConn, CursorTypeEnum.adOpenForwardOnly, LockTypeEnum.adLockReadOnly, -1);
            while (!(RSet.EOF))
            {

                wartosc = RSet.Fields["ckh_Nazwa"].Value.ToString();

                break;
            }
            RSet.Close();

            return wartosc;
        }

        /// <summary>
        /// Returns the group name for grk_Id, or an empty string if no row has that id; DoWork
        /// calls it once for each contractor that has a group.
        /// </summary>
        private string getGrupaKhNazwa(int id)
        {
            string wartosc = "";
            string SQLquery = "SELECT grk_Nazwa FROM sl_GrupaKh WHERE grk_Id = " + id.ToString();

            ADODB.Recordset RSet = new ADODB.Recordset();
            RSet.CursorLocation = CursorLocationEnum.adUseClient;
            RSet.Open(SQLquery, subConn, CursorTypeEnum.adOpenForwardOnly, LockTypeEnum.adLockReadOnly, -1);
            while (!(RSet.EOF))
            {

                wartosc = RSet.Fields["grk_Nazwa"].Value.ToString();

                break;
            }
            RSet.Close();

            return wartosc;
        }

        /// <summary>
        /// Returns the industry name for bra_Id, or an empty string if no row has that id.
        /// </summary>
        private string getBranzaNazwa(int id)
        {
            string wartosc = "";
            string SQLquery = "SELECT bra_Nazwa FROM sl_CrmBranza WHERE bra_Id = " + id.ToString();

            ADODB.Recordset RSet = new ADODB.Recordset();
            RSet.CursorLocation = CursorLocationEnum.adUseClient;
            RSet.Open(SQLquery, subConn, CursorTypeEnum.adOpenForwardOnly, LockTypeEnum.adLockReadOnly, -1);
            while (!(RSet.EOF))
            {

                wartosc = RSet.Fields["bra_Nazwa"].Value.ToString();

                break;
            }
            RSet.Close();

            return wartosc;
        }

        /// <summary>
        /// Called up to three times per contractor, for the main, delivery and correspondence
        /// addresses.
        /// </summary>
        private string getWojewodztwoNazwa(int id)
        {
            string wartosc = "";
            string SQLquery = "SELECT woj_Nazwa FROM sl_Wojewodztwo WHERE woj_Id = " + id.ToString();

            ADODB.Recordset RSet = new ADODB.Recordset();
            RSet.CursorLocation = CursorLocationEnum.adUseClient;
            RSet.Open(SQLquery, subConn, CursorTypeEnum.adOpenForwardOnly, LockTypeEnum.adLockReadOnly, -1);
            while (!(RSet.EOF))
            {

                wartosc = RSet.Fields["woj_Nazwa"].Value.ToString();

                break;
            }
            RSet.Close();

            return wartosc;
        }

        /// <summary>
        /// Like the province lookup, it serves all three address kinds of a contractor.
        /// </summary>
        private string getPanstwoNazwa(int id)
        {
            string wartosc = "";
            string SQLquery = "SELECT pa_Nazwa FROM sl_Panstwo WHERE pa_Id = " + id.ToString();

            ADODB.Recordset RSet = new ADODB.Recordset();
            RSet.CursorLocation = CursorLocationEnum.adUseClient;
            RSet.Open(SQLquery, subConn, CursorTypeEnum.adOpenForwardOnly, LockTypeEnum.adLockReadOnly, -1);
            while (!(RSet.EOF))
            {

                wartosc = RSet.Fields["pa_Nazwa"].Value.ToString();

                break;
            }
            RSet.Close();

            return wartosc;
        }

        /// <summary>
        /// Returns vat_Stawka in its ToString() text form, or an empty string when the id is
        /// absent.
        /// </summary>
        private string getStawkaVat(int id)
        {
            string wartosc = "";
            string SQLquery = "SELECT vat_Stawka FROM sl_StawkaVAT WHERE vat_Id = " + id.ToString();

            ADODB.Recordset RSet = new ADODB.Recordset();
            RSet.CursorLocation = CursorLocationEnum.adUseClient;
            RSet.Open(SQLquery, subConn, CursorTypeEnum.adOpenForwardOnly, LockTypeEnum.adLockReadOnly, -1);
            while (!(RSet.EOF))
            {

                wartosc = RSet.Fields["vat_Stawka"].Value.ToString();

                break;
            }
            RSet.Close();

            return wartosc;
        }

        /// <summary>
        /// Largest number of employees linked to a single contractor. For example, contractors with
        /// 2, 5 and 3 employees give 5. Returns -1 when kh_Pracownik has no rows, because then no
        /// group exists.
        /// </summary>
        private int getIleMaxPracownikow()
        {
            int value = -1;
            string SQLquery = "SELECT TOP 1 COUNT(pk_IdKh) as 'ile' FROM kh_Pracownik GROUP BY pk_IdKh ORDER BY ile DESC";

            ADODB.Recordset RSet = new ADODB.Recordset();
            RSet.CursorLocation = CursorLocationEnum.adUseClient;
            RSet.Open(SQLquery, subConn, CursorTypeEnum.adOpenForwardOnly, LockTypeEnum.adLockReadOnly, -1);
            while (!(RSet.EOF))
            {

                // COUNT yields an int column, so the unboxing cast fits. With no groups the loop
                // is skipped and -1 remains.
                value = (int)RSet.Fields["ile"].Value;

                break;
            }
            RSet.Close();

            return value;
        }

        /// <summary>
        /// Largest number of phone entries sharing one tel_IdAdresu, or -1 when tel__Ewid is empty.
        /// </summary>
        private int getIleMaxTelefonow()
        {
            int value = -1;
            string SQLquery = "SELECT TOP 1 COUNT(tel_IdAdresu) as 'ile' FROM tel__Ewid GROUP BY tel_IdAdresu ORDER BY ile DESC";

            ADODB.Recordset RSet = new ADODB.Recordset();
            RSet.CursorLocation = CursorLocationEnum.adUseClient;
            RSet.Open(SQLquery, subConn, CursorTypeEnum.adOpenForwardOnly, LockTypeEnum.adLockReadOnly, -1);
            while (!(RSet.EOF))
            {

                value = (int)RSet.Fields["ile"].Value;

                break;
            }
            RSet.Close();

            return value;
        }

        private int getIleMaxRachunkow()
        {
            int value = -1;
            // Counts only accounts with rb_TypObiektu = 1, grouped by owner; -1 when there are
            // none.
            string SQLquery = "SELECT TOP 1 COUNT(rb_IdObiektu) as 'ile' FROM rb__RachBankowy WHERE rb_TypObiektu = 1 GROUP BY rb_IdObiektu ORDER BY ile DESC";

            ADODB.Recordset RSet = new ADODB.Recordset();
            RSet.CursorLocation = CursorLocationEnum.adUseClient;
            RSet.Open(SQLquery, subConn, CursorTypeEnum.adOpenForwardOnly, LockTypeEnum.adLockReadOnly, -1);
            while (!(RSet.EOF))
            {

                value = (int)RSet.Fields["ile"].Value;

                break;
            }
            RSet.Close();

            return value;
        }

        /// <summary>
        /// Replaces each listed file-name character with '_'. For example, "A/B:C?" becomes
        /// "A_B_C_". The apostrophe is replaced too.
        /// </summary>
        private string usunSpecjalne(string input)
        {
            // A null input throws at the first Replace.
            return input.Replace('\\', '_').Replace('/', '_').Replace(':', '_').Replace('*', '_').Replace('?', '_').Replace('\"', '_').Replace('\'', '_').Replace('<', '_').Replace('>', '_').Replace('|', '_');
        }

        private void labelWersja_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Process.Start hands the LinkPobierz value to the shell, which opens it with its
            // associated program.
            System.Diagnostics.Process.Start(UstawieniaGlobalne.LinkPobierz);
        }

        /// <summary>
        /// Reads the first row with adr_TypAdresu = 8, or returns "" if there is none. The query
        /// has no ORDER BY, so with several rows the database decides which comes first.
        /// </summary>
        private string getNazwaPodmiotu()
        {
            string wartosc = "";
            string SQLquery = "SELECT adr_Nazwa, adr_NIP FROM adr__Ewid WHERE adr_TypAdresu = 8";

            ADODB.Recordset RSet = new ADODB.Recordset();
            RSet.CursorLocation = CursorLocationEnum.adUseClient;
            RSet.Open(SQLquery, subConn, CursorTypeEnum.adOpenForwardOnly, LockTypeEnum.adLockReadOnly, -1);
            while (!(RSet.EOF))
            {

                wartosc = RSet.Fields["adr_Nazwa"].Value.ToString();

                break;
            }
            RSet.Close();

            return wartosc;
        }

        /// <summary>
        /// Runs the same query as getNazwaPodmiotu but reads adr_NIP from the first row.
        /// CzyPoprawnyNIP uses it when sub supplies no NIP.
        /// </summary>
        private string getNipPodmiotu()
        {
            string wartosc = "";
            string SQLquery = "SELECT adr_Nazwa, adr_NIP FROM adr__Ewid WHERE adr_TypAdresu = 8";

            ADODB.Recordset RSet = new ADODB.Recordset();
            RSet.CursorLocation = CursorLocationEnum.adUseClient;
            RSet.Open(SQLquery, subConn, CursorTypeEnum.adOpenForwardOnly, LockTypeEnum.adLockReadOnly, -1);
            while (!(RSet.EOF))
            {

                wartosc = RSet.Fields["adr_NIP"].Value.ToString();

                break;
            }
            RSet.Close();

            return wartosc;
        }

        /// <summary>
        /// True when the hyphen-stripped nip equals the hyphen-stripped company NIP, or when nip is
        /// exactly "demo". For example, "123-456-78-90" matches "1234567890". Comparison is exact
        /// and case-sensitive, and spaces are not removed. Returns false when sub is null or
        /// anything throws, including a null nip.
        /// </summary>
        public bool CzyPoprawnyNIP(string nip)
        {
            if (sub != null)
            {
                try
                {
                    string subNIP = "";

                    // Only a null NIP falls back to the database; an empty string from sub is
                    // compared as it is.
                    if (sub.DanePodmiotu.NIP != null)
                    {
                        subNIP = sub.DanePodmiotu.NIP;
                    }
                    else
                    {
                        subNIP = getNipPodmiotu();
                    }

                    // Hyphens are removed on both sides before comparing, so differing dash
                    // placement alone never blocks a match.
                    subNIP = subNIP.Replace("-", string.Empty);
                    nip = nip.Replace("-", string.Empty);

                    if (subNIP.Equals(nip) || nip.Equals("demo"))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                catch(Exception exc)
                {
                    return false;
                }
                
            }
            else { return false; }
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        { 
            try
            {
                // Exceptions are ignored so the form always closes, even when sub cannot be ended.
                sub.Zakoncz(); 
            }
            catch { }
        }

        /// <summary>
        /// Designer components are released only when disposing is true, meaning a call through
        /// Dispose() rather than the finalizer. The base Form then releases its own resources.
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
        /// Builds the designer layout. The worker gets WorkerReportsProgress and
        /// WorkerSupportsCancellation; without them ReportProgress in DoWork would throw and no
        /// cancellation request could reach it. Its three events are wired to the handlers of this
        /// class, and the export and stop buttons to their click handlers.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.buttonEksportuj = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.statusLabel = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.buttonZatrzymaj = new System.Windows.Forms.Button();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.labelWersja = new System.Windows.Forms.LinkLabel();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonEksportuj
            // 
            this.buttonEksportuj.BackColor = System.Drawing.SystemColors.HotTrack;
            this.buttonEksportuj.FlatAppearance.BorderSize = 0;
            this.buttonEksportuj.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonEksportuj.Font = new System.Drawing.Font("Arial", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.buttonEksportuj.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.buttonEksportuj.Location = new System.Drawing.Point(6, 29);
            this.buttonEksportuj.Name = "buttonEksportuj";
            this.buttonEksportuj.Padding = new System.Windows.Forms.Padding(30, 0, 30, 0);
            this.buttonEksportuj.Size = new System.Drawing.Size(266, 65);
            this.buttonEksportuj.TabIndex = 0;
            this.buttonEksportuj.Text = "EKSPORTUJ";
            this.buttonEksportuj.UseVisualStyleBackColor = false;
            this.buttonEksportuj.Click += new System.EventHandler(this.buttonEksportuj_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBox2.Controls.Add(this.statusLabel);
            this.groupBox2.Controls.Add(this.progressBar1);
            this.groupBox2.Controls.Add(this.buttonZatrzymaj);
            this.groupBox2.Controls.Add(this.buttonEksportuj);
            this.groupBox2.Location = new System.Drawing.Point(12, 12);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(278, 214);
            this.groupBox2.TabIndex = 6;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Generuj";
            // 
            // statusLabel
            // 
            this.statusLabel.Location = new System.Drawing.Point(6, 131);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(266, 19);
            this.statusLabel.TabIndex = 3;
            this.statusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(6, 153);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(266, 23);
            this.progressBar1.TabIndex = 2;
            // 
            // buttonZatrzymaj
            // 
            this.buttonZatrzymaj.Location = new System.Drawing.Point(72, 182);
            this.buttonZatrzymaj.Name = "buttonZatrzymaj";
            this.buttonZatrzymaj.Size = new System.Drawing.Size(107, 24);
            this.buttonZatrzymaj.TabIndex = 1;
            this.buttonZatrzymaj.Text = "Zatrzymaj";
            this.buttonZatrzymaj.UseVisualStyleBackColor = true;
            this.buttonZatrzymaj.Click += new System.EventHandler(this.buttonZatrzymaj_Click);
            // 
            // backgroundWorker1
            // 
            this.backgroundWorker1.WorkerReportsProgress = true;
            this.backgroundWorker1.WorkerSupportsCancellation = true;
            this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork);
            this.backgroundWorker1.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker1_ProgressChanged);
            this.backgroundWorker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.listBox1);
            this.groupBox1.Location = new System.Drawing.Point(296, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(253, 214);
            this.groupBox1.TabIndex = 7;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Raport błędów:";
            // 
            // listBox1
            // 
            this.listBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBox1.FormattingEnabled = true;
            this.listBox1.Location = new System.Drawing.Point(3, 16);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(247, 195);
            this.listBox1.TabIndex = 0;
            // 
            // labelWersja
            // 
            this.labelWersja.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.labelWersja.LinkColor = System.Drawing.Color.DarkGreen;
            this.labelWersja.Location = new System.Drawing.Point(441, 229);
            this.labelWersja.Name = "labelWersja";
            this.labelWersja.Size = new System.Drawing.Size(108, 13);
            this.labelWersja.TabIndex = 55;
            this.labelWersja.TabStop = true;
            this.labelWersja.Text = "Brak danych";
            this.labelWersja.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.labelWersja.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.labelWersja_LinkClicked);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(561, 251);
            this.Controls.Add(this.labelWersja);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox2);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(470, 286);
            this.Name = "Form1";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Eksporter kontrahentów z Subiekta GT";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.groupBox2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// This container holds the designer components and is released in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button buttonEksportuj;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label statusLabel;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Button buttonZatrzymaj;
        /// <summary>
        /// The export worker; its DoWork, ProgressChanged and RunWorkerCompleted handlers are
        /// attached in InitializeComponent.
        /// </summary>
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        private System.Windows.Forms.GroupBox groupBox1;
        /// <summary>
        /// This list collects the per-field and per-contractor error messages sent through
        /// ListBoxSendError during an export.
        /// </summary>
        private System.Windows.Forms.ListBox listBox1;
        private System.Windows.Forms.LinkLabel labelWersja;
    }
}
