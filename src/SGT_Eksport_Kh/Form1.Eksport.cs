/*
 * Builds the export workbook on the background worker's thread: a header row, then one row for
 * each contractor in zaznaczone, written into the shared excel package that RunWorkerCompleted
 * later saves and disposes. Column positions come from a running counter, kolumna, so each data
 * cell has to advance it in the same order the headers did. A failed lookup or a skipped field
 * still advances it, which keeps later cells under their headers. Per-field errors go to
 * ListBoxSendError and the row carries on. Status text travels through opisPrac and percentages
 * through ReportProgress, and the loop ends early on cancellation or after five rows in demo mode.
 */
using System;
using System.Windows.Forms;
using InsERT;
using OfficeOpenXml;
using System.ComponentModel;

namespace SGT_Eksport_Kh
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Runs on a thread-pool thread, so it reaches the UI only through ReportProgress and
        /// ListBoxSendError. It reads zaznaczone, excel, demo, ileMaxPracownikow and
        /// ileMaxTelefonow, which have to be ready before the worker is started.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            // The count is taken once, before the loop, and serves as the divisor for the
            // percentage reported after each row.
            var zaznaczoneCount = zaznaczone.LiczbaElementow;
            
            // Add a new worksheet to the empty workbook
            excel.Workbook.Worksheets.Add("Arkusz 1");
            // The sheet just added is fetched again by index 1 to get a worksheet reference to
            // write into.
            var worksheet = excel.Workbook.Worksheets[1];
            worksheet.Name = "Arkusz 1";

            //Nagłówki kolumn
            int wiersz = 1;
            // EPPlus cells are addressed from 1, so row 1, column 1 is A1. The header row has 86
            // fixed columns, then the employee and phone columns, and the data loop below must
            // write its values in exactly this order.
            int kolumna = 1;
            worksheet.Cells[wiersz,kolumna++].Value = "Symbol";
            worksheet.Cells[wiersz,kolumna++].Value = "Nazwa";
            worksheet.Cells[wiersz,kolumna++].Value = "RabatNazwa";
            worksheet.Cells[wiersz,kolumna++].Value = "RabatProcent";
            worksheet.Cells[wiersz,kolumna++].Value = "Osoba";
            worksheet.Cells[wiersz,kolumna++].Value = "OsobaImie";
            worksheet.Cells[wiersz,kolumna++].Value = "OsobaNazwisko";
            worksheet.Cells[wiersz,kolumna++].Value = "NazwaPelna";
            worksheet.Cells[wiersz,kolumna++].Value = "Ulica";
            worksheet.Cells[wiersz,kolumna++].Value = "NrDomu";
            worksheet.Cells[wiersz,kolumna++].Value = "NrLokalu";
            worksheet.Cells[wiersz,kolumna++].Value = "KodPocztowy";
            worksheet.Cells[wiersz,kolumna++].Value = "Miejscowosc";
            worksheet.Cells[wiersz,kolumna++].Value = "Wojewodztwo";
            worksheet.Cells[wiersz,kolumna++].Value = "Panstwo";
            worksheet.Cells[wiersz,kolumna++].Value = "REGON";
            worksheet.Cells[wiersz,kolumna++].Value = "NIP";
            worksheet.Cells[wiersz,kolumna++].Value = "PodatnikVatUE";
            worksheet.Cells[wiersz,kolumna++].Value = "PESEL";
            worksheet.Cells[wiersz,kolumna++].Value = "WWW";
            worksheet.Cells[wiersz,kolumna++].Value = "GaduGadu";
            worksheet.Cells[wiersz,kolumna++].Value = "Skype";
            worksheet.Cells[wiersz,kolumna++].Value = "Email";
            worksheet.Cells[wiersz,kolumna++].Value = "CentrumAutorKartPlatn";
            worksheet.Cells[wiersz,kolumna++].Value = "CentrumObslRatalnej";
            worksheet.Cells[wiersz,kolumna++].Value = "OdbiorcaDetaliczny";
            worksheet.Cells[wiersz,kolumna++].Value = "AdrDostKodPocztowy";
            worksheet.Cells[wiersz,kolumna++].Value = "AdrDostMiejscowosc";
            worksheet.Cells[wiersz,kolumna++].Value = "AdrDostNazwa";
            worksheet.Cells[wiersz,kolumna++].Value = "AdrDostNrDomu";
            worksheet.Cells[wiersz,kolumna++].Value = "AdrDostNrLokalu";
            worksheet.Cells[wiersz,kolumna++].Value = "AdrDostPanstwo";
            worksheet.Cells[wiersz,kolumna++].Value = "AdrDostUlica";
            worksheet.Cells[wiersz,kolumna++].Value = "AdrDostWojewodztwo";
            worksheet.Cells[wiersz,kolumna++].Value = "AdrKorespKodPocztowy";
            worksheet.Cells[wiersz,kolumna++].Value = "AdrKorespMiejscowosc";
            worksheet.Cells[wiersz,kolumna++].Value = "AdrKorespNazwa";
            worksheet.Cells[wiersz,kolumna++].Value = "AdrKorespNrDomu";
            worksheet.Cells[wiersz,kolumna++].Value = "AdrKorespNrLokalu";
            worksheet.Cells[wiersz,kolumna++].Value = "AdrKorespPanstwo";
            worksheet.Cells[wiersz,kolumna++].Value = "AdrKorespRodzajKontaktu";
            worksheet.Cells[wiersz,kolumna++].Value = "AdrKorespUlica";
            worksheet.Cells[wiersz,kolumna++].Value = "AdrKorespWojewodztwo";
            worksheet.Cells[wiersz,kolumna++].Value = "PoziomCenPrzySprzedazy";
            worksheet.Cells[wiersz,kolumna++].Value = "SeriaNrDowodu";
            worksheet.Cells[wiersz,kolumna++].Value = "SeriaNrDowodu_DataWydania";
            worksheet.Cells[wiersz,kolumna++].Value = "SeriaNrDowodu_OrganWydajacy";
            worksheet.Cells[wiersz,kolumna++].Value = "UpowWystFvBezPodpisu";
            worksheet.Cells[wiersz,kolumna++].Value = "UpowWystFvBezPodpisu_Wplynelo";
            worksheet.Cells[wiersz,kolumna++].Value = "UpowWystFvBezPodpisu_Osoba";
            worksheet.Cells[wiersz,kolumna++].Value = "StatusAkcyzowy";
            worksheet.Cells[wiersz,kolumna++].Value = "PodatekAkcyzowy";
            worksheet.Cells[wiersz,kolumna++].Value = "MetodaKasowa";
            worksheet.Cells[wiersz,kolumna++].Value = "ZgodaFvDrogaElektr";
            worksheet.Cells[wiersz,kolumna++].Value = "ZgodaFvDrogaElektr_OdDnia";
            worksheet.Cells[wiersz,kolumna++].Value = "OpiekunId";
            worksheet.Cells[wiersz,kolumna++].Value = "PreferowanyKontakt";
            worksheet.Cells[wiersz,kolumna++].Value = "Powitanie";
            worksheet.Cells[wiersz,kolumna++].Value = "ZrodloPozyskaniaId";
            worksheet.Cells[wiersz,kolumna++].Value = "DataPozyskania";
            worksheet.Cells[wiersz,kolumna++].Value = "ZgodaPrzetwDanychOsob";
            worksheet.Cells[wiersz,kolumna++].Value = "ZgodaPrzetwDanychOsobMarketing";
            worksheet.Cells[wiersz,kolumna++].Value = "ZgodaOtrzymywaniePocztyEmail";
            worksheet.Cells[wiersz,kolumna++].Value = "LiczbaPracownikow";
            worksheet.Cells[wiersz,kolumna++].Value = "ZaplaconoGotowkaProcent";
            worksheet.Cells[wiersz,kolumna++].Value = "KartaPlatniczaProcent";
            worksheet.Cells[wiersz,kolumna++].Value = "KredytRatalnyProcent";
            worksheet.Cells[wiersz,kolumna++].Value = "ZaplaconoPrzelewemProcent";
            worksheet.Cells[wiersz,kolumna++].Value = "KredytKupieckiZezwalaj";
            worksheet.Cells[wiersz,kolumna++].Value = "KredytKupieckiProcent";
            worksheet.Cells[wiersz,kolumna++].Value = "KredytKupieckiMaksLiczbaDok";
            worksheet.Cells[wiersz,kolumna++].Value = "KredytKupieckiMaksWartoscDok";
            worksheet.Cells[wiersz,kolumna++].Value = "KredytKupieckiMaksWartoscKredytu";
            worksheet.Cells[wiersz,kolumna++].Value = "KredytKupieckiMaksDniSpoznienia";
            worksheet.Cells[wiersz,kolumna++].Value = "Grupa";
            worksheet.Cells[wiersz,kolumna++].Value = "Branza";
            worksheet.Cells[wiersz,kolumna++].Value = "Uwagi";
            worksheet.Cells[wiersz,kolumna++].Value = "DataOkolicznosciowa";
            worksheet.Cells[wiersz,kolumna++].Value = "Pole1";
            worksheet.Cells[wiersz, kolumna++].Value = "Pole2";
            worksheet.Cells[wiersz, kolumna++].Value = "Pole3";
            worksheet.Cells[wiersz, kolumna++].Value = "Pole4";
            worksheet.Cells[wiersz, kolumna++].Value = "Pole5";
            worksheet.Cells[wiersz, kolumna++].Value = "Pole6";
            worksheet.Cells[wiersz, kolumna++].Value = "Pole7";
            worksheet.Cells[wiersz, kolumna++].Value = "Pole8";
            // Adds one column for each possible employee, sized by the largest employee count of
            // any contractor. For example, a maximum of 3 gives Pracownik 1 to Pracownik 3, and a
            // value of zero or less adds none.
            for (int i = 0; i < ileMaxPracownikow; i++)
                worksheet.Cells[wiersz, kolumna++].Value = "Pracownik " + (i+1).ToString();
            // Adds the phone columns the same way, one for each position up to ileMaxTelefonow.
            for (int i = 0; i < ileMaxTelefonow; i++)
                worksheet.Cells[wiersz, kolumna++].Value = "Telefon " + (i + 1).ToString();

            // Data starts on row 2, right under the headers, so wiersz - 2 is the number of rows
            // already finished, which the progress calculation relies on.
            wiersz++;
            //Wiersze z danymi
            foreach (Kontrahent kh in zaznaczone)
            {
                // Returning ends DoWork normally without setting e.Cancel. RunWorkerCompleted then
                // sees no error and still offers to save the rows written so far.
                if (backgroundWorker1.CancellationPending)
                {
                    return;
                }

                // Rows 2 to 6 get written, so five contractors at most; the check before the sixth
                // sees wiersz 7 and stops. As with cancellation, the partial workbook is still
                // offered for saving.
                if (demo && wiersz >= 7)
                {
                    return;
                }

                // Each contractor's row starts again at column 1.
                kolumna = 1;
                decimal procent;

                try
                {
                    // opisPrac is set before ReportProgress(-1), and the -1 tells ProgressChanged
                    // to refresh only the status label and leave the bar alone.
                    opisPrac = "Eksport: " + kh.Nazwa;
                    backgroundWorker1.ReportProgress(-1);
                    //odczyt danych kontrahenta
                    worksheet.Cells[wiersz, kolumna++].Value = kh.Symbol; //symbol
                    worksheet.Cells[wiersz, kolumna++].Value = kh.Nazwa; //Nazwa
                    //rabat przy sprzedaży
                    try
                    {
                        // A DBNull discount id leaves the cell empty. A failed lookup is logged
                        // and also leaves it empty. Either way the kolumna++ after the catch moves
                        // on, which is why the increment sits outside the try.
                        if (!DBNull.Value.Equals(kh.RabatPrzySprzedazyId)) { worksheet.Cells[wiersz, kolumna].Value = getRabatNazwa(kh.RabatPrzySprzedazyId); }
                    }
                    catch (Exception ex_RabatNazwa)
                    {
                        ListBoxSendError(kh.Symbol, "Błąd przy pobieraniu Nazwy Rabatu: " + ex_RabatNazwa.Message);
                    }
                    kolumna++;
                    try
                    {
                        // A second query on the same id fetches the percentage, with the same
                        // skip-and-advance pattern.
                        if (!DBNull.Value.Equals(kh.RabatPrzySprzedazyId)) worksheet.Cells[wiersz, kolumna].Value = getRabatWartosc(kh.RabatPrzySprzedazyId);
                    }
                    catch (Exception ex_RabatProcent)
                    {
                        ListBoxSendError(kh.Symbol, "Błąd przy pobieraniu Wartości Rabatu: " + ex_RabatProcent.Message);
                    }
                    kolumna++;
                    // Values written through ToString(), such as Osoba, the flags and the dates
                    // further on, are stored in the cells as text.
                    worksheet.Cells[wiersz, kolumna++].Value = kh.Osoba.ToString(); //Osoba
                    worksheet.Cells[wiersz, kolumna++].Value = kh.OsobaImie; //OsobaImie
                    worksheet.Cells[wiersz, kolumna++].Value = kh.OsobaNazwisko; //OsobaNazwisko
                    worksheet.Cells[wiersz, kolumna++].Value = kh.NazwaPelna; //NazwaPełna
                    worksheet.Cells[wiersz, kolumna++].Value = kh.Ulica; //Ulica
                    worksheet.Cells[wiersz, kolumna++].Value = kh.NrDomu; //NrDomu
                    worksheet.Cells[wiersz, kolumna++].Value = kh.NrLokalu; //NrLokalu
                    worksheet.Cells[wiersz, kolumna++].Value = kh.KodPocztowy; //KodPocztowy
                    worksheet.Cells[wiersz, kolumna++].Value = kh.Miejscowosc; //Miejscowość
                    //Województwo
                    try
                    {
                        // Province and country ids are turned into names by one dictionary query
                        // each, for every contractor; an unknown id gives an empty string.
                        if (!DBNull.Value.Equals(kh.Wojewodztwo)) worksheet.Cells[wiersz, kolumna].Value = getWojewodztwoNazwa(kh.Wojewodztwo);
                    }
                    catch (Exception ex_Wojewodztwo)
                    {
                        ListBoxSendError(kh.Symbol, "Błąd przy pobieraniu województwa: " + ex_Wojewodztwo.Message);
                    }
                    kolumna++;
                    //Panstwo
                    try
                    {
                        if (!DBNull.Value.Equals(kh.Panstwo)) worksheet.Cells[wiersz, kolumna].Value = getPanstwoNazwa(kh.Panstwo);
                    }
                    catch (Exception ex_Panstwo)
                    {
                        ListBoxSendError(kh.Symbol, "Błąd przy pobieraniu państwa: " + ex_Panstwo.Message);
                    }
                    kolumna++;

                    worksheet.Cells[wiersz, kolumna++].Value = kh.REGON; //REGON
                    worksheet.Cells[wiersz, kolumna++].Value = kh.NIP; //NIP
                    worksheet.Cells[wiersz, kolumna++].Value = kh.PodatnikVatUE.ToString(); //PodatnikVATUE
                    worksheet.Cells[wiersz, kolumna++].Value = kh.WlascicielPesel; //PESEL
                    worksheet.Cells[wiersz, kolumna++].Value = kh.WWW; //WWW
                    worksheet.Cells[wiersz, kolumna++].Value = kh.GaduGadu; //GaduGadu
                    worksheet.Cells[wiersz, kolumna++].Value = kh.Skype; //Skype
                    worksheet.Cells[wiersz, kolumna++].Value = kh.Email; //Email
                    worksheet.Cells[wiersz, kolumna++].Value = kh.CentrumKart.ToString(); //CentrumAutorKP
                    worksheet.Cells[wiersz, kolumna++].Value = kh.CentrumRat.ToString(); //CentrumObslRK
                    worksheet.Cells[wiersz, kolumna++].Value = kh.OdbiorcaDetaliczny.ToString(); //OdbiorcaDetaliczny
                    worksheet.Cells[wiersz, kolumna++].Value = kh.AdrDostKodPocztowy; //AdrDostKodPocztowy
                    worksheet.Cells[wiersz, kolumna++].Value = kh.AdrDostMiejscowosc; //AdrDostMiejscowość
                    worksheet.Cells[wiersz, kolumna++].Value = kh.AdrDostNazwa; //AdrDostNazwa
                    worksheet.Cells[wiersz, kolumna++].Value = kh.AdrDostNrDomu; //AdrDostNrDomu 
                    worksheet.Cells[wiersz, kolumna++].Value = kh.AdrDostNrLokalu; //AdrDostNrLokalu
                    //AdrDostPanstwo
                    try
                    {
                        // The delivery address reuses the same country and province lookups as the
                        // main address, each in its own try so one failure does not blank the
                        // other.
                        if (!DBNull.Value.Equals(kh.AdrDostPanstwo)) { worksheet.Cells[wiersz, kolumna].Value = getPanstwoNazwa(kh.AdrDostPanstwo); }
                    }
                    catch (Exception ex_AdrDostPanstwo)
                    {
                        ListBoxSendError(kh.Symbol, "Błąd przy pobieraniu państwa (adresu dostawy): " + ex_AdrDostPanstwo.Message);
                    }
                    kolumna++;
                    worksheet.Cells[wiersz, kolumna++].Value = kh.AdrDostUlica; //AdrDostUlica
                    //AdrDostWojewodztwo
                    try
                    {
                        if (!DBNull.Value.Equals(kh.AdrDostWojewodztwo)) worksheet.Cells[wiersz, kolumna].Value = getWojewodztwoNazwa(kh.AdrDostWojewodztwo);
                    }
                    catch (Exception ex_AdrDostWoje)
                    {
                        ListBoxSendError(kh.Symbol, "Błąd przy pobieraniu województwa (adresu dostawy): " + ex_AdrDostWoje.Message);
                    }
                    kolumna++;

                    // The Crm* properties fill the AdrKoresp* columns, the correspondence address,
                    // in header order.
                    worksheet.Cells[wiersz, kolumna++].Value = kh.CrmKodPocztowy;
                    worksheet.Cells[wiersz, kolumna++].Value = kh.CrmMiejscowosc;
                    worksheet.Cells[wiersz, kolumna++].Value = kh.CrmNazwa;
                    worksheet.Cells[wiersz, kolumna++].Value = kh.CrmNrDomu;
                    worksheet.Cells[wiersz, kolumna++].Value = kh.CrmNrLokalu;
                    //CrmPanstwo
                    try
                    {
                        if (!DBNull.Value.Equals(kh.CrmPanstwo)) worksheet.Cells[wiersz, kolumna].Value = getPanstwoNazwa(kh.CrmPanstwo);
                    }
                    catch (Exception ex_CrmPanstwo)
                    {
                        ListBoxSendError(kh.Symbol, "Błąd przy pobieraniu państwa (adresu korespondencji): " + ex_CrmPanstwo.Message);
                    }
                    kolumna++;
                    worksheet.Cells[wiersz, kolumna++].Value = kh.CrmRodzajKontaktu;
                    worksheet.Cells[wiersz, kolumna++].Value = kh.CrmUlica;
                    //CrmWojewodztwo
                    try
                    {
                        if (!DBNull.Value.Equals(kh.CrmWojewodztwo)) worksheet.Cells[wiersz, kolumna].Value = getWojewodztwoNazwa(kh.CrmWojewodztwo);
                    }
                    catch (Exception ex_CrmWoje)
                    {
                        ListBoxSendError(kh.Symbol, "Błąd przy pobieraniu województwa (adresu korespondencji): " + ex_CrmWoje.Message);
                    }
                    kolumna++;
                    //PoziomCenPrzySprzedazy
                    if (!DBNull.Value.Equals(kh.PoziomCenPrzySprzedazyId))
                    {
                        // A Towar from TowaryManager.DodajTowar is used only to scan its Ceny
                        // list. The entry whose Id equals the contractor's price level supplies
                        // the name, and if none matches the cell stays empty.
                        try
                        {
                            Towar t = sub.TowaryManager.DodajTowar();
                            foreach (TwCena tc in t.Ceny)
                            {
                                if (tc.Id == kh.PoziomCenPrzySprzedazyId) worksheet.Cells[wiersz, kolumna].Value = tc.Nazwa;
                            }
                            t.Zamknij();
                        }
                        catch (Exception ex_PoziomCenPrzySprzedazy)
                        {
                            ListBoxSendError(kh.Symbol, "Błąd przy pobieraniu poziomu sprzedaży: " + ex_PoziomCenPrzySprzedazy.Message);
                        }
                    }
                    kolumna++;
                    worksheet.Cells[wiersz, kolumna++].Value = kh.WlascicielDowodNumer;
                    worksheet.Cells[wiersz, kolumna++].Value = kh.WlascicielDowodDataWydania.ToString();
                    worksheet.Cells[wiersz, kolumna++].Value = kh.WlascicielDowodOrganWydajacy;
                    // When Upowaznienie is false, the three authorisation columns are skipped as a
                    // block. They stay empty, and StatusAkcyzowy still lands under its own header.
                    if (kh.Upowaznienie)
                    {
                        worksheet.Cells[wiersz, kolumna++].Value = kh.Upowaznienie.ToString();
                        worksheet.Cells[wiersz, kolumna++].Value = kh.UpowaznienieOd.ToString();
                        worksheet.Cells[wiersz, kolumna++].Value = kh.UpowaznienieOsoba;
                    }
                    else
                    {
                        kolumna += 3;
                    }
                    worksheet.Cells[wiersz, kolumna++].Value = kh.StatusAkcyzowy;
                    worksheet.Cells[wiersz, kolumna++].Value = kh.PodatekAkcyzowy;
                    worksheet.Cells[wiersz, kolumna++].Value = kh.MetodaKasowa.ToString();
                    worksheet.Cells[wiersz, kolumna++].Value = kh.EFakturyZgoda.ToString();
                    worksheet.Cells[wiersz, kolumna++].Value = kh.EFakturyData.ToString();
                    worksheet.Cells[wiersz, kolumna++].Value = kh.OpiekunId;
                    worksheet.Cells[wiersz, kolumna++].Value = kh.CrmRodzajKontaktu;
                    worksheet.Cells[wiersz, kolumna++].Value = kh.Powitanie;
                    worksheet.Cells[wiersz, kolumna++].Value = kh.ZrodloPozyskaniaId;
                    worksheet.Cells[wiersz, kolumna++].Value = kh.DataPozyskania.ToString();
                    worksheet.Cells[wiersz, kolumna++].Value = kh.CrmZgodaOsobowe.ToString();
                    worksheet.Cells[wiersz, kolumna++].Value = kh.CrmZgodaMarketing.ToString();
                    worksheet.Cells[wiersz, kolumna++].Value = kh.CrmZgodaEmail.ToString();
                    worksheet.Cells[wiersz, kolumna++].Value = kh.LiczbaPracownikow;
                    worksheet.Cells[wiersz, kolumna++].Value = kh.GotowkaProcent;
                    worksheet.Cells[wiersz, kolumna++].Value = kh.KartaPlatniczaProcent;
                    worksheet.Cells[wiersz, kolumna++].Value = kh.KredytRatalnyProcent;
                    worksheet.Cells[wiersz, kolumna++].Value = kh.PrzelewProcent;
                    worksheet.Cells[wiersz, kolumna++].Value = kh.KredytKupiecki.ToString();
                    worksheet.Cells[wiersz, kolumna++].Value = kh.KredytKupieckiProcent;
                    worksheet.Cells[wiersz, kolumna++].Value = kh.KredytMaksLiczbaDokumentow;
                    worksheet.Cells[wiersz, kolumna++].Value = kh.KredytMaksWartoscDokumentu;
                    worksheet.Cells[wiersz, kolumna++].Value = kh.KredytMaksWartosc;
                    worksheet.Cells[wiersz, kolumna++].Value = kh.KredytMaksLiczbaDniSpoznienia;
                    //Grupa
                    try
                    {
                        // Group and industry names follow the same pattern: skip on DBNull, log on
                        // failure, and advance the column in every case.
                        if (!DBNull.Value.Equals(kh.GrupaId)) worksheet.Cells[wiersz, kolumna].Value = getGrupaKhNazwa(kh.GrupaId);
                    }
                    catch (Exception ex_Grupa)
                    {
                        ListBoxSendError(kh.Symbol, "Błąd przy pobieraniu grupy: " + ex_Grupa.Message);
                    }
                    kolumna++;
                    //Branża
                    try
                    {
                        if (!DBNull.Value.Equals(kh.BranzaId)) worksheet.Cells[wiersz, kolumna].Value = getBranzaNazwa(kh.BranzaId);
                    }
                    catch (Exception ex_Branza)
                    {
                        ListBoxSendError(kh.Symbol, "Błąd przy pobieraniu branży: " + ex_Branza.Message);
                    }
                    kolumna++;
                    worksheet.Cells[wiersz, kolumna++].Value = kh.Uwagi;
                    worksheet.Cells[wiersz, kolumna++].Value = kh.DataOkolicznosciowa.ToString();
                    worksheet.Cells[wiersz, kolumna++].Value = kh.Pole1;
                    worksheet.Cells[wiersz, kolumna++].Value = kh.Pole2;
                    worksheet.Cells[wiersz, kolumna++].Value = kh.Pole3;
                    worksheet.Cells[wiersz, kolumna++].Value = kh.Pole4;
                    worksheet.Cells[wiersz, kolumna++].Value = kh.Pole5;
                    worksheet.Cells[wiersz, kolumna++].Value = kh.Pole6;
                    worksheet.Cells[wiersz, kolumna++].Value = kh.Pole7;
                    worksheet.Cells[wiersz, kolumna++].Value = kh.Pole8;

                    // pi counts the employees actually written so the padding loop can skip the
                    // unused employee columns. For example, with ileMaxPracownikow 3 and two
                    // employees, one column is skipped, and the phones start in the same column
                    // for every contractor.
                    int pi = 0;
                    //dane pracowników
                    foreach (KhPracownik pracownik in kh.Pracownicy)
                    {
                        try
                        {
                            worksheet.Cells[wiersz, kolumna++].Value = pracownik.Imie + " " + pracownik.Nazwisko;
                            pi++;
                        }
                        catch (Exception ex_PraIm)
                        {
                            ListBoxSendError(kh.Symbol, "Błąd przy pobieraniu pracownika: " + ex_PraIm.Message);
                        }
                    }
                    // A contractor with more employees than ileMaxPracownikow makes the bound
                    // negative, so no padding is added and that row's later columns shift right.
                    for (int i = 0; i < (ileMaxPracownikow - pi); i++)
                    {
                        kolumna++;
                    }
                    //dane telefonów
                    int ti = 0;
                    // ti does for phones what pi does for employees, so feature columns always
                    // begin after ileMaxTelefonow phone columns.
                    foreach (KhTelefon telefon in kh.Telefony)
                    {
                        try
                        {
                            worksheet.Cells[wiersz, kolumna++].Value = telefon.Numer;
                            ti++;

                        }
                        catch (Exception ex_Telefon)
                        {
                            ListBoxSendError(kh.Symbol, "Błąd przy pobieraniu telefonu: " + ex_Telefon.Message);
                        }
                    }
                    for (int i = 0; i < (ileMaxTelefonow - ti); i++)
                    {
                        kolumna++;
                    }



                    //dane cech
                    int ci = 1;
                    // Feature columns have no fixed header, so each feature writes its own header
                    // in row 1, numbered from 1 for each contractor. A contractor with more
                    // features overwrites earlier headers with the same text and adds new ones, so
                    // the header row grows to the largest feature count seen. Features are the
                    // last columns, so they need no padding.
                    foreach (KhCecha cecha in kh.Cechy)
                    {
                        try
                        {
                            worksheet.Cells[1, kolumna].Value = "Cecha " + (ci++).ToString();
                            // The feature name comes from sl_CechaKh by the feature's id, one
                            // query per feature.
                            worksheet.Cells[wiersz, kolumna++].Value = getCechaKhNazwa(cecha.Id);
                        }
                        catch (Exception ex_Cecha)
                        {
                            ListBoxSendError(kh.Symbol, "Błąd przy pobieraniu cechy: " + ex_Cecha.Message);
                        }
                    }

                }
                catch (Exception ex_Kh)
                {
                    // An error outside the per-field tries abandons the rest of the row. The row
                    // number still advances below, so the partly filled row stays in the sheet.
                    ListBoxSendError(kh.Symbol, "Błąd przy pobieraniu kontrahenta " + kh.Symbol + ": " + ex_Kh.Message);
                }
                finally
                {
                    // Each contractor object is closed after its row, whether the row succeeded or
                    // failed. An error from closing is ignored so the loop continues.
                    try { kh.Zamknij(); } catch { }
                }

                wiersz++;

                // This is rows done over rows selected. For example, with 4 selected, after the
                // second row wiersz is 4, so (4 - 2) / 4 = 0.5 and 50 is reported. Decimal
                // division keeps the fraction before it is scaled, and an empty selection never
                // enters the loop, so the divisor is never zero here.
                procent = (decimal)(wiersz - 2) / zaznaczoneCount;
                backgroundWorker1.ReportProgress(decimal.ToInt32(procent * 100));
            }
        }
    }
}
