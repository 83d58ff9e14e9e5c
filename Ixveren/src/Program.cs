/*
 * Wraps a Controlid.RepCid device object in funcRep so the main form can run one device task per
 * method. The tasks are connecting, setting the clock and daylight-saving dates, sending employer
 * and employee records, downloading AFD records, backing up and restoring fingerprint templates
 * and face images, deleting users, and converting user lists to and from USB .dat files. All
 * methods share the single rep instance created in the constructor. conecta sets its connection
 * parameters and the later device calls go through that same object. Text files use Windows-1252
 * with one ';'-separated record per line, and progress goes to a ProgressBar and to
 * FrmPrincipal.setLog.
 */
using System;
using System.Windows.Forms;
using System.Linq;

using System.Reflection;
using System.IO;
namespace Ixveren
{
     /// <summary>
     /// Holds one device object per form; the public uint fields below are filled only by getInfo
     /// and keep their last values between calls.
     /// </summary>
     public class funcRep{
          //Declaração das variáveis para equipamentos Control iD
          public Controlid.RepCid rep;
          /// <summary>
          /// Receives log lines through setLog, and in getAfd also has its lbLog2 label written and
          /// refreshed directly.
          /// </summary>
          private FrmPrincipal frmPrincipal;
          /// <summary>
          /// This field and the six below are the out targets of LerInfo in getInfo; they hold
          /// defaults until it runs and are overwritten each time LerInfo returns, whether or not
          /// it reports success.
          /// </summary>
          public string sn;
          public uint tam_bobina;
          public uint restante_bobina;
          public uint uptime;
          public uint cortes;
          public uint papel_acumulado;
          public uint nsr_atual;
     
          /// <summary>
          /// Returns LerInfo's result unchanged, so callers should rely on the fields only when
          /// this is true.
          /// </summary>
          public bool getInfo(){
               return rep.LerInfo(out sn, out tam_bobina, out restante_bobina, out uptime,
               out cortes, out papel_acumulado, out nsr_atual);
          }
          /// <summary>
          /// Gives the device object's last log text, or an empty string when there is no device
          /// object.
          /// </summary>
          public string getErro(){
               if (rep != null){
                   return rep.LastLog();
               }else{
                   return "";
               }
          }
          
          /// <summary>
          /// Keeps the form for logging and creates the device object; no connection is opened
          /// here.
          /// </summary>
          public funcRep(FrmPrincipal frm){
               frmPrincipal = frm;
               rep = new Controlid.RepCid();
          }

          /// <summary>
          /// It closes the reader, so callers must open the file again before reading it.
          /// </summary>
          private int contaLinha(StreamReader sr){
              // Lines end in CRLF or LF alone; a last line without an ending counts too.
              System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex("\n");
              string s = sr.ReadToEnd();
              sr.Close();
              sr.Dispose();
              // Example: "a\nb" has one '\n' plus one for the unended last line, giving 2;
              // "a\nb\n" has two '\n' and nothing added, also 2; an empty file gives 0.
              return r.Matches(s).Count + (s.Length > 0 && !s.EndsWith("\n") ? 1 : 0);
          }

