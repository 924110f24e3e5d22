// Stand-in for ADODB, Microsoft's COM data library, which can't be had here. Only the members that
// SGT_Eksport_Kh calls. The queries run on MariaDB through MySqlConnector and stay as they are
// written for SQL Server: "SELECT TOP n ..." runs as "SELECT ... LIMIT n"; a whole number that fits
// in an int comes back as an int (COUNT is an int on SQL Server, a BIGINT on MariaDB); NULL comes
// back as DBNull. Rows are read at Open (a client cursor).
using MySqlConnector;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace ADODB
{
    public enum CursorLocationEnum { adUseServer = 2, adUseClient = 3 }
    public enum CursorTypeEnum { adOpenForwardOnly = 0 }
    public enum LockTypeEnum { adLockReadOnly = 1 }

    public class Connection
    {
        private readonly MySqlConnection polaczenie;

        internal Connection(MySqlConnection polaczenie)
        {
            this.polaczenie = polaczenie;
        }

        /// <summary>Runs a query and gives its rows, each a map from column name to value.</summary>
        internal List<Dictionary<string, object>> Wykonaj(string sql, params MySqlParameter[] parametry)
        {
            var wiersze = new List<Dictionary<string, object>>();
            using (var polecenie = new MySqlCommand(sql, polaczenie))
            {
                polecenie.Parameters.AddRange(parametry);
                using (var czytnik = polecenie.ExecuteReader())
                {
                    while (czytnik.Read())
                    {
                        var wiersz = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                        for (int i = 0; i < czytnik.FieldCount; i++)
                        {
                            object wartosc = czytnik.GetValue(i);
                            if (wartosc is long liczba && liczba >= int.MinValue && liczba <= int.MaxValue)
                            {
                                wartosc = (int)liczba;
                            }
                            wiersz[czytnik.GetName(i)] = wartosc;
                        }
                        wiersze.Add(wiersz);
                    }
                }
            }
            return wiersze;
        }

        internal void Zamknij()
        {
            polaczenie.Close();
        }
    }

    public class Recordset
    {
        private static readonly Regex Top = new Regex(@"^\s*SELECT\s+TOP\s+(\d+)\s+(.*?)\s*;?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        private List<Dictionary<string, object>> wiersze;

        public CursorLocationEnum CursorLocation { get; set; }

        public void Open(string zapytanie, Connection polaczenie, CursorTypeEnum typKursora, LockTypeEnum blokada, int opcje)
        {
            Match top = Top.Match(zapytanie);
            if (top.Success)
            {
                zapytanie = "SELECT " + top.Groups[2].Value + " LIMIT " + top.Groups[1].Value;
            }
            wiersze = polaczenie.Wykonaj(zapytanie);
        }

        public bool EOF => wiersze.Count == 0;

        public Fields Fields => new Fields(wiersze[0]);

        public void Close()
        {
            wiersze = null;
        }
    }

    public class Fields
    {
        private readonly Dictionary<string, object> wiersz;

        internal Fields(Dictionary<string, object> wiersz)
        {
            this.wiersz = wiersz;
        }

        public Field this[string nazwa] => new Field(wiersz[nazwa]);
    }

    public class Field
    {
        internal Field(object wartosc)
        {
            Value = wartosc;
        }

        public object Value { get; }
    }
}
