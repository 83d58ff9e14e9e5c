/*
 * Static helpers for a WinForms program: command-line lookup, host ping, message boxes, parsing
 * with fallbacks, bitmap loading from bytes, ListView search and bulk button toggling. Each method
 * stands alone; only getidxParam builds on comparaStr, for its case-insensitive match.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Net.NetworkInformation;

namespace IxverenREP3 {
	public static class Functions {
		public static bool comparaStr(String strComp, String strOrig) {
			return String.Equals(strComp, strOrig, StringComparison.CurrentCultureIgnoreCase);
		}

		/// <summary>
		/// Scans every argument, including index 0 (the program path), and returns the first
		/// case-insensitive match's position, or -1 if none matches.
		/// </summary>
		public static int getidxParam(String p) {
			String[] Parametros = Environment.GetCommandLineArgs();

			for (int i = 0; i <= Parametros.Count() - 1; i++) {
				if (comparaStr(Parametros[i], p)) {
					return i;
				}
			}

			return -1;
		}

		public static bool PingHost(string h) {
			// Any exception, such as an unresolvable host name, yields false instead of
			// propagating.
			try {
				Ping pingSender = new Ping();
				PingReply reply = pingSender.Send(h);
				pingSender.Dispose();
				return reply.Status.ToString().Equals("Success");
			} catch {
				return false;
			}
		}

		public static void Informa(string msg) {
			MessageBox.Show(msg, "Informação", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		public static void InformaErro(string msg) {
			MessageBox.Show(msg, "Informação", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		public static bool Pergunta(string msg) {
			DialogResult result = MessageBox.Show(msg, "Atenção", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
			return Equals(result, DialogResult.Yes);
		}


		public static int StrToIntDef(string s, int @default) {
			int result;
			return int.TryParse(s, out result) ? result : @default;
		}

		/// <summary>
		/// Returns the parsed date, or the given default, which may be null, when the text is not a
		/// date.
		/// </summary>
		public static DateTime? StrToIntDef(string s, DateTime? @default) {
			DateTime result;
			return DateTime.TryParse(s, out result) ? result : @default;
		}


		public static System.Drawing.Bitmap ByteToImage(byte[] blob) {
			MemoryStream mStream = new MemoryStream();
			mStream.Write(blob, 0, blob.Length);
			Bitmap Imagem = new Bitmap(mStream, false);
			// The stream stays open: the bitmap reads from it for as long as it lives.
			return Imagem;
		}

		public static ListViewItem ListViewLocate(ListView lstView, int column, string s) {
			foreach (ListViewItem itm in lstView.Items) {
				// Matching is exact and case-sensitive; the first matching row is returned.
				ListViewItem.ListViewSubItem sub = itm.SubItems[column];
				if (sub.Text == s) {
					return itm;
				}
			}
			return null;
		}

		public static void ButtonsEnDe(Control con, bool estado) {
			foreach (Control c in con.Controls) {
				//se tiver sub controles faz recursividade para chamar esta função
				ButtonsEnDe(c, estado);
			}

			// Children are handled before the control itself, which is switched only when it is a
			// Button, so panels and forms keep their own Enabled state.
			Button btn = con as Button;
			if (btn != null) {
				//se encontrou um botão troca o estado
				con.Enabled = estado;
			}
		}
	} //end of static class
}
