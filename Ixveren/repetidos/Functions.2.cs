/*
 * Static helpers for a WinForms command-line tool: string equality that ignores case under the
 * current culture, finding where an argument sits in the process command line, a single ICMP ping,
 * information and yes/no message boxes, and integer parsing with a fallback value. getidxParam is
 * built on comparaStr, so argument lookup is case-insensitive as well.
 */
using System;
using System.Windows.Forms;
using System.Linq;

namespace Ixveren
{
      public static class Functions
     {
          public static bool comparaStr(string strComp, string strOrig)
          {
               return String.Equals(strComp, strOrig, StringComparison.CurrentCultureIgnoreCase);
          }

          /// <summary>
          /// Index 0 of GetCommandLineArgs is the program path, so a real argument is found at 1 or
          /// higher; the first match wins, and -1 means the argument is absent.
          /// </summary>
          public static int getidxParam(string p)
          {

               String[] startParams = Environment.GetCommandLineArgs();
               for (int i = 0; i <= startParams.Length -1; i++)
               {
                    if (Functions.comparaStr(startParams[i], p))
                    {
                         return i;
                    }
               }
               return -1;
          }

          /// <summary>
          /// Sends one ping with the default timeout. Any exception, such as a host name that
          /// cannot be resolved, gives false, as does any status other than Success.
          /// </summary>
          public static Boolean PingHost(string h)
          {
               try
               {
                    System.Net.NetworkInformation.Ping p = new System.Net.NetworkInformation.Ping();
                    System.Net.NetworkInformation.PingReply r;
                    r = p.Send(h);
                    p.Dispose();
                    return r.Status.ToString().Equals("Success");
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

          public static bool Pergunta(string msg)
          {
               DialogResult dr = MessageBox.Show(msg, "Atenção", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
               // True only when the user picks Yes; closing the box gives No.
               return Equals(dr, DialogResult.Yes);
          }

          public static int StrToIntDef(string s, int @default)
          {
               int result;
               if (int.TryParse(s, out result))
                    return result;
               return @default;
          }
          
     }
}
