// Stand-in for ApiNexoDodatki, the maker's licence and usage-log service library, which can't be had
// here. Only the members that SGT_Eksport_Kh calls. The licence server's stand-in always refuses;
// there is no internet, so the public IP is this machine's own address and the usage log goes to
// standard output.
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace ApiNexoDodatki
{
    public class DaneProgramu
    {
        public string Symbol { get; set; }
        public string Wersja { get; set; }
        public string Nazwa { get; set; }
    }

    public class Licencja
    {
        public string Klucz { get; set; }
        public DateTime WaznaDo { get; set; }
        public DateTime DataDzis { get; set; }
        public bool Zablokowana { get; set; }
    }

    public static class ApiZenrilor
    {
        /// <summary>Always a refusal: a licence with no key, whatever the NIP, key or date.</summary>
        public static Licencja PobierzLicencje(string nip, string symbol)
        {
            return new Licencja { DataDzis = DateTime.Today };
        }

        /// <summary>This machine's own IPv4 address; the loopback one when it has no other.</summary>
        public static string GetPublicIP()
        {
            try
            {
                IPAddress adres = Dns.GetHostAddresses(Dns.GetHostName()).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
                if (adres != null)
                {
                    return adres.ToString();
                }
            }
            catch (SocketException)
            {
            }
            return IPAddress.Loopback.ToString();
        }

        /// <summary>The NIP with dashes and spaces removed.</summary>
        public static string FormatujNip(string nip)
        {
            return nip.Replace("-", string.Empty).Replace(" ", string.Empty);
        }

        public static void WyslijLog(string symbol, string nip, string wersja, string ip, string host, string podmiot)
        {
            Console.WriteLine("WyslijLog: symbol=" + symbol + "; nip=" + nip + "; wersja=" + wersja + "; ip=" + ip + "; host=" + host + "; podmiot=" + podmiot);
        }
    }
}