          /// <summary>
          /// Maps each char to one byte by its UTF-16 code, so the output length equals the string
          /// length; Convert.ToByte throws OverflowException for any char above 255. Example: "Aé"
          /// gives {65, 233}.
          /// </summary>
          public static byte[] StrToByteArray(string str)
          {
	          byte[] retVal= new byte[str.Length];
	          for (int i = 0; i <= str.Length-1; i++)
	          {
          		retVal[i] = Convert.ToByte(str[i]);
	          }
	          return retVal;
          }
          /// <summary>
          /// The iDClass login, password and port are set on the device object before Conectar only
          /// when idclass is true. Any ErrosRep value other than OK becomes false, and the detail
          /// is left to getErro.
          /// </summary>
          public bool conecta(string ip, int porta, uint chave, string login, string pass, bool idclass){
               if (idclass){
                    rep.iDClassLogin = login;
                    rep.iDClassPassword = pass;
                    rep.iDClassPort = porta;
               }
               if (rep.Conectar(ip, porta, chave) == Controlid.RepCid.ErrosRep.OK){
                    return true;
               }else{
                    return false;
               }
          }
          /// <summary>
          /// Reads the PC clock once so all six parts come from the same instant. Success needs
          /// both the call's return value and its out flag to be true.
          /// </summary>
          public bool enviaDataHora(){
               DateTime time = DateTime.Now;
               bool result;
               return (rep.GravarDataHora(time.Year, time.Month, time.Day, time.Hour, time.Minute, time.Second, out result) && result);
          }
          /// <summary>
          /// Start and end dates are passed as separate year, month and day parts in that order; as
          /// in enviaDataHora, both the return value and the out flag must be true.
          /// </summary>
          public bool enviaHVerao(int iano, int imes, int idia, int fano, int fmes, int fdia){
               bool result;
               return (rep.GravarConfigHVerao(iano, imes, idia, fano, fmes, fdia, out result) && result);
          }
          /// <summary>
          /// Reads employer data from one text line, logs three of its fields, and sends it with
          /// GravarEmpregador or, for iDClass, with iDClass_GravarEmpregador, which also takes the
          /// fifth field.
          /// </summary>
          public bool enviaDadosEmp(string fileName, bool idClass){
               int tipo = 0;
               // Only the first line of the file is used, and the reader is closed after it. It
               // must hold at least five ';'-separated fields (CNPJ;CEI;name;address;extra ID), or
               // the indexing below throws to the caller.
               StreamReader sr = new StreamReader(fileName,System.Text.Encoding.GetEncoding(1252),false);
               // An empty file makes ReadLine return null, and the Split below then throws to the
               // caller.
               string linha = sr.ReadLine();
               sr.Close();
               string[] Valores = linha.Split(';');
               string CNPJ = Valores[0];
               string CEI = Valores[1];
               string Razao = Valores[2];
               string Endereco = Valores[3];
               string IDAdc = Valores[4];
               frmPrincipal.setLog("CNPJ: " + CNPJ);
               frmPrincipal.setLog("Razão: " + Razao);
               frmPrincipal.setLog("Endereço: " + Endereco);
               // The document type comes from the CNPJ field length. 14 characters give type 1 and
               // 11 give type 2. Any other length returns false before the device is contacted.
               // Example: "12345678901" has 11 characters and is sent as type 2.
               if (CNPJ.Length == 14) tipo = 1;
               else if (CNPJ.Length == 11) tipo = 2;
               else return false;

               // The out flag is not consulted here; only the call's return value decides the
               // result.
               bool result;
               if (!idClass){
                    return (tipo > 0) && rep.GravarEmpregador(CNPJ, tipo, CEI, Razao, Endereco, out result);
               }else{
                    return (tipo > 0) && rep.iDClass_GravarEmpregador(CNPJ, tipo, CEI, Razao, Endereco, IDAdc, out result);
               }
          }

          /// <summary>
          /// Asks the device for AFD records from nsrInicial on and streams them into fileName,
          /// overwriting it. Only records whose tenth character is "3" are written, and
          /// numRegistros counts those, not every record read. Returns false when BuscarAFD fails
          /// or when anything outside the per-record handler throws.
          /// </summary>
          public bool getAfd(string fileName, int nsrInicial, out int numRegistros){

               int aux = 0;
               numRegistros = 0;
               try{
                    if (rep.BuscarAFD(nsrInicial, false)){
                         StreamWriter afd = new StreamWriter(fileName, false, System.Text.Encoding.GetEncoding(1252));
                         string resultado;
                         while (rep.LerAFD(out resultado)){
                              // Lets the form repaint and handle input during a long download,
                              // since this loop runs on the calling thread.
                              Application.DoEvents();
                              try	{
                                   // Strips trailing CR and LF characters so WriteLine adds
                                   // exactly one line ending per record.
                                   resultado = resultado.TrimEnd(System.Environment.NewLine.ToCharArray());
                                   // A record shorter than ten characters makes Substring throw;
                                   // the inner catch logs it and the loop goes on with the next
                                   // record.
                                   String tipo = resultado.Substring(9, 1);
                                   if (String.Equals(tipo, "3", StringComparison.InvariantCultureIgnoreCase))
                                   {
                                        aux ++;
                                        afd.WriteLine(resultado);
                                        // Flushing after each record keeps what has been received
                                        // on disk if the download stops partway.
                                        afd.Flush();
                                        // Shows the running count and the first nine characters of
                                        // the current record.
                                        frmPrincipal.lbLog2.Text = aux.ToString() + " " + resultado.Substring(0, 9);
                                        frmPrincipal.lbLog2.Refresh();
                                   }
                              }catch (Exception e){
                                        frmPrincipal.setLog("ERRO: " + e.Message + "\r\n" + e.StackTrace);
                              }
                         }
                         afd.Close();
                    }else{
                         return false;
                    }
               }catch (Exception e){
                    frmPrincipal.setLog("ERRO: " + e.Message + "\r\n" + e.StackTrace);
                    return false;
               }
               // numRegistros is set only here, so it stays 0 on every false return.
               numRegistros = aux;
               return true;
          }

