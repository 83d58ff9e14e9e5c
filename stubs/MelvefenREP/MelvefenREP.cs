// Stand-in: the clock's built-in web server (HTTP), for the Melvefen library. Not the device:
// it serves the partial AFD page and the "Marcar coleta" reply from the records a tester writes.
// Use: MelvefenREP <porta> <arquivo de registros>   (listens on 127.0.0.1 only)
// <arquivo>.coletados keeps how many records were already marked collected.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

static class MelvefenREP
{
    const string Usuario = "admin", Senha = "<password>";

    static void Main(string[] args)
    {
        int porta = int.Parse(args[0]);
        string arquivo = args[1], marcador = arquivo + ".coletados";
        Encoding latin1 = Encoding.GetEncoding("ISO-8859-1");
        var http = new HttpListener { AuthenticationSchemes = AuthenticationSchemes.Basic };
        http.Prefixes.Add("http://127.0.0.1:" + porta + "/");
        http.Start();
        Console.WriteLine("MelvefenREP em 127.0.0.1:" + porta);
        int entregues = 0;
        while (true)
        {
            HttpListenerContext ctx = http.GetContext();
            var id = ctx.User?.Identity as HttpListenerBasicIdentity;
            string pagina;
            string[] registros = File.Exists(arquivo) ? File.ReadAllLines(arquivo, latin1).Where(l => l.Trim() != "").ToArray() : new string[0];
            int coletados = File.Exists(marcador) ? int.Parse(File.ReadAllText(marcador).Trim()) : 0;
            if (id == null || id.Name != Usuario || id.Password != Senha)
            {
                ctx.Response.StatusCode = 401;
                ctx.Response.AddHeader("WWW-Authenticate", "Basic realm=\"REP\"");
                pagina = "<html><body>Acesso negado</body></html>";
            }
            else if (ctx.Request.HttpMethod == "GET" && ctx.Request.Url.AbsolutePath == "/down_afd_parcial.cgi")
            {
                entregues = registros.Length;
                pagina = "<html><head><title>AFD parcial</title></head><body><form>"
                    + "<textarea name=\"afd\" rows=\"25\" cols=\"40\" readonly>".PadRight(101)
                    + string.Join("\r\n", registros.Skip(coletados))
                    + "</textarea></form>".PadRight(753 - "</body></html>".Length) + "</body></html>";
            }
            else if (ctx.Request.HttpMethod == "POST" && new StreamReader(ctx.Request.InputStream).ReadToEnd().Contains("MC=Marcar+coleta"))
            {
                coletados = Math.Max(coletados, entregues);
                File.WriteAllText(marcador, coletados.ToString());
                pagina = "<html><body><table><tr><td>Total de registros:</td><td class=\"valor\">" + registros.Length + "</td></tr>"
                    + "<tr><td>registros não coletados:</td><td class=\"valor\">" + (registros.Length - coletados) + "</td></tr></table></body></html>";
            }
            else
            {
                ctx.Response.StatusCode = 404;
                pagina = "<html><body>Nao encontrado</body></html>";
            }
            byte[] corpo = latin1.GetBytes(pagina);
            ctx.Response.ContentType = "text/html; charset=ISO-8859-1";
            ctx.Response.OutputStream.Write(corpo, 0, corpo.Length);
            ctx.Response.Close();
        }
    }
}
