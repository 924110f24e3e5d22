/*
 * Starts the Windows Forms application. The first command-line argument becomes the nip and the
 * second becomes the key stored in zensatia.UstawieniaGlobalne, both defaulting to "demo". The
 * licence check on the nip decides whether Form1 opens in demo or full mode.
 */
using System;
using System.Windows.Forms;

namespace SGT_Eksport_Kh
{
    public delegate void ListBoxUpdate(string symbol, string blad);

    static class Program
    {
        /// <summary>
        /// SGT_Eksport_Kh.exe [NIP KLUCZ]; without arguments both are "demo". Only a valid licence
        /// starts the full mode.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            string nip = args.Length > 0 ? args[0] : "demo";
            // The key is kept in global settings rather than passed to the licence check on the
            // next line.
            zensatia.UstawieniaGlobalne.PodanyKlucz = args.Length > 1 ? args[1] : "demo";
            // A failed check gives demo mode; only a valid licence gives full mode.
            bool demo = !zensatia.UstawieniaGlobalne.CzyWaznaLicencja(nip);

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Form1 form;
            // If the form's constructor throws, the error is shown and Main returns without
            // starting the message loop.
            try
            {
                form = new Form1(demo, nip);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            Application.Run(form);
        }
    }
}