          /// <summary>
          /// Sends employee lines from a text file. A first field matching "E" removes the user
          /// with the PIS in field 1. Any other value creates or updates the user from fields 2 to
          /// 7. The result is true only while every create or update succeeded. Deletion failures
          /// are logged but do not make it false.
          /// </summary>
          public bool enviaDadosFunc(string fileName, ProgressBar pb, bool idClass, bool idClass671)
          {
               bool result = true;

               StreamReader sr = new StreamReader(fileName, System.Text.Encoding.GetEncoding(1252), false);
               pb.Value = 0;
               // The progress maximum is the line count. An empty file counts as zero lines, so
               // nothing is sent and the bar is shown as full.
               pb.Maximum = contaLinha(sr);
               if (pb.Maximum != 0){

               sr = new StreamReader(fileName, System.Text.Encoding.GetEncoding(1252), false);
               string linha = sr.ReadLine();
               int erro = 0;
               // The loop stops at the first empty line or end of file, so lines after a blank
               // line are not sent though they were counted in pb.Maximum.
               while (!String.IsNullOrEmpty(linha))
               {
                    string[] Valores = linha.Split(';');
                    try
                    {
                         // result2 keeps the running outcome of earlier lines, because the device
                         // calls below overwrite result through their out parameter.
                         bool result2 = result;
                         // Parsed before the action test, so a non-numeric PIS throws for both
                         // adds and deletes and goes to the retry path below.
                         long PIS = long.Parse(Valores[1]);
                         if (!Functions.comparaStr(Valores[0], "E"))
                         {
                              // Adm is 1 when field 5 matches "S" and 0 otherwise.
                              int Adm = Convert.ToInt32(Functions.comparaStr(Valores[5], "S"));
                              // Field 3 is parsed with 0 as the default for non-numeric text. The
                              // same text is sent unchanged as the password below, and CodLogin
                              // keeps the parsed value even when PL is later zeroed.
                              int PL = Functions.StrToIntDef(Valores[3], 0);
                              int CodLogin = PL;
                              uint RFID = 0;
                              // A missing or invalid RFID leaves 0, which is logged but still
                              // sent.
                              uint.TryParse(Valores[4],out RFID);
                              if (RFID == 0) frmPrincipal.setLog("colaborador " + Valores[2] + " código RFID inválido.");
                              string barras = Valores[6];
                              // Example: a non-admin line with field 7 matching "N" is sent with
                              // PL 0 and an empty barcode, while an admin line keeps both.
                              if (Functions.comparaStr(Valores[7], "N") && Adm != 1)
                              {
                                   PL = 0;
                                   barras = "";
                              }
                              string senha = Valores[3];
                              if (idClass)
                              {
                                   // iDClass devices also take CodLogin and a null argument.
                                   rep.iDClass_GravarUsuario(PIS, Valores[2], CodLogin, PL, barras, senha, RFID, Adm, null, out result);
                              }
                              else
                                   rep.GravarUsuario(PIS, Valores[2], PL, barras, senha, RFID, Adm, out result);

                              if (result)
                              {
                                   frmPrincipal.setLog("Colaborador " + Valores[2] + " cadastrado/alterado com sucesso!");
                              }
                              else
                              {
                                   frmPrincipal.setLog("Erro ao cadastrar/alterar colaborador " + Valores[2] + ":" + rep.LastLog());
                              }
                         }
                         else
                         {
                              // Deletion uses only the PIS. The logged name is field 2 when the
                              // line has more than three fields, otherwise field 1.
                              rep.RemoverUsuario(PIS, out result);
                              String nome;
                              if (Valores.Count() > 3)
                                   nome = Valores[2];
                              else
                                   nome = Valores[1];

                              if (result)
                              {
                                   frmPrincipal.setLog("Colaborador " + nome + " excluído com sucesso!");
                              }
                              else
                              {
                                   frmPrincipal.setLog("Erro ao excluir colaborador " + nome + ":" + rep.LastLog());
                              }
                              // A failed deletion is only logged and does not make the method
                              // return false.
                              result = true;
                         }
                         result = (result && result2);
                         // Reset after a line succeeds so the two-failure limit counts only
                         // consecutive exceptions.
                         erro = 0;
                    }
                    catch (Exception ex)
                    {
                         frmPrincipal.setLog("Erro ao enviar o colaboradores " + linha + " Erro: " + ex.Message);
                         // When a line throws, it is not advanced and is tried once more. A second
                         // consecutive exception stops the whole upload, which then fails.
                         erro++;
                         if (erro >= 2)
                         {
                              frmPrincipal.setLog("Falha na comunicação com o equipamento, tente novamente.");
                              result = false;
                              break;
                         }
                    }
                    // Reading the next line and advancing the bar happen only after success; after
                    // one exception linha is unchanged and the same line runs again. Example: a
                    // line with too few fields throws twice and ends the upload with false.
                    if (erro == 0)
                    {
                         linha = sr.ReadLine();
                         if (pb.Value < pb.Maximum)
                              pb.Value++;
                    }
               }
               // Reached both at end of file and after the break caused by repeated errors.
               sr.Close();
               }else{
                 pb.Maximum = 1;
                 pb.Value = 1;
               }
               return result;
          }
          /// <summary>
          /// Backs up fingerprint templates in two passes. The first reads the whole user list, and
          /// the second loads each distinct PIS's templates and writes one "PIS;template" line per
          /// template. This is the layout restoreDig reads. Returns false only when
          /// CarregarUsuarios fails, and zero users returns true without creating the file.
          /// </summary>
          public bool backupDig(string fileName, ProgressBar pb)
          {
               int total = 0;
               frmPrincipal.setLog("Recebendo lista de usuários.");
               Application.DoEvents();
               if (rep.CarregarUsuarios(false, out total)){
                    if (total == 0){
                         frmPrincipal.setLog("Nenhum usuário cadastrado!");
                         return true;
                    }else{
                         frmPrincipal.setLog("Total de usuários: " + total.ToString());
                         Application.DoEvents();
                         StreamWriter sw = new StreamWriter(fileName, false,System.Text.Encoding.GetEncoding(1252));
                         long pis;
                         string nome, cartao, senha;
                         int privilegio, codigo, acesso;
                         uint senhaCracha;
                         // Duplicates are removed by PIS with a linear scan, so a PIS listed twice
                         // has its templates fetched once under the first name seen.
                         System.Collections.Generic.List<funcionario> parr = new System.Collections.Generic.List<funcionario>();
                         while (rep.LerUsuario(out pis, out nome, out privilegio, out cartao, out senha, out senhaCracha, out codigo, out acesso)){
                              Boolean existe = false;
                              foreach (funcionario funcs in parr){
                                   if (funcs.PIS == pis) existe = true;
                              }
                              if (!existe){
                                   funcionario func = new funcionario();
                                   func.PIS = pis;
                                   func.nome = nome;
                                   parr.Add(func);
                              }
                         }

                         frmPrincipal.setLog("Recebendo Templates.");
                         Application.DoEvents();
                         pb.Visible = true;
                         pb.Value = 0;
                         // The bar counts distinct users, not templates.
                         pb.Maximum = parr.Count;
                         foreach (funcionario pessoa in parr){
                              int qtdDig = 0;
                              // A failed template load is skipped without a log line, but the bar
                              // still advances.
                              if (rep.CarregarTemplatesUsuario(pessoa.PIS, out qtdDig)){
                                   frmPrincipal.setLog("Colaborador " + pessoa.nome + " " + qtdDig.ToString() +  " digital(is).");
                                   if (qtdDig > 0){
                                        string line, tpl;
                                        while (rep.LerTemplateStr(out tpl)){
                                             line = pessoa.PIS.ToString() + ";" + tpl;
                                             sw.WriteLine(line);
                                             sw.Flush();
                                        }
                                   }
                              }
                              if (pb.Value < pb.Maximum)
                                   pb.Value++;
                         }
                         sw.Close();
                         return true;
                    }
               }else{
                    return false;
               }
          }

