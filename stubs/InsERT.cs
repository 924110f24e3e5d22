// Stand-in for InsERT, the object model of the Subiekt GT ERP: a host program, which can't be had
// here. Only the members that SGT_Eksport_Kh calls, read from the MariaDB database of baza.sql. No
// windows: Subiekt's contractor list takes every contractor as chosen, and the operator's password
// is not checked (sign-in is not rebuilt).
using MySqlConnector;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace InsERT
{
    /// <summary>
    /// GT.Uruchom builds a MySqlConnector connection string from its properties (the local socket
    /// as the current user, or the server and SQL login in mixed mode), opens it and wraps it in
    /// one ADODB.Connection, which Subiekt and both managers share and Subiekt.Zakoncz closes.
    /// Subiekt reads the company name and NIP from the first adr__Ewid row of address type 8, and
    /// leaves them null when there is none. The contractor list must have Wyswietl called before
    /// ZaznaczeniKontrahenci, or the iterator it gives is empty. Each Kontrahent loads its
    /// kh__Kontrahent row on the first property read, taking the property's own name as the column,
    /// and Single throws when its id has no row. Pracownicy, Telefony and Cechy run their query
    /// again on every read. DodajTowar likewise reads the price levels each time it is called.
    /// </summary>
    public enum ProduktEnum { gtaProduktSubiekt = 1 }
    public enum AutentykacjaEnum { gtaAutentykacjaWindows = 0, gtaAutentykacjaMieszana = 1 }

    public class GT
    {
        public ProduktEnum Produkt { get; set; }
        public string Serwer { get; set; }
        public string Baza { get; set; }
        public AutentykacjaEnum Autentykacja { get; set; }
        public string Uzytkownik { get; set; }
        public string UzytkownikHaslo { get; set; }
        public string Operator { get; set; }
        public string OperatorHaslo { get; set; }

        /// <summary>
        /// Connects to the database and gives the Subiekt object. With nothing set it takes what
        /// Subiekt would remember: the sample database on this machine, Windows mode. Windows mode
        /// logs in as the current user over MariaDB's local socket; mixed mode with the SQL login.
        /// </summary>
        public object Uruchom(int dopasujOperatora, int tryb)
        {
            var dane = new MySqlConnectionStringBuilder { Database = Baza ?? "sgt_przyklad", CharacterSet = "utf8mb4" };
            if (Autentykacja == AutentykacjaEnum.gtaAutentykacjaMieszana)
            {
                dane.Server = Serwer;
                dane.UserID = Uzytkownik;
                dane.Password = UzytkownikHaslo;
            }
            else
            {
                dane.Server = "/run/mysqld/mysqld.sock";
                dane.ConnectionProtocol = MySqlConnectionProtocol.UnixSocket;
                dane.UserID = Environment.UserName;
            }
            var polaczenie = new MySqlConnection(dane.ConnectionString);
            polaczenie.Open();
            return new Subiekt(new ADODB.Connection(polaczenie), Operator ?? "Szef");
        }
    }

    public class Subiekt
    {
        internal Subiekt(ADODB.Connection polaczenie, string operatorNazwa)
        {
            Baza = new Baza { Polaczenie = polaczenie };
            OperatorNazwa = operatorNazwa;
            DanePodmiotu = new DanePodmiotu();
            foreach (var wiersz in polaczenie.Wykonaj("SELECT adr_Nazwa, adr_NIP FROM adr__Ewid WHERE adr_TypAdresu = 8 LIMIT 1"))
            {
                DanePodmiotu.Nazwa = wiersz["adr_Nazwa"] as string;
                DanePodmiotu.NIP = wiersz["adr_NIP"] as string;
            }
            PodmiotNazwa = DanePodmiotu.Nazwa;
            KontrahenciManager = new KontrahenciManager(polaczenie);
            TowaryManager = new TowaryManager(polaczenie);
        }

        public Okno Okno { get; } = new Okno();
        public Baza Baza { get; }
        public string OperatorNazwa { get; }
        public DanePodmiotu DanePodmiotu { get; }
        public string PodmiotNazwa { get; }
        public string Wersja => "1.0 (zastępnik)";
        public KontrahenciManager KontrahenciManager { get; }
        public TowaryManager TowaryManager { get; }

        public void Zakoncz()
        {
            Baza.Polaczenie.Zamknij();
        }
    }

    public class Okno
    {
        public bool Widoczne { get; set; } = true;
    }

    public class Baza
    {
        public ADODB.Connection Polaczenie { get; internal set; }
    }

    public class DanePodmiotu
    {
        public string Nazwa { get; set; }
        public string NIP { get; set; }
    }

    /// <summary>The class the program creates when it connects; nothing calls a member of it.</summary>
    public class Dodatki
    {
    }

    public class KontrahenciManager
    {
        private readonly ADODB.Connection polaczenie;

        internal KontrahenciManager(ADODB.Connection polaczenie)
        {
            this.polaczenie = polaczenie;
        }

        /// <summary>Nothing to open: the list reads the contractors when it is shown.</summary>
        public void OtworzKolekcje()
        {
        }

        public KontrahenciLista Wybierz()
        {
            return new KontrahenciLista(polaczenie);
        }
    }

    public class KontrahenciLista
    {
        private readonly ADODB.Connection polaczenie;
        private List<int> zaznaczone = new List<int>();

        internal KontrahenciLista(ADODB.Connection polaczenie)
        {
            this.polaczenie = polaczenie;
        }

        public bool MultiSelekcja { get; set; }

        /// <summary>No list window here: every contractor, by symbol, is taken as chosen.</summary>
        public void Wyswietl()
        {
            zaznaczone = polaczenie.Wykonaj("SELECT kh_Id FROM kh__Kontrahent ORDER BY Symbol").Select(w => (int)w["kh_Id"]).ToList();
        }

        public Iterator ZaznaczeniKontrahenci()
        {
            return new Iterator(zaznaczone.Select(id => new Kontrahent(polaczenie, id)).ToList());
        }
    }

    public class Iterator : IEnumerable
    {
        private readonly List<Kontrahent> elementy;

        internal Iterator(List<Kontrahent> elementy)
        {
            this.elementy = elementy;
        }

        public int LiczbaElementow => elementy.Count;

        public IEnumerator GetEnumerator()
        {
            return elementy.GetEnumerator();
        }
    }

    /// <summary>
    /// A contractor, read from kh__Kontrahent, whose columns are named as the members. A NULL id
    /// gives 0 (no dictionary row has it), a NULL flag false, any other NULL a null.
    /// </summary>
    public class Kontrahent
    {
        private readonly ADODB.Connection polaczenie;
        private readonly int id;
        private Dictionary<string, object> wiersz;

        internal Kontrahent(ADODB.Connection polaczenie, int id)
        {
            this.polaczenie = polaczenie;
            this.id = id;
        }

        private MySqlParameter Id => new MySqlParameter("@id", id);

        private T Pole<T>([CallerMemberName] string kolumna = null)
        {
            if (wiersz == null)
            {
                wiersz = polaczenie.Wykonaj("SELECT * FROM kh__Kontrahent WHERE kh_Id = @id", Id).Single();
            }
            object wartosc = wiersz[kolumna];
            return wartosc is DBNull ? default(T) : (T)wartosc;
        }

        public string Symbol => Pole<string>();
        public string Nazwa => Pole<string>();
        public int RabatPrzySprzedazyId => Pole<int>();
        public bool Osoba => Pole<bool>();
        public string OsobaImie => Pole<string>();
        public string OsobaNazwisko => Pole<string>();
        public string NazwaPelna => Pole<string>();
        public string Ulica => Pole<string>();
        public string NrDomu => Pole<string>();
        public string NrLokalu => Pole<string>();
        public string KodPocztowy => Pole<string>();
        public string Miejscowosc => Pole<string>();
        public int Wojewodztwo => Pole<int>();
        public int Panstwo => Pole<int>();
        public string REGON => Pole<string>();
        public string NIP => Pole<string>();
        public bool PodatnikVatUE => Pole<bool>();
        public string WlascicielPesel => Pole<string>();
        public string WWW => Pole<string>();
        public string GaduGadu => Pole<string>();
        public string Skype => Pole<string>();
        public string Email => Pole<string>();
        public bool CentrumKart => Pole<bool>();
        public bool CentrumRat => Pole<bool>();
        public bool OdbiorcaDetaliczny => Pole<bool>();
        public string AdrDostKodPocztowy => Pole<string>();
        public string AdrDostMiejscowosc => Pole<string>();
        public string AdrDostNazwa => Pole<string>();
        public string AdrDostNrDomu => Pole<string>();
        public string AdrDostNrLokalu => Pole<string>();
        public int AdrDostPanstwo => Pole<int>();
        public string AdrDostUlica => Pole<string>();
        public int AdrDostWojewodztwo => Pole<int>();
        public string CrmKodPocztowy => Pole<string>();
        public string CrmMiejscowosc => Pole<string>();
        public string CrmNazwa => Pole<string>();
        public string CrmNrDomu => Pole<string>();
        public string CrmNrLokalu => Pole<string>();
        public int CrmPanstwo => Pole<int>();
        public int? CrmRodzajKontaktu => Pole<int?>();
        public string CrmUlica => Pole<string>();
        public int CrmWojewodztwo => Pole<int>();
        public int PoziomCenPrzySprzedazyId => Pole<int>();
        public string WlascicielDowodNumer => Pole<string>();
        public DateTime? WlascicielDowodDataWydania => Pole<DateTime?>();
        public string WlascicielDowodOrganWydajacy => Pole<string>();
        public bool Upowaznienie => Pole<bool>();
        public DateTime? UpowaznienieOd => Pole<DateTime?>();
        public string UpowaznienieOsoba => Pole<string>();
        public int? StatusAkcyzowy => Pole<int?>();
        public int? PodatekAkcyzowy => Pole<int?>();
        public bool MetodaKasowa => Pole<bool>();
        public bool EFakturyZgoda => Pole<bool>();
        public DateTime? EFakturyData => Pole<DateTime?>();
        public int? OpiekunId => Pole<int?>();
        public string Powitanie => Pole<string>();
        public int? ZrodloPozyskaniaId => Pole<int?>();
        public DateTime? DataPozyskania => Pole<DateTime?>();
        public bool CrmZgodaOsobowe => Pole<bool>();
        public bool CrmZgodaMarketing => Pole<bool>();
        public bool CrmZgodaEmail => Pole<bool>();
        public int? LiczbaPracownikow => Pole<int?>();
        public decimal? GotowkaProcent => Pole<decimal?>();
        public decimal? KartaPlatniczaProcent => Pole<decimal?>();
        public decimal? KredytRatalnyProcent => Pole<decimal?>();
        public decimal? PrzelewProcent => Pole<decimal?>();
        public bool KredytKupiecki => Pole<bool>();
        public decimal? KredytKupieckiProcent => Pole<decimal?>();
        public int? KredytMaksLiczbaDokumentow => Pole<int?>();
        public decimal? KredytMaksWartoscDokumentu => Pole<decimal?>();
        public decimal? KredytMaksWartosc => Pole<decimal?>();
        public int? KredytMaksLiczbaDniSpoznienia => Pole<int?>();
        public int GrupaId => Pole<int>();
        public int BranzaId => Pole<int>();
        public string Uwagi => Pole<string>();
        public DateTime? DataOkolicznosciowa => Pole<DateTime?>();
        public string Pole1 => Pole<string>();
        public string Pole2 => Pole<string>();
        public string Pole3 => Pole<string>();
        public string Pole4 => Pole<string>();
        public string Pole5 => Pole<string>();
        public string Pole6 => Pole<string>();
        public string Pole7 => Pole<string>();
        public string Pole8 => Pole<string>();

        public List<KhPracownik> Pracownicy => polaczenie.Wykonaj("SELECT pk_Imie, pk_Nazwisko FROM kh_Pracownik WHERE pk_IdKh = @id ORDER BY pk_Id", Id)
            .Select(w => new KhPracownik { Imie = w["pk_Imie"] as string, Nazwisko = w["pk_Nazwisko"] as string }).ToList();

        public List<KhTelefon> Telefony => polaczenie.Wykonaj("SELECT tel_Numer FROM tel__Ewid WHERE tel_IdAdresu = @id ORDER BY tel_Id", Id)
            .Select(w => new KhTelefon { Numer = w["tel_Numer"] as string }).ToList();

        public List<KhCecha> Cechy => polaczenie.Wykonaj("SELECT ck_IdCecha FROM kh_CechaKh WHERE ck_IdKh = @id ORDER BY ck_IdCecha", Id)
            .Select(w => new KhCecha { Id = (int)w["ck_IdCecha"] }).ToList();

        /// <summary>Nothing to release: the row was read whole.</summary>
        public void Zamknij()
        {
        }
    }

    public class KhPracownik
    {
        public string Imie { get; set; }
        public string Nazwisko { get; set; }
    }

    public class KhTelefon
    {
        public string Numer { get; set; }
    }

    public class KhCecha
    {
        public int Id { get; set; }
    }

    public class TowaryManager
    {
        private readonly ADODB.Connection polaczenie;

        internal TowaryManager(ADODB.Connection polaczenie)
        {
            this.polaczenie = polaczenie;
        }

        /// <summary>A new product, whose prices are the price levels kept in the database.</summary>
        public Towar DodajTowar()
        {
            return new Towar
            {
                Ceny = polaczenie.Wykonaj("SELECT pc_Id, pc_Nazwa FROM tw_PoziomCen ORDER BY pc_Id")
                    .Select(w => new TwCena { Id = (int)w["pc_Id"], Nazwa = w["pc_Nazwa"] as string }).ToList()
            };
        }
    }

    public class Towar
    {
        public List<TwCena> Ceny { get; internal set; }

        /// <summary>The new product is never saved, so closing it leaves nothing behind.</summary>
        public void Zamknij()
        {
        }
    }

    public class TwCena
    {
        public int Id { get; set; }
        public string Nazwa { get; set; }
    }
}
