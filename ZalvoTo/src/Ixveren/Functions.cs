/*
 * Static helpers for a Windows Forms program that keep no state between calls. They cover
 * message-box prompts, lenient parsing that falls back to a caller's default, lookups over
 * command-line arguments and ListView items, and small utilities for ping, images and object
 * comparison. getidxParam relies on comparaStr's culture-aware, case-insensitive match, and
 * ButtonsEnDe walks the control tree recursively.
 */
using System;
using System.Linq;
using System.IO;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Drawing;

namespace Ixveren
{
    public static class Functions
    {


        public static bool comparaStr(string strComp, string strOrig)
        {
            return string.Equals(strComp, strOrig, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Returns the position of p among the raw command-line arguments, matched ignoring case,
        /// or -1 if it is absent. Index 0 is the executable path, so a switch is normally found at
        /// 1 or above; for example, args {app.exe, /DEBUG} with p "/debug" give 1.
        /// </summary>
        public static int getidxParam(string p)
        {
            string[] args = Environment.GetCommandLineArgs();
            for (int i = 0; i <= (args.Count() - 1); i++)
            {
                if (Functions.comparaStr(args[i], p))
                {
                    return i;
                }

            }
            return -1;
        }



        /// <summary>
        /// Sends one ICMP echo with the default timeout. Any exception, such as an unresolvable or
        /// null host, is reported as false instead of being thrown.
        /// </summary>
        public static bool PingHost(string h)
        {
            try
            {
                Ping ping = new Ping();
                PingReply rep = ping.Send(h);
                ping.Dispose();
                // Compares the status name, so only IPStatus.Success counts as reachable; timeouts
                // and unreachable replies give false.
                return rep.Status.ToString().Equals("Success");
            }
            catch
            {
                return false;
            }
        }


        public static void Informa(string msg)
        {
            MessageBox.Show(msg, "Informação", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Uses the same caption as Informa; only the error icon differs.
        /// </summary>
        public static void InformaErro(string msg)
        {
            MessageBox.Show(msg, "Informação", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }


        public static bool Pergunta(string msg)
        {

            DialogResult rr = MessageBox.Show(msg, "Atenção", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            return object.Equals(rr,DialogResult.Yes);
  
        }

        /// <summary>
        /// Like Pergunta, but with a warning icon and No (Button2) as the default button, so
        /// pressing Enter declines.
        /// </summary>
        public static bool PerguntaW(string msg)
        {

            DialogResult rr = MessageBox.Show(msg, "Atenção", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
            return object.Equals(rr, DialogResult.Yes);

        }

        public static int StrToIntDef(string s, int @default)
        {
            int result;
            if (int.TryParse(s, out result)) return result;
            return @default;
        }


        /// <summary>
        /// This overload parses a date with the current culture rather than an int. The nullable
        /// default lets callers get null back for blank or malformed text.
        /// </summary>
        public static DateTime? StrToIntDef(string s, DateTime? @default)
        {
            DateTime result;
            if (DateTime.TryParse(s, out result)) return result;
            return @default;
        }




        /// <summary>
        /// Copies the blob into a memory stream and decodes it with color correction off (the false
        /// argument). The blob must hold a complete image in a format GDI+ can read, or the Bitmap
        /// constructor throws.
        /// </summary>
        public static Bitmap ByteToImage(byte[] blob)
        {
            MemoryStream mStream = new MemoryStream();
            mStream.Write(blob, 0, blob.Length);
            Bitmap bm = new Bitmap(mStream, false);
            mStream.Dispose();
            return bm;
        }


        /// <summary>
        /// Shallow comparison: two nulls are equal, while one null or differing runtime types are
        /// not. Otherwise every public property must give the same ToString text, with null read as
        /// an empty string, so a property that is null on one side and "" on the other still
        /// compares equal.
        /// </summary>
        public static bool Equal(object a, object b)
        {
            if (a == null && b == null) return true;
            if (a == null || b == null) return false;
            if (a.GetType() != b.GetType()) return false;
            var properties = a.GetType().GetProperties();
            foreach (var property in properties)
            {
                object aV = property.GetValue(a) ?? string.Empty;
                object bV = property.GetValue(b) ?? string.Empty;
                if (aV.ToString() != bV.ToString())
                    return false;
            }
            return true;
        }






        /// <summary>
        /// Linear search that returns the first item whose subitem at column matches s exactly
        /// (case-sensitive), or null if none does. Column 0 is the item's own text, and every item
        /// needs at least column+1 subitems or the indexing throws.
        /// </summary>
        public static ListViewItem ListViewLocate(ListView lstView, int column, string s)
        {
            foreach (ListViewItem lvi in lstView.Items)
            {
                var lsb = lvi.SubItems[column];
                if (lsb.Text == s)
                {
                    return lvi;
                }
            }
            return null;
        }

        /// <summary>
        /// Recurses depth-first through every descendant of con and sets Enabled only on Buttons,
        /// including con itself if it is one; other controls keep their current state.
        /// </summary>
        public static void ButtonsEnDe(Control con,bool estado) 
        {
            
            foreach (Control c in con.Controls)
            {
                 ButtonsEnDe(c,estado);
            }
            var control = con as Button;

            if (control != null)
            {
                con.Enabled = estado;
            }


        }

       
    }
}