          /// <summary>
          /// Backs up face images the same two-pass way as backupDig, writing "PIS;base64 image"
          /// lines. Returns false only when the user list cannot be loaded, and zero users returns
          /// true without creating the file.
          /// </summary>
          public bool backupFaces(string fileName, ProgressBar pb)
          {
               int top = 0;
               frmPrincipal.setLog("Recebendo lista de usuários.");
               Application.DoEvents();
               if (rep.iDClassFacial_CarregarUsuarios(out top)){
                    if (top == 0){
                         frmPrincipal.setLog("Nenhum usuário cadastrado!");
                         return true;
                    }else{
                         frmPrincipal.setLog("Total de usuários: " + top.ToString());
                         Application.DoEvents();
                         StreamWriter sw = new StreamWriter(fileName, false,System.Text.Encoding.GetEncoding(1252));
                         long pis;
                         string nome, cartao;
                         long codigo;
                         uint acesso;
                         int posicao, posicao2;
                         bool temImagem;
                         System.Collections.Generic.List<funcionario> parr = new System.Collections.Generic.List<funcionario>();
                         while (rep.iDClassFacial_LerUsuario(out pis, out nome, out codigo, out posicao, out cartao, out acesso, out posicao2, out temImagem)){
                              Boolean existe = false;
                              foreach (funcionario funcs in parr){
                                   if (funcs.PIS == pis) existe = true;
                              }
                              // Users reported without an image are left out, so they are neither
                              // requested nor counted on the bar.
                              if (!existe && temImagem){
                                   funcionario func = new funcionario();
                                   func.PIS = pis;
                                   func.nome = nome;
                                   parr.Add(func);
                              }
                         }
                         frmPrincipal.setLog("Recebendo faces.");
                         Application.DoEvents();
                         pb.Visible = true;
                         pb.Value = 0;
                         pb.Maximum = parr.Count;
                         foreach (funcionario pessoa in parr){
                              string imagem;
                              bool? mat;               
                         if (rep.iDClassFacial_ResgatarImagemB64(pessoa.PIS, out imagem, out mat)){
                              // A null or empty image is not written, but the user still advances
                              // the bar.
                              if (imagem != null && imagem != ""){
                                   frmPrincipal.setLog("Colaborador " + pessoa.nome + " face recebida.");
                                   string line = pessoa.PIS.ToString() + ";" + imagem;
                                   sw.WriteLine(line);
                                   sw.Flush();
                              }
                         }
                         if (pb.Value < pb.Maximum)
                              pb.Value++;
                         }
                         sw.Close();
                         return true;
                    }
               }else{
                    return false;
               }
          }

