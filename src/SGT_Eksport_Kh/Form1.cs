/*
 * Starts a Subiekt session from saved connection settings, checks the licence NIP against the open
 * company, and exports contractors that the user picks. The constructor connects and hides the
 * Subiekt window, keeps its database connection in a static field, and then starts a background
 * usage log. The load handler either shows the demo notice or closes the process when the NIP does
 * not match. The export click measures the per-contractor maximums, lets the user pick contractors
 * in the Subiekt list, rechecks the licence, and then hands the work to backgroundWorker1.
 */
using ADODB;
using ApiNexoDodatki;
using InsERT;
using OfficeOpenXml;
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace SGT_Eksport_Kh
{
    public partial class Form1 : Form
    {
        #region Pola klasy

        #region Publiczne

        public bool bladSubiekta;

        #endregion

        #region Prywatne

        private GT gt = new GT();
        private InsERT.Subiekt sub;
        private bool demo;

        private Iterator zaznaczone;
        private ExcelPackage excel;

        /// <summary>
        /// Holds whatever the constructor receives; "demo" is only the initial value before that
        /// assignment.
        /// </summary>
        private string nip = "demo";

        /// <summary>
        /// -1 means not fetched yet; an export click overwrites each maximum only if its getter
        /// does not throw, so a failed first fetch leaves -1.
        /// </summary>
        private int ileMaxPracownikow = -1;
        private int ileMaxTelefonow = -1;
        private int ileMaxRachunkow = -1;

        /// <summary>
        /// Static, so every Form1 instance shares the connection taken from the last Subiekt
        /// session started.
        /// </summary>
        private static ADODB.Connection subConn = null;
        private bool JestNowszaWersja = false;

        #endregion

        public static ListBoxUpdate OnListBoxUpdate;

        private KontrahenciManager khManager;

        #endregion

        #region Metody
        /// <summary>
        /// Any failure while starting Subiekt is rethrown as a new Exception whose message carries
        /// a prefix, so the form is never created without a session; WyslijLog runs only after a
        /// successful start.
        /// </summary>
        public Form1(bool demo, string nip)
        {
            this.InitializeComponent();

            this.labelWersja.Text = "Wersja: " + zensatia.UstawieniaGlobalne.Wersja;

            this.demo = demo;
            this.nip = nip;

            // Runs before the connection attempt, so the label shows the version status even if
            // startup then fails.
            PobierzInfoWersji();


            try 
            {
                this.gt.Produkt = ProduktEnum.gtaProduktSubiekt;
                // The same argument value is passed to both Uruchom calls.
                int parametry = 2;
                // With autoUruchom set, none of the server, database or login settings are applied
                // before starting.
                if (Properties.Settings.Default.autoUruchom)
                {
                    this.sub = (InsERT.Subiekt)this.gt.Uruchom(0, parametry);
                }
                else
                {
                    this.gt.Baza = Properties.Settings.Default.db;
                    this.gt.Serwer = Properties.Settings.Default.server;
                    if (Properties.Settings.Default.autentykacja == true)
                    {
                        this.gt.Autentykacja = AutentykacjaEnum.gtaAutentykacjaWindows;
                    }
                    else
                    {
                        this.gt.Autentykacja = AutentykacjaEnum.gtaAutentykacjaMieszana;
                        this.gt.Uzytkownik = Properties.Settings.Default.user;
                        this.gt.UzytkownikHaslo = Properties.Settings.Default.pass;
                    }

                    Dodatki dodatki = new Dodatki();
                    // The operator name and password are set only when not blank, so blank
                    // settings leave those gt properties at their previous values.
                    if (!string.IsNullOrWhiteSpace(Properties.Settings.Default.InsUser))
                    {
                        this.gt.Operator = Properties.Settings.Default.InsUser;
                    }
                    if (!string.IsNullOrWhiteSpace(Properties.Settings.Default.InsHaslo))
                    {
                        this.gt.OperatorHaslo = Properties.Settings.Default.InsHaslo;
                    }
                    this.sub = (InsERT.Subiekt)this.gt.Uruchom(0, parametry);
                }

                // Uruchom can return nothing without throwing, so a null session is turned into an
                // exception here.
                if (this.sub == null)
                {
                    throw new Exception("Proces Subiekta nie został uruchomiony");
                }

                this.sub.Okno.Widoczne = false;

                Form1.subConn = this.sub.Baza.Polaczenie;

                // The title decoration is optional; if reading the operator, company or version
                // fails, the title stays unchanged.
                try
                {
                    this.Text = this.Text + " (" + this.sub.OperatorNazwa +" - "+ this.sub.DanePodmiotu.Nazwa + " [" + this.sub.Wersja + "])";
                }
                catch (Exception)
                {
                }

                khManager = this.sub.KontrahenciManager;
            }
            catch (Exception ex)
            {
                throw new Exception("Błąd uruchamiania Sfery Subiekta: " + ex.Message);
            }
            WyslijLog();
        }

        #endregion

        #region Zdarzenia

        private void Form1_Load(object sender, EventArgs e)
        {

            if (demo)
            {
                MessageBox.Show("Program działa w wersji demo. \n\nTo znaczy, że wyeksportowanych zostanie do 5 pozycji. \nJeśli chcesz skorzystać z pełnej funkcjonalności musisz zakupić licencję.", "Wersja demo", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            else
            {
                // Dashes are removed first, so "123-456-78-90" is compared as "1234567890".
                this.nip = this.nip.Replace("-", string.Empty);
                if (!CzyPoprawnyNIP(this.nip))
                {
                    MessageBox.Show("Podany NIP nie odpowiada numerowi NIP wybranego podmiotu w Subiekcie GT. Sprawdź poprawność numeru NIP. \n\nAby skorzystaj z wersji demonstracyjnej wpisz \"demo\" w pola NIP i Klucz.", "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    // Ends the whole process, not only this form, so no export can start with a
                    // mismatched NIP.
                    Environment.Exit(0);
                }
            }
        }

        /// <summary>
        /// Compares versions by removing the dots and parsing the rest as integers, e.g. "1.2.3"
        /// becomes 123 and "1.3.0" becomes 130; 123 &lt; 130 turns the link red and appends the
        /// newer version. Equal numbers turn it green, and a parse failure leaves the colour
        /// unchanged.
        /// </summary>
        private void PobierzInfoWersji()
        {
            try
            {
                JestNowszaWersja = false;

                if (zensatia.UstawieniaGlobalne.InfoOWersji != null && zensatia.UstawieniaGlobalne.InfoOWersji[0] != null)
                {
                    try
                    {
                        int wersja = int.Parse(zensatia.UstawieniaGlobalne.Wersja.Replace(".", ""));
                        int wersjaNowa = int.Parse(zensatia.UstawieniaGlobalne.InfoOWersji[0].Replace(".", ""));
                        if (wersjaNowa == wersja)
                        {
                            labelWersja.LinkColor = System.Drawing.Color.DarkGreen;
                        }
                        else if (wersja < wersjaNowa)
                        {
                            JestNowszaWersja = true;
                            labelWersja.LinkColor = System.Drawing.Color.DarkRed;
                            labelWersja.Text = labelWersja.Text + " (jest już " + zensatia.UstawieniaGlobalne.InfoOWersji[0] + ")";
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Because this is async void and called from the constructor, the constructor returns at
        /// the first await and the rest runs later; every failure is swallowed, so logging never
        /// stops the program.
        /// </summary>
        private async void WyslijLog()
        {
            string ip = "nie pobrano";
            try
            {
                // The public IP is fetched off the UI thread. If that throws, the first local IPv4
                // address is used instead, and if none is found the text "nie pobrano" is sent.
                ip = await Task.Run(() =>
                {
                    return ApiZenrilor.GetPublicIP();
                });
            }
            catch
            {
                try
                {
                    IPAddress adresLokalny = Dns.GetHostEntry(Dns.GetHostName()).AddressList.Where(a => a.AddressFamily == AddressFamily.InterNetwork).FirstOrDefault();
                    if (adresLokalny != null)
                    {
                        ip = adresLokalny.ToString();
                    }
                }
                catch { }
            }

            try
            {
                IPHostEntry host;
                host = Dns.GetHostEntry(Dns.GetHostName());
                String podmiot = "";
                if (sub.PodmiotNazwa != null)
                {
                    podmiot = sub.PodmiotNazwa;
                }
                else
                {
                    // Falls back to getNazwaPodmiotu only when the session returns a null company
                    // name.
                    podmiot = getNazwaPodmiotu();
                }
                try
                {
                    string nipPodmiotu = sub.DanePodmiotu.NIP;
                    // Both NIPs pass through the same formatter, so differences in formatting
                    // alone do not count; on a real mismatch the company's NIP is appended to the
                    // logged name.
                    if (ApiZenrilor.FormatujNip(nipPodmiotu) != ApiZenrilor.FormatujNip(nip))
                    {
                        podmiot = podmiot + "(" + nipPodmiotu + ")";
                    }
                }
                catch { }

                await Task.Run(() =>
                {
                    ApiZenrilor.WyslijLog(zensatia.UstawieniaGlobalne.Pobierz_DaneDodatku().Symbol, nip, zensatia.UstawieniaGlobalne.Wersja, ip, host.HostName, podmiot);
                });
            }
            catch { }
        }

        private void buttonEksportuj_Click(object sender, EventArgs e)
        {
            // Stops a second export from starting while the worker is still running.
            if (backgroundWorker1.IsBusy)
            {
                MessageBox.Show("Wątek eksportu nadal trwa lub nie został poprawnie zakończonym. Możliwe, że należy ponownie uruchomić program i zakończyć procesy w Menadżerze Zadań Windowsa.");
                return;
            }

            try
            {
                // Each maximum is fetched on its own, so one failure is reported in the list box
                // and the others are still fetched.
                try
                {
                    ileMaxPracownikow = this.getIleMaxPracownikow();
                }
                catch (Exception ex)
                {
                    this.ListBoxSendError("", "Błąd przy pobieraniu ilości pracowników: " + ex.Message);
                }
                try
                {
                    ileMaxTelefonow = this.getIleMaxTelefonow();
                }
                catch (Exception ex)
                {
                    this.ListBoxSendError("", "Błąd przy pobieraniu ilości telefonów: " + ex.Message);
                }
                try
                {
                    ileMaxRachunkow = this.getIleMaxRachunkow();
                }
                catch (Exception ex)
                {
                    this.ListBoxSendError("", "Błąd przy pobieraniu ilości rachunków: " + ex.Message);
                }

                OnListBoxUpdate += new ListBoxUpdate(this.ListBoxSendError);
                listBox1.Items.Clear();

                // A new workbook is created on every click and replaces any earlier one.
                this.excel = new OfficeOpenXml.ExcelPackage();

                this.khManager.OtworzKolekcje();
                InsERT.KontrahenciLista khLista = this.khManager.Wybierz();
                khLista.MultiSelekcja = true;

                // The form is hidden only for the Wyswietl call and shown again when that call
                // returns.
                this.Hide();
                khLista.Wyswietl();
                this.Show();

                this.zaznaczone = khLista.ZaznaczeniKontrahenci();

                // If nothing is selected, the worker is not started and the button stays enabled.
                if (zaznaczone.LiczbaElementow > 0)
                {
                    // The licence is checked again just before exporting; if the check fails, demo
                    // is set for the rest of the session, not only for this export.
                    if (!demo && !zensatia.UstawieniaGlobalne.CzyWaznaLicencja(nip))
                    {
                        demo = true;
                        MessageBox.Show("Nie udało się pobrać danych licencji. Być może w trakcie działania programu licencja właśnie wygasła lub nastąpił problem z połączeniem internetowym / serwerem licencji.\n\nProgram przechodzi w tryb demo. Jeżeli posiadasz aktywną licencję, uruchom program ponownie i sprawdź status licencji.", "Błąd licencji", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    this.backgroundWorker1.RunWorkerAsync();
                    this.buttonEksportuj.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
        }

        private void buttonZatrzymaj_Click(object sender, EventArgs e)
        {
            // CancelAsync only sets CancellationPending, so the export stops only when the
            // worker's DoWork checks that flag.
            if (backgroundWorker1.IsBusy)
            {
                backgroundWorker1.CancelAsync();
            }
        }

        #endregion

    }
}
