using System;
using System.Net;

namespace Melvefen
{
	public static class ColetorMelvefen
	{
		/// <summary>
		/// Returns {status, data}: status is "OK" with the records in element 1, or an error
		/// message with element 1 empty.
		/// </summary>
		public static string[] getAFDParcial (string strIPREP, int inTimeout)
		{
			string[] varRetorno = { "OK", "" };

			try {
				WebRequest MyrequestFunc = WebRequest.Create ("http://" + strIPREP + "/down_afd_parcial.cgi");

				MyrequestFunc.Credentials = new NetworkCredential ("admin", "<password>");
				// Timeout is given in seconds; WebRequest expects milliseconds.
				MyrequestFunc.Timeout = inTimeout * 1000;

				WebResponse MyresponseFunc = MyrequestFunc.GetResponse ();
				System.IO.Stream MydataStreamFunc = MyresponseFunc.GetResponseStream ();

				System.IO.StreamReader MyreaderFunc = new System.IO.StreamReader (MydataStreamFunc);

				string strRespFunc = MyreaderFunc.ReadToEnd ();
		
				MyreaderFunc.Close ();
				MydataStreamFunc.Close ();

				// Cuts the record text out of the returned HTML page: starts 101 characters after
				// the first "<textarea" and drops the last 753 characters of the page, so it
				// depends on the device's exact page layout; a page without "<textarea" (an error
				// or login page) or a shorter page throws and lands in the catch.
				if (strRespFunc.IndexOf ("<textarea") < 0)
					throw new Exception ("A página recebida não contém os registros.");
				varRetorno [1] = strRespFunc.Substring (strRespFunc.IndexOf ("<textarea") + 101,
					strRespFunc.Length - strRespFunc.IndexOf ("<textarea") - 753 - 101);
			} catch (Exception ex) {
				varRetorno [0] = "Falha na captura de dados do equipamento de IP " + strIPREP +
				"\r\nDetalhes: " + ex.ToString ();
			}

			return varRetorno;
		}

		public static string confirmaColeta (string strIPREP)
		{
			string strRetorno = "OK";

			try {
				System.Net.WebClient webClient = new System.Net.WebClient ();		
				System.Net.NetworkCredential credentials = new System.Net.NetworkCredential ("admin", "<password>");

				webClient.Credentials = credentials;

				System.Collections.Specialized.NameValueCollection postData = new System.Collections.Specialized.NameValueCollection();

				// Posts the "Marcar coleta" command to the device root page.
				postData.Add ("MC", "Marcar coleta");					

				byte[] responseArray = webClient.UploadValues("http://" + strIPREP, "POST", postData);

				string strResult = System.Text.Encoding.Default.GetString (responseArray);

				// A count of zero uncollected records must appear in the reply page; otherwise the
				// confirmation is reported as not processed.
				if (strResult.IndexOf ("registros não coletados:</td><td class=\"valor\">0</td>") <= 0)
				{
					strRetorno = "Equipamento acusa haver registros não coletados. Comando de confirmação não processado.";
				}

				webClient.Dispose ();
			} catch (Exception ex) {
				strRetorno = "Falha na marcação de coleta parcial do equipamento de IP " + strIPREP +
					"\r\nDetalhes: " + ex.ToString ();
			}

			return strRetorno;
		}
	}
}