          /// <summary>
          /// Writes the same "PIS;image" line as backupFaces for one person, using the CPF as both
          /// key and logged name. The file is overwritten, and true is returned even when no image
          /// came back.
          /// </summary>
          public bool backupFacesID(string fileName, ProgressBar pb, long CPF)
          {
               Application.DoEvents();
               StreamWriter sw = new StreamWriter(fileName, false,System.Text.Encoding.GetEncoding(1252));
               System.Collections.Generic.List<funcionario> parr = new System.Collections.Generic.List<funcionario>();
               funcionario func = new funcionario();
               func.PIS = CPF;
               func.nome = CPF.ToString();
               parr.Add(func);
               frmPrincipal.setLog("Recebendo faces.");
               Application.DoEvents();
               pb.Visible = true;
               pb.Value = 0;
               pb.Maximum = parr.Count;
               foreach (funcionario pessoa in parr){
                    string imagem;
                    bool? mat;
               if (rep.iDClassFacial_ResgatarImagemB64(pessoa.PIS, out imagem, out mat)){
                    if (imagem != null && imagem != ""){
                         frmPrincipal.setLog("Colaborador " + pessoa.nome + " face recebida.");
                         string line = pessoa.PIS.ToString() + ";" + imagem;
                         sw.WriteLine(line);
                         sw.Flush();
                    }
               }
               if (pb.Value < pb.Maximum)
                    pb.Value++;
               }
               sw.Close();
               return true;
          }

          /// <summary>
          /// Lets pending form events run, then maps the device call's result directly to the
          /// return value.
          /// </summary>
          public bool removeFacesID(long CPF)
          {
               Application.DoEvents();
               if (rep.iDClassFacial_RemoverImagem(CPF)){
                    return true;
               }else{
                    return false;
               }
          }

