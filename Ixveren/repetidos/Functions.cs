/*
 * Static helpers for the forms: a case-insensitive string comparison under the current culture,
 * finding a command-line argument's position, a ping reachability check, Yes/No and information
 * message boxes, and integer parsing with a fallback value.
 */
using System;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using System.Linq;

namespace Ixveren
{
    public static class Functions
    {
        public static bool comparaStr(string strComp, string strOrig)
        {
            return string.Equals(strComp, strOrig, StringComparison.CurrentCultureIgnoreCase);
        }
        /// <summary>
        /// Returns the index of the first argument equal to p (ignoring case), or -1 if none
        /// matches. Index 0 from GetCommandLineArgs is the program path, so real options start at
        /// 1.
        /// </summary>
        public static int getidxParam(string p)
        {
            string[] commLine = System.Environment.GetCommandLineArgs();
            for (int i = 0; i <= commLine.Count() - 1; i++)
                if (comparaStr(commLine[i], p))
                    return i;
            return -1;
        }

        /// <summary>
        /// Any exception, such as an unknown host name, gives false. Only a reply whose status text
        /// is "Success" gives true.
        /// </summary>
        public static bool PingHost(string h)
        {
            try
            {
                Ping p = new Ping();
                PingReply r = p.Send(h);
                p.Dispose();
                return r.Status.ToString().Equals("Success");
            }
            catch
            {
                return false;
            }
        }

        public static void Informa(string msg) {
            MessageBox.Show(msg, "Informação", MessageBoxButtons.OK, MessageBoxIcon.Information);

        }

        public static bool Pergunta(string msg) {
            DialogResult dialogResult = MessageBox.Show(msg, "Atenção", MessageBoxButtons.YesNo,MessageBoxIcon.Question);
            return object.Equals(dialogResult, DialogResult.Yes);
        }

        /// <summary>
        /// Returns the fallback on any text int.TryParse rejects, e.g. "12a", "" or null.
        /// </summary>
        public static int StrToIntDef(string s, int @default)
        {
            int result;
            if (int.TryParse(s, out result))
                return result;
            else
                return @default;
        }
	}
}
