/*
 * Each test reloads baza.sql as root under the name sgt_test, points the db setting at it and
 * empties Katalog, and only then builds forms through Utworz, because Form1 connects in its
 * constructor. Pole and Wywolaj reach Form1's private members by reflection. Jobs that open
 * windows run inside ZamykajOkna, which pumps messages while a timer records and answers every
 * window. Arkusz and Komorka then read the saved workbook back. The tests run one at a time on an
 * STA thread because they share the database, Katalog, static settings and Console.Out.
 */
using InsERT;
using MySqlConnector;
using NUnit.Framework;
using OfficeOpenXml;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace SGT_Eksport_Kh.Tests
{
    /// <summary>
    /// The jobs of Form1, on the database of stubs/baza.sql loaded anew as sgt_test before each test.
    /// Form1's private handlers and fields are reached by reflection; the dialogs the jobs open are
    /// closed from a WinForms timer and their titles kept, the save dialog by saving into Katalog.
    /// </summary>
    [TestFixture, Apartment(ApartmentState.STA), NonParallelizable]
    public class Form1Testy
    {
        /// <summary>
        /// NIP of the company in the loaded data; passed as the nip argument where the real check,
        /// not "demo", is wanted.
        /// </summary>
        private const string NipFirmy = "111-222-33-44";
        /// <summary>The machine's root user, over MariaDB's local socket.</summary>
        private const string Root = "Server=/run/mysqld/mysqld.sock;Protocol=Unix;User ID=root";
        /// <summary>
        /// Static is included so the same flags also find the static field opisPrac.
        /// </summary>
        private const BindingFlags Prywatne = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        /// <summary>
        /// Wiped in each SetUp so the File.Exists check in ZamykajOkna sees only the current test's
        /// workbook.
        /// </summary>
        private static readonly string Katalog = Path.Combine(Path.GetTempPath(), "SGT_Eksport_Kh.Tests");

        /// <summary>
        /// Every form made through Utworz, so TearDown disposes it even when an assertion fails
        /// midway.
        /// </summary>
        private readonly List<Form1> formy = new List<Form1>();

        [SetUp]
        public void Przygotuj()
        {
            // The database name in the script is replaced, so every test starts from a fresh copy
            // named sgt_test; this must run before any Form1 is built.
            Sql(File.ReadAllText(Path.Combine(TestContext.CurrentContext.TestDirectory, "baza.sql")).Replace("sgt_przyklad", "sgt_test"));
            Properties.Settings.Default["db"] = "sgt_test";
            // Reset so a version list set by EtykietaWersji does not leak into the labels of later
            // tests.
            zensatia.UstawieniaGlobalne.InfoOWersji = null;
            // A workbook left from an earlier test would make ZamykajOkna close the save dialog
            // instead of saving.
            if (Directory.Exists(Katalog))
            {
                Directory.Delete(Katalog, true);
            }
            Directory.CreateDirectory(Katalog);
        }

        [TearDown]
        public void Sprzataj()
        {
            formy.ForEach(f => f.Dispose());
            formy.Clear();
        }

        [Test]
        public void Start_LaczySieZSubiektemIPokazujeTytul()
        {
            var form = Utworz(true, "demo");
            // The title carries the company name and the version text that the data gives.
            Assert.AreEqual("Eksporter kontrahentów z Subiekta GT (Szef - Przykładowa Firma Handlowa [1.0 (zastępnik)])", form.Text);

            // No database of this name is created, so the constructor fails with the message
            // prefix below.
            Properties.Settings.Default["db"] = "sgt_brak";
            var ex = Assert.Throws<Exception>(() => new Form1(true, "demo"));
            StringAssert.StartsWith("Błąd uruchamiania Sfery Subiekta: ", ex.Message);
        }

        [Test]
        public void CzyPoprawnyNIP_PorownujeZNipemFirmy()
        {
            var form = Utworz(false, NipFirmy);
            // Dashes are ignored, "demo" always passes and another NIP fails.
            Assert.IsTrue(form.CzyPoprawnyNIP(NipFirmy));
            Assert.IsTrue(form.CzyPoprawnyNIP("1112223344"));
            Assert.IsTrue(form.CzyPoprawnyNIP("demo"));
            Assert.IsFalse(form.CzyPoprawnyNIP("999-888-77-66"));

            // Subiekt gives no NIP: the company's row in adr__Ewid does.
            Pole<Subiekt>(form, "sub").DanePodmiotu.NIP = null;
            // The row with adr_TypAdresu 8 supplies the NIP once the `sub` field gives none.
            Sql("UPDATE sgt_test.adr__Ewid SET adr_NIP = '555-444-33-22' WHERE adr_TypAdresu = 8");
            Assert.IsTrue(form.CzyPoprawnyNIP("5554443322"));
            // The old NIP now fails, so the row's NIP replaced the first one rather than being
            // added to it.
            Assert.IsFalse(form.CzyPoprawnyNIP(NipFirmy));
        }

        [Test]
        public void Eksport_ZapisujeKontrahentowZNazwamiZeSlownikow()
        {
            var form = Utworz(true, "demo");
            List<string> okna = Eksportuj(form);

            // The demo notice comes first, then the save dialog, then the message that the file
            // was created.
            Assert.AreEqual(new[] { "Wersja demo", "Zapisz plik", "Utworzono" }, okna);
            Assert.AreEqual("Zapisano plik", Pole<Label>(form, "statusLabel").Text);
            var arkusz = Arkusz();
            // Header Pole8 sits in column 86. The next seven columns hold three employees, two
            // phones and two features, in that order (3 + 2 + 2 = 7).
            Assert.AreEqual("Pole8", arkusz.Cells[1, 86].Value);
            Assert.AreEqual(new object[] { "Pracownik 1", "Pracownik 2", "Pracownik 3", "Telefon 1", "Telefon 2", "Cecha 1", "Cecha 2" },
                Enumerable.Range(87, 7).Select(k => arkusz.Cells[1, k].Value).ToArray());
            // Row 6 is empty, so exactly four contractors are written, in rows 2 to 5.
            Assert.AreEqual(new object[] { "ALFA", "BETA", "KOWALSKI", "MUELLER", null },
                Enumerable.Range(2, 5).Select(w => arkusz.Cells[w, 1].Value).ToArray());

            // Komorka finds each column by its header, so these checks do not depend on column
            // positions.
            Assert.AreEqual("Hurtownia Alfa", Komorka(arkusz, 2, "Nazwa"));
            Assert.AreEqual("Hurtowy", Komorka(arkusz, 2, "RabatNazwa"));
            Assert.AreEqual(12.5m, Komorka(arkusz, 2, "RabatProcent"));
            Assert.AreEqual("mazowieckie", Komorka(arkusz, 2, "Wojewodztwo"));
            Assert.AreEqual("Polska", Komorka(arkusz, 2, "Panstwo"));
            Assert.AreEqual("Hurtowa", Komorka(arkusz, 2, "PoziomCenPrzySprzedazy"));
            Assert.AreEqual("Hurtownie", Komorka(arkusz, 2, "Grupa"));
            Assert.AreEqual("Spożywcza", Komorka(arkusz, 2, "Branza"));
            Assert.AreEqual(10m, Komorka(arkusz, 2, "KredytRatalnyProcent"));
            Assert.AreEqual(20m, Komorka(arkusz, 2, "KredytKupieckiProcent"));
            Assert.AreEqual("Piotr Wiśniewski", Komorka(arkusz, 2, "Pracownik 2"));
            Assert.AreEqual("600 100 200", Komorka(arkusz, 2, "Telefon 2"));
            Assert.AreEqual("Dostawca", Komorka(arkusz, 2, "Cecha 2"));
            Assert.AreEqual("Ola Kamińska", Komorka(arkusz, 3, "Pracownik 3"));
            Assert.AreEqual("Niemcy", Komorka(arkusz, 3, "AdrDostPanstwo"));
            // Kowalski has no employees: his phone and feature still stand under their own headers.
            Assert.AreEqual("501 502 503", Komorka(arkusz, 4, "Telefon 1"));
            Assert.AreEqual("Newsletter", Komorka(arkusz, 4, "Cecha 1"));
            // No errors were reported during the export.
            Assert.IsEmpty(Pole<ListBox>(form, "listBox1").Items);
            // The completion handler enables the button again.
            Assert.IsTrue(Pole<Button>(form, "buttonEksportuj").Enabled);

            // A worker that failed offers nothing to save, only its error.
            Assert.AreEqual(new[] { "Błąd eksportu" }, ZamykajOkna(form, () => Wywolaj(form, "backgroundWorker1_RunWorkerCompleted",
                form, new RunWorkerCompletedEventArgs(null, new Exception("awaria"), false)), t => t.Count > 0));

            // With no employees, phones or accounts at all, the largest counts are -1.
            Sql("DELETE FROM sgt_test.kh_Pracownik; DELETE FROM sgt_test.tel__Ewid; DELETE FROM sgt_test.rb__RachBankowy");
            // Each count is -1 once the tables are empty.
            Assert.AreEqual(-1, Wywolaj(form, "getIleMaxPracownikow"));
            Assert.AreEqual(-1, Wywolaj(form, "getIleMaxTelefonow"));
            Assert.AreEqual(-1, Wywolaj(form, "getIleMaxRachunkow"));

            // With no contractor chosen nothing starts.
            Sql("DELETE FROM sgt_test.kh__Kontrahent");
            // With no contractors left the click returns before the worker starts.
            Wywolaj(form, "buttonEksportuj_Click", form, EventArgs.Empty);
            Assert.IsFalse(Pole<BackgroundWorker>(form, "backgroundWorker1").IsBusy);
        }

        [Test]
        public void Zatrzymaj_KonczyEksportPrzedKolejnymKontrahentem()
        {
            var form = Utworz(true, "demo");
            // The lock holds the worker inside the first contractor's discount lookup.
            using (var blokada = new MySqlConnection(Root))
            {
                blokada.Open();
                // A write lock taken from another connection blocks the worker's reads of sl_Rabat
                // until UNLOCK, so the worker stays on the first contractor.
                new MySqlCommand("LOCK TABLES sgt_test.sl_Rabat WRITE", blokada).ExecuteNonQuery();
                // Waits until the static opisPrac names the first contractor, which shows the
                // worker has started on it.
                ZamykajOkna(form, () => Wywolaj(form, "buttonEksportuj_Click", form, EventArgs.Empty),
                    t => "Eksport: Hurtownia Alfa".Equals(typeof(Form1).GetField("opisPrac", Prywatne).GetValue(null)));
                // A second click while the export runs only warns.
                Assert.AreEqual(new[] { "" }, ZamykajOkna(form, () => Wywolaj(form, "buttonEksportuj_Click", form, EventArgs.Empty), t => t.Count > 0));
                // Stop is requested before the unlock. When the blocked lookup returns, the worker
                // sees the stop before the second contractor; unlocking first would let it run
                // ahead.
                Wywolaj(form, "buttonZatrzymaj_Click", form, EventArgs.Empty);
                new MySqlCommand("UNLOCK TABLES", blokada).ExecuteNonQuery();
            }
            // An empty action just pumps messages until the partial file is saved.
            List<string> okna = ZamykajOkna(form, () => { }, t => t.Contains("Utworzono"));

            // The demo notice was recorded by the earlier ZamykajOkna call, so it is missing from
            // this list.
            Assert.AreEqual(new[] { "Zapisz plik", "Utworzono" }, okna);
            var arkusz = Arkusz();
            Assert.AreEqual("ALFA", arkusz.Cells[2, 1].Value);
            // Only row 2 was written before the stop.
            Assert.IsNull(arkusz.Cells[3, 1].Value);
        }

        [Test]
        public void RaportBledow_BlednePoleNieZatrzymujeEksportu()
        {
            // A NULL percent on one discount and a missing branch dictionary table cause
            // field-level failures.
            Sql("UPDATE sgt_test.sl_Rabat SET rt_Procent = NULL WHERE rt_Id = 2; DROP TABLE sgt_test.sl_CrmBranza");
            var form = Utworz(true, "demo");
            Eksportuj(form);

            var bledy = Pole<ListBox>(form, "listBox1").Items.Cast<string>().ToList();
            // One error comes from the NULL discount; four branch errors come from the four
            // contractors, one each.
            Assert.AreEqual(1, bledy.Count(b => b.StartsWith("Błąd przy pobieraniu Wartości Rabatu: ")));
            Assert.AreEqual(4, bledy.Count(b => b.StartsWith("Błąd przy pobieraniu branży: ")));
            var arkusz = Arkusz();
            // The failed field stays empty, while the rest of the row and the later rows (MUELLER
            // in row 5) are still written.
            Assert.IsNull(Komorka(arkusz, 2, "RabatProcent"));
            Assert.AreEqual("Hurtowy", Komorka(arkusz, 2, "RabatNazwa"));
            Assert.AreEqual("Dostawca", Komorka(arkusz, 2, "Cecha 2"));
            Assert.AreEqual("MUELLER", arkusz.Cells[5, 1].Value);
        }

        [Test]
        public void LicencjaSprawdzanaPrzyEksporcie_OdmowaWlaczaDemo()
        {
            // Adds three contractors to the four already loaded, making seven.
            Sql("INSERT INTO sgt_test.kh__Kontrahent (kh_Id, Symbol, Nazwa) VALUES (5, 'X5', 'X5'), (6, 'X6', 'X6'), (7, 'X7', 'X7')");
            var form = Utworz(false, NipFirmy);
            List<string> okna = Eksportuj(form);

            // The licence is refused at export time, after which the form sets its demo field.
            Assert.AreEqual(new[] { "Błąd licencji", "Zapisz plik", "Utworzono" }, okna);
            Assert.IsTrue(Pole<bool>(form, "demo"));
            // Demo mode writes 5 contractors of the 7.
            var arkusz = Arkusz();
            // Rows 2 to 6 hold five contractors, the fifth being X5; row 7 stays empty.
            Assert.AreEqual("X5", arkusz.Cells[6, 1].Value);
            Assert.IsNull(arkusz.Cells[7, 1].Value);
        }

        [Test]
        public void EtykietaWersji_PokazujeNowszaWersje()
        {
            // 1.2.0 is newer than 1.1.2, so the label names it and turns dark red.
            zensatia.UstawieniaGlobalne.InfoOWersji = new[] { "1.2.0" };
            var etykieta = Pole<LinkLabel>(Utworz(true, "demo"), "labelWersja");
            Assert.AreEqual("Wersja: 1.1.2 (jest już 1.2.0)", etykieta.Text);
            Assert.AreEqual(Color.DarkRed, etykieta.LinkColor);

            // An equal version gives the plain label in dark green.
            zensatia.UstawieniaGlobalne.InfoOWersji = new[] { "1.1.2" };
            etykieta = Pole<LinkLabel>(Utworz(true, "demo"), "labelWersja");
            Assert.AreEqual("Wersja: 1.1.2", etykieta.Text);
            Assert.AreEqual(Color.DarkGreen, etykieta.LinkColor);
        }

        [Test]
        public void LogUzycia_DopisujeNipFirmyGdyInny()
        {
            // Console.Out is restored in finally, so later tests write to the real output again.
            TextWriter wyjscie = Console.Out;
            try
            {
                // The first case gives the company's NIP with spaces and expects no suffix. The
                // second, "demo", expects the company NIP in parentheses.
                foreach (var przypadek in new[] { new[] { "111 222 33 44", "" }, new[] { "demo", "(" + NipFirmy + ")" } })
                {
                    var log = new StringWriter();
                    Console.SetOut(log);
                    var form = Utworz(true, przypadek[0]);
                    string linia = null;
                    // Pumps messages until a log line with this NIP appears; the condition also
                    // stores that line in linia.
                    ZamykajOkna(form, () => { }, t => (linia = log.ToString().Split('\n').FirstOrDefault(l => l.Contains("nip=" + przypadek[0] + ";"))) != null);
                    StringAssert.StartsWith("WyslijLog: symbol=expKH_GT; nip=" + przypadek[0] + "; wersja=1.1.2; ip=", linia);
                    StringAssert.EndsWith("; podmiot=Przykładowa Firma Handlowa" + przypadek[1], linia.TrimEnd());
                }
            }
            finally
            {
                Console.SetOut(wyjscie);
            }
        }

        [Test]
        public void Zamkniecie_KonczySesjeSubiekta()
        {
            var form = Utworz(true, "demo");
            // Show opens the demo notice, which is closed here.
            ZamykajOkna(form, form.Show, t => t.Contains("Wersja demo"));
            Assert.AreEqual("Przykładowa Firma Handlowa", Wywolaj(form, "getNazwaPodmiotu"));

            form.Close();
            // After Close the lookup throws, which shows the session was ended.
            Assert.Throws<InvalidOperationException>(() => Wywolaj(form, "getNazwaPodmiotu"));
        }

        /// <summary>Runs SQL as the machine's root user.</summary>
        private static void Sql(string sql)
        {
            // A new root connection is opened per call; callers pass several statements separated
            // by semicolons in one string.
            using (var polaczenie = new MySqlConnection(Root))
            using (var polecenie = new MySqlCommand(sql, polaczenie))
            {
                polaczenie.Open();
                polecenie.ExecuteNonQuery();
            }
        }

        private Form1 Utworz(bool demo, string nip)
        {
            var form = new Form1(demo, nip);
            formy.Add(form);
            return form;
        }

        private static T Pole<T>(Form1 form, string nazwa)
        {
            // A wrong name yields a null field and a NullReferenceException; a wrong T fails the
            // cast.
            return (T)typeof(Form1).GetField(nazwa, Prywatne).GetValue(form);
        }

        private static object Wywolaj(Form1 form, string metoda, params object[] argumenty)
        {
            try
            {
                return typeof(Form1).GetMethod(metoda, Prywatne).Invoke(form, argumenty);
            }
            catch (TargetInvocationException ex)
            {
                // Rethrows the form's own exception, so Assert.Throws sees its real type rather
                // than TargetInvocationException.
                throw ex.InnerException;
            }
        }

        /// <summary>
        /// Does the action, then pumps messages until koniec holds; every other window that opens
        /// meanwhile is closed, but the save dialog saves its offered name into Katalog once. Gives the
        /// titles of those windows.
        /// </summary>
        private static List<string> ZamykajOkna(Form1 form, Action akcja, Func<List<string>, bool> koniec)
        {
            var tytuly = new List<string>();
            // A WinForms timer ticks only while messages are pumped, either by the loop below or
            // by the modal loop of any dialog that akcja opens. That is what lets a blocking
            // dialog be answered.
            using (var zegar = new System.Windows.Forms.Timer { Interval = 50 })
            {
                zegar.Tick += (s, e) =>
                {
                    // ToList takes a snapshot, because closing a window changes
                    // Application.OpenForms during the loop.
                    foreach (Form okno in Application.OpenForms.Cast<Form>().Where(o => o != form && o.Visible).ToList())
                    {
                        tytuly.Add(okno.Text);
                        // The save dialog's file-name box is the ComboBox whose text ends with the
                        // offered name's suffix.
                        var nazwa = Kontrolki(okno).OfType<ComboBox>().FirstOrDefault(k => k.Text.EndsWith(" - baza kontrahentów"));
                        // Saves only while no such .xlsx exists in Katalog; any later appearance
                        // of the dialog is closed instead.
                        if (okno.Text == "Zapisz plik" && nazwa != null && !File.Exists(Path.Combine(Katalog, nazwa.Text + ".xlsx")))
                        {
                            // Prefixing Katalog keeps the offered name but moves the file out of
                            // the default folder.
                            nazwa.Text = Path.Combine(Katalog, nazwa.Text);
                            okno.AcceptButton.PerformClick();
                        }
                        else
                        {
                            okno.Close();
                        }
                    }
                };
                zegar.Start();
                akcja();
                var czas = Stopwatch.StartNew();
                // Stops after 30 seconds; the Assert below then fails with "czas minął" unless
                // koniec has held.
                while (!koniec(tytuly) && czas.Elapsed < TimeSpan.FromSeconds(30))
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                }
                Assert.That(koniec(tytuly), "czas minął");
            }
            return tytuly;
        }

        private static IEnumerable<Control> Kontrolki(Control rodzic)
        {
            // Depth-first over all nested controls, each parent listed before its children.
            return rodzic.Controls.Cast<Control>().SelectMany(k => new[] { k }.Concat(Kontrolki(k)));
        }

        /// <summary>Clicks EKSPORTUJ and waits until the file has been saved.</summary>
        private static List<string> Eksportuj(Form1 form)
        {
            // Returns once "Utworzono" has been seen, which comes after the save.
            return ZamykajOkna(form, () => Wywolaj(form, "buttonEksportuj_Click", form, EventArgs.Empty), t => t.Contains("Utworzono"));
        }

        /// <summary>The sheet of the saved file.</summary>
        private static ExcelWorksheet Arkusz()
        {
            // The file name is the company name plus the suffix that ZamykajOkna looks for.
            return new ExcelPackage(new FileInfo(Path.Combine(Katalog, "Przykładowa Firma Handlowa - baza kontrahentów.xlsx"))).Workbook.Worksheets["Arkusz 1"];
        }

        /// <summary>The value in the row under the column with this header.</summary>
        private static object Komorka(ExcelWorksheet arkusz, int wiersz, string naglowek)
        {
            // Scans header row 1 across the sheet's used width; the first matching header wins.
            for (int kolumna = 1; kolumna <= arkusz.Dimension.End.Column; kolumna++)
            {
                if (naglowek.Equals(arkusz.Cells[1, kolumna].Value))
                {
                    return arkusz.Cells[wiersz, kolumna].Value;
                }
            }
            // Fails the test when no column has this header.
            throw new AssertionException("brak kolumny " + naglowek);
        }
    }
}