          /// <summary>
          /// Reads "PIS;template" lines, the backupDig layout. The first time a PIS appears, its
          /// device templates are erased once. Every line's template is then added, so later lines
          /// for the same PIS add to the new set. Always returns true, and per-line failures only
          /// go to the log.
          /// </summary>
          public bool restoreDig(string fileName, ProgressBar pb){
              StreamReader sr = new StreamReader(fileName,System.Text.Encoding.GetEncoding(1252),false);
              pb.Value = 0;
              pb.Maximum = contaLinha(sr);
              sr = new StreamReader(fileName,System.Text.Encoding.GetEncoding(1252),false);
              string linha = sr.ReadLine();
              bool result, apagaTpl;
              // Holds PIS strings already erased; comparison is by exact text, so "0123" and "123"
              // count as different people.
              System.Collections.ArrayList array = new System.Collections.ArrayList();
              while (!String.IsNullOrEmpty(linha)){
                 string[] Valores = linha.Split(';');
                 // Lines with an empty PIS or template are skipped but still counted on the bar; a
                 // line with no ';' makes Valores[1] throw out of the method.
                 if (!String.IsNullOrEmpty(Valores[0]) && !String.IsNullOrEmpty(Valores[1])){
                    if (array.IndexOf(Valores[0]) < 0 ){
                        rep.ApagarTemplatesUsuario(long.Parse(Valores[0]), out apagaTpl);
                        array.Add(Valores[0]);
                    }
                    // long.Parse throws on a non-numeric PIS, which ends the restore with an
                    // exception.
                    rep.GravarTemplateUsuarioStr(long.Parse(Valores[0]), Valores[1], out result);

                    if (result){
                         frmPrincipal.setLog("Colaborador " + Valores[0] + " enviado com sucesso!");
                    }else{
                         frmPrincipal.setLog("Erro ao enviar digital para o colaborador " + Valores[0] + ":" + rep.LastLog());
                    }
                 }
                 if (pb.Value < pb.Maximum) pb.Value++;
                 linha = sr.ReadLine();
              }
              sr.Close();
              return true;
          }

        /// <summary>
        /// Casting to DateTimeOffset treats Local and Unspecified values as local time, so the
        /// result depends on the PC time zone. The uint cast wraps negative results for times
        /// before the Unix epoch, and the epoch itself gives 0.
        /// </summary>
        public uint DateTimeToUnixSeconds(DateTime time)
        {
            return (uint)((DateTimeOffset)time).ToUnixTimeSeconds();
        }

        /// <summary>
        /// Reads lines with at least four fields, PIS;name;date;base64 image, and registers each
        /// face with the date converted to Unix seconds. Lines failing that check are skipped
        /// silently but still advance the bar. Always returns true.
        /// </summary>
        public bool restoreFaces(string fileName, ProgressBar pb){
              StreamReader sr = new StreamReader(fileName,System.Text.Encoding.GetEncoding(1252),false);
              pb.Value = 0;
              pb.Maximum = contaLinha(sr);
              sr = new StreamReader(fileName,System.Text.Encoding.GetEncoding(1252),false);
              string linha = sr.ReadLine();
              while (!String.IsNullOrEmpty(linha)){
                 string[] Valores = linha.Split(';');
                 if (Valores.Length >= 4 && !String.IsNullOrEmpty(Valores[0]) && !String.IsNullOrEmpty(Valores[1]) && !String.IsNullOrEmpty(Valores[2])){
                    // Convert.ToDateTime parses with the current culture, and an unparsable date
                    // throws out of the method.
                    uint iE = DateTimeToUnixSeconds(Convert.ToDateTime(Valores[2]));
                    string erroFace;
                    long pis = 0;
                    // A non-numeric PIS leaves 0, which is still sent.
                    long.TryParse(Valores[0], out pis);
                    // erroFace carries the device's message; a true return with a non-empty
                    // message is still logged as an error.
                    if (rep.iDClassFacial_CadastrarImagemB64(pis, Valores[3], iE, out erroFace, true)){
                         if (erroFace != null && erroFace != ""){
                              frmPrincipal.setLog("Colaborador " + Valores[1] + " erro ao enviar face " + erroFace);
                         }else{
                              frmPrincipal.setLog("Colaborador " + Valores[1] + " face enviada com sucesso!");
                         }
                    }else{
                         frmPrincipal.setLog("Colaborador " + Valores[1] + " erro ao enviar face " + erroFace);
                    }
                 }
                 if (pb.Value < pb.Maximum) pb.Value++;
                 linha = sr.ReadLine();
              }
              sr.Close();
              return true;
          }

