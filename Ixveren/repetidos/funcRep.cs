/*
 * Drives a device through one RepCid instance: connecting, setting its clock and settings, sending
 * employer and employee records from semicolon-separated files, exporting records and fingerprint
 * templates, restoring templates, deleting all users, and converting user lists to and from .dat
 * files. Every device call in these methods goes through the rep field, which conecta connects.
 * Progress goes to a ProgressBar the caller passes in, and messages go to FrmPrincipal.setLog.
 * Text files are read and written in code page 1252, and the "PIS;template" file written by
 * backupDig is the format restoreDig reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Controlid;

namespace Ixveren
{
    public class funcRep
    {
        /// <summary>
        /// Created in the constructor and used by every device method here.
        /// </summary>
        public RepCid rep;
        private FrmPrincipal frmPrincipal;
        public String sn;
        /// <summary>
        /// Filled only by getInfo through LerInfo's out parameters; until then they hold defaults.
        /// </summary>
        public UInt32 tam_bobina, restante_bobina, uptime, cortes, papel_acumulado, nsr_atual;

        public bool getInfo() {
            // The result is LerInfo's return value; sn and the counters are overwritten by the
            // call.
            return rep.LerInfo(out sn, out tam_bobina, out restante_bobina, out uptime, out cortes, out papel_acumulado,out nsr_atual);
        }
        public string getErro() {
            // Returns an empty string instead of calling LastLog when there is no RepCid.
            if (rep != null)
                return rep.LastLog();
            else
                return "";
        }

        public funcRep(FrmPrincipal frm)
        {
            frmPrincipal = frm;
            rep = new RepCid();
        }
        /// <summary>
        /// It closes the reader, which is why callers open the file again afterwards.
        /// </summary>
        private int contaLinha(System.IO.StreamReader sr)
        {
            // Lines end in CRLF or LF alone; a last line without an ending counts too.
            System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex("\n");
            string fileContents = sr.ReadToEnd();
            sr.Close();
            sr.Dispose();
            // Counts "\n" matches and adds one for a trailing unterminated line. Examples: "a\nb"
            // gives 1+1=2, "a\nb\n" gives 2, and an empty file gives 0.
            return r.Matches(fileContents).Count + (fileContents.Length > 0 && !fileContents.EndsWith("\n") ? 1 : 0);
        }
        /// <summary>
        /// Converts each char to one byte, so 'A' becomes 65. Convert.ToByte throws
        /// OverflowException for any char above 255.
        /// </summary>
        public static byte[] StrToByteArray(string str)
        {
            byte[] argBytes = new byte[str.Length];
            for (int i = 0; i <= str.Length - 1; i++)
            {
                argBytes[i] = Convert.ToByte(str[i]);
            }
            return argBytes;

        }
        public bool conecta(string ip, int porta, uint chave, string login, string pass, bool idclass)
        {
            // The iDClass login, password and port are set only when idclass is true; otherwise
            // those properties keep their earlier values.
            if (idclass) {
                rep.iDClassLogin = login;
                rep.iDClassPassword = pass;
                rep.iDClassPort = porta;
            }
            // Only ERRO_OK counts as connected; every other RepCid.ErrosRep value returns false.
            if (rep.Conectar(ip, porta, chave) == RepCid.ErrosRep.ERRO_OK)
                return true;
            else
                return false;
        }

        public bool enviaDataHora() {
            DateTime d = DateTime.Now;
            bool success;
            // Sends the PC's local time at the moment of the call. It returns true only when the
            // call itself returns true and the out flag reports success.
            if (rep.GravarDataHora(d.Year,d.Month,d.Day,d.Hour,d.Minute,d.Second,out success))
                return success;
            else return false;
        }
        
        public bool enviaHVerao(int iano, int imes, int idia, int fano, int fmes, int fdia)
        {
            bool success;
            // The six values go to the device unchanged; true needs both the call's result and its
            // out flag.
            if (rep.GravarConfigHVerao(iano, imes, idia, fano, fmes, fdia, out success))
                return success;
            else return false;
        }
        public bool enviaDadosEmp(String fileName)
        {
            int tpIdEmp = 0;
            String line, one, two, three, four;
            // The reader uses code page 1252 and is closed after the first line.
            System.IO.StreamReader sr = new System.IO.StreamReader(fileName, Encoding.GetEncoding(1252), false);
            line = sr.ReadLine();
            sr.Close();
            // The first line must have at least four ';' fields, or indexing recs throws
            // IndexOutOfRangeException. A null line (empty file) throws on Split.
            string[] recs = line.Split(';');
            one = recs[0];
            two = recs[1];
            three = recs[2];
            four = recs[3];
            frmPrincipal.setLog("CNPJ: "+one);
            frmPrincipal.setLog("Razão: " + recs[2]);
            frmPrincipal.setLog("Endereço: " + recs[3]);

            // The identifier's length picks the type: 14 characters gives type 1, 11 gives type 2,
            // and any other length returns false before the device is called.
            if (one.Length == 14)
                tpIdEmp = 1;/* CNPJ */
            else if (one.Length == 11)
                tpIdEmp = 2;/* CPF */
            else
                return false;

            bool success;
            if (tpIdEmp > 0)
            return rep.GravarEmpregador(one, tpIdEmp, two, three, four, out success);
            return false;

        }
        /// <summary>
        /// Streams records from the device starting at nsrInicial and writes to fileName only those
        /// whose type character is "3". numRegistros is set only when the whole read finishes, so
        /// it stays 0 when false is returned.
        /// </summary>
        public bool getAfd(string fileName, int nsrInicial, out int numRegistros)
        {
            int numReg = 0;
            numRegistros = 0;
            try
            {
              if (rep.BuscarAFD(nsrInicial))
              {
                // Created only after BuscarAFD succeeds, so a failed search leaves any existing
                // file untouched.
                System.IO.StreamWriter sw = new System.IO.StreamWriter(fileName, false, Encoding.GetEncoding(1252));

                string linha;
                while (rep.LerAFD(out linha))
                {
                    // Lets the form repaint and respond while the device is read.
                    Application.DoEvents();
                   try
                   {
                     // Strips trailing CR/LF chars so the written line gets exactly one line
                     // ending from WriteLine.
                     linha = linha.TrimEnd(Environment.NewLine.ToCharArray());
                     // The record type is the 10th character (index 9); the first nine characters
                     // shown on the label are the record's sequence field. A line shorter than 10
                     // characters throws and is handled by the inner catch.
                     string tpReg = linha.Substring(9, 1);
                     if (string.Equals(tpReg, "3", StringComparison.InvariantCultureIgnoreCase))
                     {
                        numReg++;
                        sw.WriteLine(linha);
                        sw.Flush();
                        frmPrincipal.lbLog2.Text = numReg.ToString() + " " + linha.Substring(0,9);
                        frmPrincipal.lbLog2.Refresh();
                     }
                   }
                   catch (Exception ex)
                   {
                    // Errors on a single line are logged and reading continues with the next
                    // record.
                    frmPrincipal.setLog("ERRO: " + ex.Message + "\r\n" + ex.StackTrace);
                   }
                }
                sw.Close();
              }
              else
                return false;
            }
            catch (Exception ex)
            {
                // Failures outside the per-line handling, such as opening the output file, return
                // false.
                frmPrincipal.setLog("ERRO: " + ex.Message + "\r\n" + ex.StackTrace);
                return false;
            }
            numRegistros = numReg;
            return true;
        }
        /// <summary>
        /// Reads one employee per line: field 0 "E" deletes by PIS; otherwise fields 1 to 7 are
        /// PIS, name, code (also sent as barcode), RFID, privilege "S", password and a flag where
        /// "N" clears code and password. Reading stops at the first empty line.
        /// </summary>
        public bool enviaDadosFunc(String fileName,ProgressBar pb, bool idClass) {
          bool success = true;
          System.IO.StreamReader sr = new System.IO.StreamReader(fileName, Encoding.GetEncoding(1252), false);
          pb.Value = 0;
          // contaLinha closes sr, so the file is reopened below before reading lines.
          pb.Maximum = contaLinha(sr);
          if (pb.Maximum != 0)
          {
            sr = new System.IO.StreamReader(fileName, Encoding.GetEncoding(1252), false);
            string line = sr.ReadLine();
            int falhas = 0;
            while (!String.IsNullOrEmpty(line))
            {
                string[] recs = line.Split(';');
                try {
                    // Keeps the result so far, so one failed write keeps the final result false
                    // after success is overwritten by the next call.
                    bool successBol = success;
                    long pis = long.Parse((recs[1]));
                    if (!Functions.comparaStr(recs[0], "E"))
                    {
                        // Privilege is 1 only when field 5 equals "S" ignoring case; anything else
                        // is 0.
                        UInt32 pri= Convert.ToUInt32(Functions.comparaStr(recs[5], "S"));
                        int cod = Functions.StrToIntDef(recs[3], 0);
                        int rfid = Functions.StrToIntDef(recs[4], 0);
                        // A missing or non-numeric RFID becomes 0, is logged, and the user is
                        // still sent.
                        if (rfid == 0) {
                          frmPrincipal.setLog("Funcionário " + recs[2] + " código RFID inválido.");
                        }
                        String pass = recs[6];
                        if (Functions.comparaStr(recs[7], "N"))
                        {
                          cod = 0;
                          pass = "";
                        }
                        // The barcode is the raw text of field 3, even when the code itself was
                        // cleared to 0.
                        String bar = recs[3];
                        rep.GravarUsuario(pis, recs[2], cod, pass, bar, rfid, pri, out success);
                        if (success)
                            frmPrincipal.setLog("Funcionário " + recs[2] + " cadastrado/alterado com sucesso!");
                        else
                            frmPrincipal.setLog("Erro ao cadastrar/alterar Funcionário " + recs[2] + ":" + rep.LastLog());
                    }
                    else
                    {
                        rep.RemoverUsuario(pis, out success);
                        string desc = "";
                        // Lines with more than three fields use field 2 as the name in messages;
                        // shorter delete lines show the PIS.
                        if (recs.Count() > 3) desc = recs[2];
                        else desc = recs[1];
                        if (success)
                            frmPrincipal.setLog("Funcionário " + desc + " excluído com sucesso!");
                        else
                            frmPrincipal.setLog("Erro ao excluir Funcionário " + desc + ":" + rep.LastLog());
                        // Delete results are only logged; resetting here keeps a failed delete
                        // from changing the method's result.
                        success = true;
                    }
                    success = success && successBol;
                    // A line that completes resets the consecutive-failure count.
                    falhas = 0;
                }
                catch (Exception ex) {
                    frmPrincipal.setLog("Erro ao enviar o funcionário " + line + " Erro: " + ex.Message);
                    // The line is not advanced after an exception, so the same line is tried
                    // again. A second consecutive exception, e.g. a PIS that never parses, ends
                    // the loop and returns false.
                    falhas++;
                    if (falhas >= 2)
                    {
                        frmPrincipal.setLog("Falha na comunicação com o equipamento, tente novamente.");
                        success = false;
                        break;
                    }
                }
                // Only move on to the next line and progress step after an attempt that did not
                // throw.
                if (falhas == 0)
                {
                    line = sr.ReadLine();
                    if (pb.Value < pb.Maximum) pb.Value = pb.Value + 1;
                }
            }
          }
          else
          {
            // An empty file shows a full bar and returns true.
            pb.Maximum = 1;
            pb.Value = 1;
          }
          return success;
        }
        /// <summary>
        /// Writes every fingerprint template on the device to fileName as "PIS;template" lines.
        /// Returns false only when the user list cannot be loaded; with zero users it returns true
        /// without creating the file.
        /// </summary>
        public bool backupDig(string fileName, ProgressBar pb)
        {
            int numUsers;
            frmPrincipal.setLog("Recebendo lista de usuários.");
            Application.DoEvents();
            if (rep.CarregarUsuarios(false, out numUsers))
            {
                if(numUsers==0){
                    frmPrincipal.setLog("Nenhum usuário cadastrado!");
                    return true;
                }
                frmPrincipal.setLog("Total de usuários: "+numUsers.ToString());
                Application.DoEvents();
                System.IO.StreamWriter sw = new System.IO.StreamWriter(fileName, false, Encoding.GetEncoding(1252));
                List<funcionario> func = new List<funcionario>();
                long pis_;
                string nom_;
                int ddsc, cod;
                string rfid_;
                string bar_;
                int priv;
                int type;
                
                while (rep.LerUsuario(out pis_, out nom_, out ddsc, out rfid_, out bar_, out cod, out priv, out type)) { 
                    // Linear search over the collected list, so a PIS read twice keeps only its
                    // first name.
                    bool find = false;
                    foreach (funcionario fc in func)
                    {
                        if (fc.PIS == pis_)
                            find = true;
                    }
                    if (!find)
                    {
                        funcionario fOri = new funcionario();
                        fOri.PIS = pis_;
                        fOri.nome = nom_;
                        func.Add(fOri);
                    }
                }

                frmPrincipal.setLog("Recebendo Templates.");
                Application.DoEvents();
                pb.Visible = true;
                pb.Value = 0;
                pb.Maximum = func.Count;
                foreach (funcionario f in func)
                {
                    int digs=0;
                    // A user whose templates fail to load is skipped without a log line, but still
                    // advances the progress bar.
                    if (rep.CarregarTemplatesUsuario(f.PIS,out digs)) {
                     frmPrincipal.setLog("Funcionário " + f.nome + " " + digs + " digital(is).");
                     if (digs > 0)
                     {
                            
                     string read;
                        while(rep.LerTemplateStr(out read)){
                         // Each template gets its own line, so a user with three templates
                         // produces three lines with the same PIS.
                         string str = f.PIS.ToString() + ";"+ 
                                             read;
                                     sw.WriteLine(str);
                                     sw.Flush();
                        }
                    }}
                    if (pb.Value < pb.Maximum) pb.Value = pb.Value + 1;
                }
                sw.Close();
                return true;
            }
            else
                return false;
            
        }
        /// <summary>
        /// Reads "PIS;template" lines and sends each template to the device. Lines with an empty
        /// first or second field are skipped but still advance progress; reading stops at the first
        /// empty line, and the method always returns true once the file opens.
        /// </summary>
        public bool restoreDig(string fileName, ProgressBar pb)
        {

            System.IO.StreamReader sr = new System.IO.StreamReader(fileName, Encoding.GetEncoding(1252), false);
            pb.Value = 0;
            pb.Maximum = contaLinha(sr);
            
            sr = new System.IO.StreamReader(fileName, Encoding.GetEncoding(1252), false);
            string line = sr.ReadLine();
            bool success, successT;
            System.Collections.ArrayList pisList = new System.Collections.ArrayList(); 
            while (!String.IsNullOrEmpty(line))
            {
                string[] recs = line.Split(';');
                if (!String.IsNullOrEmpty(recs[0]) && !String.IsNullOrEmpty(recs[1]))
                {
                    // The first time a PIS appears, its templates on the device are erased, so
                    // later lines for it add to a clean set instead of the old ones. PIS values
                    // are compared as text.
                    if (pisList.IndexOf(recs[0]) < 0)
                    {
                    rep.ApagarTemplatesUsuario(long.Parse(recs[0]), out successT);
                    pisList.Add(recs[0]);
                    }
                    // Each write is logged separately; a failure does not stop the loop or change
                    // the return value.
                    rep.GravarTemplateUsuarioStr(long.Parse(recs[0]), recs[1], out success);
                    if (success)
                        frmPrincipal.setLog("PIS " + recs[0] + " enviado com sucesso!");
                    else
                        frmPrincipal.setLog("Erro ao enviar digital para o PIS " + recs[0] + ":" + rep.LastLog());
                }
                if (pb.Value < pb.Maximum) pb.Value = pb.Value + 1;
                line = sr.ReadLine();
            }
            sr.Close();
            return true;
        }
        /// <summary>
        /// Reads every user from the device, then removes each one by PIS. The result is the
        /// success flag of the last removal, or true when no users exist.
        /// </summary>
        public bool apagaUsuarios(ProgressBar pb)
        {
            int numUsers;
            bool success = true;
            if (rep.CarregarUsuarios(false, out numUsers))
            {
                if (numUsers == 0)
                {
                    frmPrincipal.setLog("Nenhum funcionário cadastrado!");
                    return true;
                }
                pb.Maximum = numUsers;
                long pis_;
                string nom_;
                int ddsc, cod;
                string rfid_;
                string bar_;
                int priv;
                int type;
                List<funcionario> func = new List<funcionario>();
                frmPrincipal.setLog("Aguarde, recebendo funcionários cadastrados.");
                // Caps reading at numUsers entries: with numUsers=3, x is 4 after the third user
                // is added and the loop breaks.
                int x = 1;
                while (rep.LerUsuario(out pis_, out nom_, out ddsc, out rfid_, out bar_, out cod, out priv, out type)) { 
                    funcionario fc = new funcionario();
                    fc.PIS = pis_;
                    fc.nome=nom_;
                    func.Add(fc);
                    x++;
                    if (x > numUsers)
                        break;
                }
                frmPrincipal.setLog(func.Count.ToString() + " funcionários cadastrados no equipamento.");
                frmPrincipal.setLog("Excluíndo funcionários...");
                foreach (funcionario fc in func)
                {
                    // Each removal's result is logged; earlier failures are overwritten by later
                    // successes in success.
                    rep.RemoverUsuario(fc.PIS, out success);
                    if (pb.Value < pb.Maximum) pb.Value = pb.Value + 1;
                    if (success)
                        frmPrincipal.setLog("Funcionário " + fc.nome + " excluído com sucesso!");
                    else
                        frmPrincipal.setLog("Erro ao excluir Funcionário " + fc.nome + ":" + rep.LastLog());
                }
            }
            else
                return false;
            return success;

        }
        /// <summary>
        /// Opens pedestres.dat and digitais.dat in pasta and parses them into a user list with
        /// LerDados. pasta is joined by plain concatenation, so it must end with a path separator.
        /// Either file missing throws FileNotFoundException.
        /// </summary>
        public bool getUsuariosUSB(string pasta, ProgressBar pb)
        {
            bool success = true;
            
            pb.Value = 0;
            var pedestres = new System.IO.FileStream(pasta + "pedestres.dat", System.IO.FileMode.Open);
            var usuarios = new System.IO.BinaryReader(pedestres);
            var digitais =new System.IO.FileStream(pasta + "digitais.dat", System.IO.FileMode.Open);
            var digitaisReader = new System.IO.BinaryReader(digitais);
            IList<CidUsuario> pu = RepCidUsbUserManagement.LerDados(usuarios, digitaisReader);
            usuarios.Close();
            digitaisReader.Close();
            pb.Maximum = pu.Count;
            // Files with no users give an empty list.
            var usr = pu.FirstOrDefault();
            for (int i = 0; i < pu.Count; i++)
            {
                var aux = pu[i].PIS.ToString()+";"+
                          pu[i].Nome + ";" +
                          pu[i].Barras+";" +
                          pu[i].RFID.ToString() + ";";
                    
                    string priv = "N";
                    if (pu[i].Priv == 1) priv = "S";

                aux = aux+priv+";"+pu[i].Senha;
            }
            // The bar jumps straight to full, and the method returns true whenever the files are
            // read without an exception.
            pb.Value = pb.Maximum;
            return success;
        }


        /// <summary>
        /// Builds a user list from the "W" lines of arquivo, attaches matching templates from
        /// Digitais.dig beside the executable, and writes usuarios.dat and digitais.dat to pasta.
        /// Both output files are created (truncated) before any input is read.
        /// </summary>
        public void gravaUsuariosUSB(string arquivo, string pasta, ProgressBar pb) {
            var pedestres = new System.IO.FileStream(pasta + "usuarios.dat", System.IO.FileMode.Create);
            var usuarios = new System.IO.BinaryWriter(pedestres);
            var digitais = new System.IO.FileStream(pasta + "digitais.dat", System.IO.FileMode.Create);
            var digitaisReader = new System.IO.BinaryWriter(digitais);
            System.IO.StreamReader sr = new System.IO.StreamReader(arquivo, Encoding.GetEncoding(1252), false);
            IList<CidUsuario> pu = new List<CidUsuario>();
            string line = sr.ReadLine();
            pb.Value = 0;
            // Looks for the template file in the folder of the entry assembly, not the current
            // directory.
            string strDigit = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location);
            strDigit += "\\Digitais.dig";
            bool achou = false;
            while (!String.IsNullOrEmpty(line))
            {
                string[] recs = line.Split(';');
                // Only lines whose first field is "W" in any case become users; other lines are
                // skipped. Fields 1 to 7 follow the same layout as the employee file in
                // enviaDadosFunc.
                if (recs[0].ToUpper() == "W")
                {
                    frmPrincipal.setLog(recs[2] + " adicionado ao arquivo.");
                    CidUsuario usu = new CidUsuario();
                        // As in enviaDadosFunc, "N" in field 7 clears code and password; otherwise
                        // field 3 must parse as uint or the method throws.
                        if (Functions.comparaStr(recs[7], "N"))
                        {
                            usu.Codigo =0;
                            usu.Senha = "";
                        }
                        else {
                        usu.Codigo = uint.Parse(recs[3]);
                        usu.Senha = recs[6];
                        }
                        usu.Barras = recs[3];
                        usu.Nome = recs[2];
                        usu.PIS = ulong.Parse(recs[1]);
                        byte c = Convert.ToByte(Functions.comparaStr(recs[5], "S"));
                        usu.Priv = c;
                        usu.RFID = uint.Parse(recs[4]);
                            pu.Add(usu);
                            if (System.IO.File.Exists(strDigit))
                            {
                                if (usu.Digitais == null)
                                    usu.Digitais = new List<byte[]>();
                                // The whole template file is read again for each user, matching
                                // lines by PIS.
                                System.IO.StreamReader srD = new System.IO.StreamReader(strDigit, Encoding.GetEncoding(1252), false);
                                string linedigit = srD.ReadLine();
                                while (!String.IsNullOrEmpty(linedigit))
                                {
                                    try
                                    {
                                        string[] recsD = linedigit.Split(';');
                                        if (!String.IsNullOrEmpty(recsD[0]) && !String.IsNullOrEmpty(recsD[1]))
                                        {
                                            // Lines that fail to parse or decode as Base64 are
                                            // skipped silently by the empty catch.
                                            if (usu.PIS == ulong.Parse(recsD[0]))
                                            {
                                                usu.Digitais.Add(Convert.FromBase64String(recsD[1]));
                                                achou = true;
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }
                                    linedigit = srD.ReadLine();
                                }
                                srD.Close();
                                srD = null;

                            }
                }
                line = sr.ReadLine();
            
            }
            Controlid.RepCidUsbUserManagement.GravarDados(pu, usuarios, digitaisReader);
            pb.Value = pb.Maximum;
            usuarios.Close();
            digitaisReader.Close();
            // achou turns true when any user gets a template. If none did, the digitais.dat just
            // written is deleted.
            if (!achou && System.IO.File.Exists(pasta+"digitais.dat"))
                System.IO.File.Delete(pasta + "digitais.dat");
        }
    }

}
