/*
 * Holds the add-in's static settings and checks its license online. Pobierz_DaneDodatku fills in
 * the identifying data, and CzyWaznaLicencja uses its symbol to fetch the license, comparing it
 * with the key stored earlier in PodanyKlucz.
 */
using ApiNexoDodatki;

namespace zensatia
{
    public static class UstawieniaGlobalne
    {
        public static readonly string Wersja = "1.1.2";
        /// <summary>
        /// One shared instance, overwritten on every Pobierz_DaneDodatku call, so all callers get
        /// the same object.
        /// </summary>
        static DaneProgramu DaneDodatku = new DaneProgramu();
        /// <summary>
        /// Must be set before CzyWaznaLicencja runs; the empty default never passes, because empty
        /// license keys are rejected.
        /// </summary>
        public static string PodanyKlucz = "";
        public static string[] InfoOWersji;

        public static DaneProgramu Pobierz_DaneDodatku()
        {
            DaneDodatku.Symbol = "expKH_GT";
            DaneDodatku.Wersja = Wersja;
            DaneDodatku.Nazwa = "Subiekt GT - Eksporter kontrahentów do Excela";
            return DaneDodatku;
        }

        /// <summary>
        /// Returns false for "demo", for any exception thrown during the fetch, or for a key that
        /// doesn't match, has expired or is blocked.
        /// </summary>
        public static bool CzyWaznaLicencja(string nip)
        {
            bool output = false;

            try
            {
                if (nip != "demo")
                {
                    DaneProgramu program = Pobierz_DaneDodatku();
                    if (program != null)
                    {
                        // pobranie licencji
                        Licencja licencja = ApiZenrilor.PobierzLicencje(nip, program.Symbol);
                        // sprawdzenie ważności licencji
                        if (licencja.Klucz != null && licencja.Klucz != "" && licencja.Klucz == PodanyKlucz && licencja.WaznaDo >= licencja.DataDzis)
                        {
                            if (!licencja.Zablokowana)
                                output = true;
                            else // licencja zablokowana
                                output = false;
                        }
                    }
                }
            }
            catch
            {
                //ignoruj
            }
            return output;
        }

        public static readonly string LinkPobierz = "https://www.dodatki-sklep.example/moduly/gt/eksporter_kontrahentow.html#pobieranie";
        public static readonly string LinkKup = "https://www.dodatki-sklep.example/moduly/gt/eksporter_kontrahentow.html#kup";
    }
}