          /// <summary>
          /// Deletes every user the device lists. It reads the list into memory first, stopping
          /// after total entries, then removes each user by PIS. The returned value is the outcome
          /// of the last deletion only, so earlier failures show only in the log. Zero users
          /// returns true.
          /// </summary>
          public bool apagaUsuarios(ProgressBar pb){
              int total = 0;
              bool result = true;
              if (rep.CarregarUsuarios(false, out total)){
                   if (total == 0){
                        frmPrincipal.setLog("Nenhum colaborador cadastrado!");
                        return true;
                   }else{
                         pb.Maximum = total;
                         long pis = 0;
                         string nome, cartao, senha;
                         int privilegio, codigo, acesso;
                         uint senhaCracha;
                         System.Collections.Generic.List<funcionario> parr = new System.Collections.Generic.List<funcionario>();
                         frmPrincipal.setLog("Aguarde, recebendo colaboradores cadastrados.");
                         // aux starts at 1 and is tested after being incremented, so at most total
                         // users are read. Example: total 3 reads three users and breaks when aux
                         // reaches 4.
                         int aux = 1;
                         while (rep.LerUsuario(out pis, out nome, out privilegio, out cartao, out senha, out senhaCracha, out codigo, out acesso)){
                              funcionario func = new funcionario();
                              func.PIS = pis;
                              func.nome = nome;
                              parr.Add(func);
                              aux ++;
                              if (aux > total) break;
                         }
                         frmPrincipal.setLog(parr.Count.ToString() + " colaboradores cadastrados no equipamento.");
                         frmPrincipal.setLog("Excluíndo colaboradores...");
                         foreach (funcionario pessoa in parr){
                              rep.RemoverUsuario(pessoa.PIS, out result);
                              if (pb.Value < pb.Maximum) pb.Value++;
                              if (result){
                                   frmPrincipal.setLog("Colaborador " + pessoa.nome + " excluído com sucesso!");
                              }else{
                                   frmPrincipal.setLog("Erro ao excluir colaborador " + pessoa.nome + ":" + rep.LastLog());
                              }
                         }
                    }
               }else{
                    return false;
               }
               return result;
          }

          /// <summary>
          /// Reads the pedestres.dat and digitais.dat pair from the folder; files with no users
          /// give an empty list.
          /// </summary>
          public bool getUsuariosUSB(string pasta, ProgressBar pb){

              bool result = true;
              pb.Value = 0;
              // FileMode.Open throws if either file is missing. The paths are built by plain
              // concatenation, so pasta must end with a directory separator.
              FileStream FUsers = new FileStream(pasta + "pedestres.dat", FileMode.Open);
              BinaryReader ruser = new BinaryReader(FUsers);
              FileStream FDig = new FileStream(pasta + "digitais.dat", FileMode.Open);
              BinaryReader rdig = new BinaryReader(FDig);
              // LerDados reads both files together into CidUsuario objects; closing the readers
              // right after also closes their streams.
              System.Collections.Generic.IList<Controlid.CidUsuario> usuario = Controlid.RepCidUsbUserManagement.LerDados(ruser, rdig);
              ruser.Close();
              rdig.Close();
              pb.Maximum = usuario.Count;
              Controlid.CidUsuario aux = usuario.FirstOrDefault();
              for (int i=0; i<usuario.Count; i++){
                   String Usuario;
                   // Builds one text line per user as PIS;name;barcode;RFID;admin;password, with
                   // admin "S" when Priv is 1 and "N" otherwise.
                   Usuario = usuario[i].PIS.ToString() + ";" + usuario[i].Nome + ";" +
                        usuario[i].Barras + ";" + usuario[i].RFID+ ";";
                   string Adm = "N";
                   if (usuario[i].Priv == 1) Adm = "S";
                   Usuario = Usuario + Adm + ";" + usuario[i].Senha;

              }
              // The bar is set to full in one step after the loop, and true is always returned.
              pb.Value = pb.Maximum;
              return result;
          }
          /// <summary>
          /// Converts the employee text file into usuarios.dat and digitais.dat in pasta. Only
          /// lines whose first field is "W" in any case become users. Their fingerprint templates
          /// come from Digitais.dig beside the executable, whose "PIS;base64" lines are matched by
          /// PIS. digitais.dat is deleted at the end when no template matched.
          /// </summary>
          public void gravaUsuariosUSB(string arquivo, string pasta, ProgressBar pb){
            // FileMode.Create truncates both output files before the input is parsed, so an
            // exception during parsing leaves them empty or partial.
            Stream streamUsuario = new FileStream(pasta + "usuarios.dat", FileMode.Create);
            BinaryWriter GravaUsuario = new BinaryWriter(streamUsuario);
            Stream streamDig = new FileStream(pasta + "digitais.dat", FileMode.Create);
            BinaryWriter GravaDig = new BinaryWriter(streamDig);
            System.Collections.Generic.IList<Controlid.CidUsuario> Usuarios = new System.Collections.Generic.List<Controlid.CidUsuario>();
            StreamReader sr = new StreamReader(arquivo,System.Text.Encoding.GetEncoding(1252),false);

            string linha = sr.ReadLine();
            pb.Value = 0;
            String caminho = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            caminho = caminho + "\\Digitais.dig";
            Boolean encontrouDigital = false;
            while (!String.IsNullOrEmpty(linha)){
               string[] Valores = linha.Split(';');
               if (Valores[0].ToUpper() == "W"){
                  frmPrincipal.setLog(Valores[2] + " adicionado ao arquivo.");
                  Controlid.CidUsuario User = new Controlid.CidUsuario();
                  // When field 7 matches "N", the code and password are cleared. Otherwise field 3
                  // is parsed as the code and field 6 is used as the password. Field 3 is always
                  // copied to Barras.
                  if (Functions.comparaStr(Valores[7], "N")){
                        User.Codigo = 0;
                        User.Senha = "";
                  }else{
                      User.Codigo = uint.Parse(Valores[3]);
                      User.Senha = Valores[6];
                  }
                  User.Barras = Valores[3];
                  User.Nome = Valores[2];
                  // UInt64.Parse and UInt32.Parse throw on empty or non-numeric fields, stopping
                  // the whole conversion.
                  User.PIS = UInt64.Parse(Valores[1]);
                  byte priv = Convert.ToByte(Functions.comparaStr(Valores[5], "S"));
                  User.Priv = priv;
                  User.RFID = UInt32.Parse(Valores[4]);
                  Usuarios.Add(User);
                  // Digitais.dig is reopened and scanned in full for every "W" line, so the work
                  // grows with users times template lines.
                  if (File.Exists(caminho)){
                    if (User.Digitais == null){
                       User.Digitais = new System.Collections.Generic.List<byte[]>();
                    }
                    StreamReader srDig = new StreamReader(caminho,System.Text.Encoding.GetEncoding(1252),false);
                    String buffer2 = srDig.ReadLine();
                    while (!String.IsNullOrEmpty(buffer2)){
                      // Malformed lines, bad numbers and bad Base64 are swallowed so one bad
                      // template line does not stop the scan for this user.
                      try{
                        String [] dadosUser = buffer2.Split(';');
                        if (!String.IsNullOrEmpty(dadosUser[0]) && !String.IsNullOrEmpty(dadosUser[1])){
                          if (User.PIS == UInt64.Parse(dadosUser[0])){
                              User.Digitais.Add(Convert.FromBase64String(dadosUser[1]));
                              encontrouDigital = true;
                            }
                        }
                      }catch{}
                      buffer2 = srDig.ReadLine();
                    }
                    srDig.Close();
                    srDig = null;
                  }
               }
               linha = sr.ReadLine();
            }
            Controlid.RepCidUsbUserManagement.GravarDados(Usuarios, GravaUsuario, GravaDig);
            // Only moves the bar to whatever maximum it already has; this method never sets the
            // maximum.
            pb.Value = pb.Maximum;
            GravaUsuario.Close();
            GravaDig.Close();
            // encontrouDigital is shared across all users, so a single match for anyone keeps the
            // file.
            if (!encontrouDigital && File.Exists(pasta + "digitais.dat")){
                File.Delete(pasta + "digitais.dat");
            }
          }
      }
     static class Program
     {
     /// <summary>
     /// Ponto de entrada principal para o aplicativo.
     /// </summary>
     [STAThread]
          static void Main()
          {
               // Visual styles and the text rendering default are set before the first window is
               // created. Run then keeps the message loop going until FrmPrincipal closes.
               Application.EnableVisualStyles();
               Application.SetCompatibleTextRenderingDefault(false);
               Application.Run(new FrmPrincipal());
          }
     }
}
