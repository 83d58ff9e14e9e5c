/*
 * Wraps a RepCid device client with one method per operation the main form offers: connecting,
 * setting the clock and daylight-saving dates, sending employer and employee data, collecting AFD
 * records, erasing users, and backing up or restoring fingerprint templates. Every device call
 * goes through the one rep instance that conecta connects. Text files are semicolon-separated in
 * code page 1252, and the list readers stop at the first empty line. Progress is reported by
 * setting the maximum of the caller's ProgressBar and incrementing its value, capped at that
 * maximum. The USB methods work on local .dat files through RepCidUsbUserManagement instead of the
 * device.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Controlid;
using System.Text.RegularExpressions;
using System.IO;
using System.Windows.Forms;

namespace ixverenIDClass
{
    public class funcRep
    {
        /// <summary>
        /// The single device client shared by all methods; conecta sets its credentials and
        /// connection.
        /// </summary>
        RepCid rep;
        private bool IDClass;

        public funcRep(bool IDClass)
        {
            // Read by conecta to decide whether the login and password are applied.
            this.IDClass = IDClass; 
            rep = new RepCid();
        }

        /// <summary>
        /// The reader is closed here, so callers must reopen the file.
        /// </summary>
        int contaLinha(StreamReader sr)
        {
            // Lines end in CRLF or LF alone; a last line without an ending counts too.
            Regex r = new Regex("\n");
            String txt = sr.ReadToEnd();
            sr.Close();
            sr.Dispose();
            // Counts "\n" matches plus one for an unterminated last line: "a\r\nb" gives 1+1=2,
            // "a\nb\n" gives 2, empty text gives 0.
            return r.Matches(txt).Count + (txt.Length > 0 && !txt.EndsWith("\n") ? 1 : 0);
        }

        /// <summary>
        /// Maps each char to the byte of its code; Convert.ToByte throws OverflowException for any
        /// char above 255.
        /// </summary>
        public static Byte[] StrToByteArray(String str)
        {
            Byte[] a = new Byte[str.Length];

            for (int i = 0; i <= str.Length - 1; i++)
            {
                a[i] = Convert.ToByte(str[i]);
            }
            return a;
        }


        /// <summary>
        /// The iDClass credentials must be set before Conectar; only OK counts as success.
        /// </summary>
        public bool conecta(String ip,int porta,uint chave,String login,String password)
        {
            if (IDClass)
            {
                rep.iDClassLogin = login;
                rep.iDClassPassword = password;
            }
 
            RepCid.ErrosRep r = rep.Conectar(ip, porta, chave);
            if (r == RepCid.ErrosRep.OK)
                return true;
            else
                return false;
        }

        public bool enviaDataHora()
        {
            bool ret = false;
            DateTime d = DateTime.Now;
            // False when the call itself fails; otherwise the device's own result returned in ret.
            if (!rep.GravarDataHora(d.Year,d.Month,d.Day,d.Hour,d.Minute,d.Second,out ret))
                return false;
            return ret;
        }

        public bool enviaHVerao(int iano,int imes,int idia,int fano,int fmes,int fdia)
        {
            bool ret = false;
            // All six values pass straight through, including the zeros the form sends when no
            // dates are given.
            if (!rep.GravarConfigHVerao(iano, imes, idia, fano, fmes, fdia, out ret))
                return false;
            return ret;
        }

        public bool enviaDadosEmp(String fileName)
        {
            bool ret = false;
            int tip = 0;
            // Only the first line is used; its fields are number;company name;CEI;location.
            StreamReader sr = new StreamReader(fileName, Encoding.GetEncoding(1252), false);
            String linha = sr.ReadLine();
            sr.Close();
            String[] campos = linha.Split(';');
                      
            String num = campos[0];
            String rzSocial = campos[1];
            String cei = campos[2];
            String local = campos[3];


            // The number's length picks its type: 14 characters gives 1, 11 gives 2, e.g.
            // "12345678901" gives 2; any other length returns false without contacting the device.
            if (num.Length == 14)
                tip = 1;
            else if (num.Length == 11)
                tip = 2;
            else
                return false;

            // The result is the return value of GravarEmpregador.
            if ((tip > 0) && (rep.GravarEmpregador(num, tip, cei, rzSocial, local, out ret))) 
                return true;
            else
                return false;
        }



        public bool getAfd(String fileName,int nsrInicial, out int numRegistros)
        {
            numRegistros = 0;

            StreamWriter file = null;

            String linha = "";

            int cont = 0;
            try
            {

                // Starts a device read from the given NSR; LerAFD then returns one record per call
                // until it returns false.
                if (!rep.BuscarAFD(nsrInicial, false))
                    return false;




                file = new StreamWriter(fileName, false, Encoding.GetEncoding(1252));
                while (rep.LerAFD(out linha))
                {
                    // The character at offset 9 is the record type; a line shorter than ten
                    // characters makes Substring throw into the catch below.
                    var tipo = linha.Substring(9, 1);
                    if (String.Equals(tipo, "3", StringComparison.InvariantCultureIgnoreCase))
                    {
                        cont++;
                        // Write adds no line ending, so each record is stored exactly as LerAFD
                        // returned it.
                        file.Write(linha);
                        file.Flush();
                    }

                }
                file.Close();
 
            }
            catch (Exception r)
            {
                MessageBox.Show("ERRO: " + r.Message + "\r\n" + r.StackTrace);
                return false;
            }
            // Set only when the whole read succeeds; on error it stays 0.
            numRegistros = cont;
            return (true);
        }



        /// <summary>
        /// Line fields: operation;PIS;name;code;RFID;privilege;password;password flag. "E" removes
        /// the user by PIS, anything else writes the user.
        /// </summary>
        public bool enviaDadosFunc(String fileName, ProgressBar pb)
        {
            bool ret = true;
            bool ret1 = false;
            StreamReader file = new StreamReader(fileName, Encoding.GetEncoding(1252), false);
            pb.Value = 0;
            // contaLinha closes the reader, which is why the file is opened again below.
            pb.Maximum = contaLinha(file);

            // An empty file counts as success with a full bar.
            if (pb.Maximum == 0)
            {
              pb.Maximum = 1;
              pb.Value = 1;
              return ret;
            }

            file = new StreamReader(fileName, Encoding.GetEncoding(1252), false);
            String linha = file.ReadLine();

            // Stops at end of file or at the first empty line, so lines after a blank one are not
            // sent.
            while (!String.IsNullOrEmpty(linha))
            {
                String[] campos = linha.Split(';');
                // Once any line fails the result stays false: sucesso carries the earlier result
                // and ret1 the current one, so results true, false, true end as false.
                bool sucesso = ret;

                long pis = long.Parse(campos[1]);


                

                    if (!frmPrincipal.comparaStr(campos[0], "E"))
                    {
                        
                        // "S" gives privilege 1, anything else 0.
                        Int32 priv = Convert.ToInt32(frmPrincipal.comparaStr(campos[5], "S"));


                        int codigo = int.Parse(campos[3]);
                        String senha = campos[6];
                        // "N" in position 7 sends code 0 and an empty password; position 3 still
                        // goes as the bar code text.
                        if (frmPrincipal.comparaStr(campos[7], "N"))
                        {
                            codigo = 0;
                            senha = "";
                        }
                        rep.GravarUsuario(pis, campos[2], codigo, campos[3], senha, uint.Parse(campos[4]), priv, out ret1);
                    }
                    else
                        {
                        rep.RemoverUsuario(pis, out ret1);
                        // Forced to true, so removals never turn the result false.
                        ret1 = true;                    
                        }
                    if (!ret1)
                        ret = false;
                    else
                        ret = sucesso;

                linha = file.ReadLine();
                if (pb.Value < pb.Maximum)
                    pb.Value += 1;
            }
            return ret;
        }

        /// <summary>
        /// Writes one "PIS;template" line per template of every user, the layout restoreDig reads.
        /// </summary>
        public bool backupDig(String fileName, ProgressBar pb)
        {
            int t = 0;

            // t becomes the progress maximum, while the loop itself walks the rows of
            // rep.Usuarios.
            if (!rep.CarregarUsuarios(false, out t))
                return false;


            pb.Value = 0;
            pb.Maximum = t;

            StreamWriter file;
            
            
            
            file = new StreamWriter(fileName, false, Encoding.GetEncoding(1252));

             for (int i = 0; i <= rep.Usuarios.Rows.Count - 1; i++)
             {
                 DataRow r = rep.Usuarios.Rows[i];
                 
                 int nd = 0;

                 rep.CarregarTemplatesUsuario(long.Parse(r["PIS"].ToString()), out nd);
                 // Users with no templates write nothing and only advance the bar.
                 if (nd > 0)
                 {
                     String txtD = null;

                     while (rep.LerTemplateStr(out txtD))
                     {
                         String linha = r["PIS"].ToString() + ";" + txtD;
                         file.WriteLine(linha);
                         file.Flush();
                     }
                 }
                
                 if (pb.Value < pb.Maximum)
                     pb.Value += 1;
             }
             file.Close();
             return true;
        }


        /// <summary>
        /// The first line seen for a PIS deletes all that user's templates on the device, then
        /// every line adds its template, so each listed user ends with the set in the file.
        /// </summary>
        public bool restoreDig(String fileName, ProgressBar pb) 
        {

            StreamReader file = new StreamReader(fileName, Encoding.GetEncoding(1252), false);
            pb.Value = 0;
            pb.Maximum = contaLinha(file);
            
            file = new StreamReader(fileName, Encoding.GetEncoding(1252), false);
            String linha = file.ReadLine();
            bool ret = false, ret1 = false;

            ArrayList lst = new ArrayList();
            while (!(String.IsNullOrEmpty(linha)))
            {
                String[] campos = linha.Split(';');

                // Lines missing either field are skipped but still advance the bar.
                if ((!String.IsNullOrEmpty(campos[0])) && (!String.IsNullOrEmpty(campos[1])))
                {
                    // lst compares PIS text, so "0123" and "123" each trigger their own delete.
                    if (lst.IndexOf(campos[0]) < 0)
                    {
                        rep.ApagarTemplatesUsuario(long.Parse(campos[0]), out ret1);
                        lst.Add(campos[0]);
                    }
                
                
                    rep.GravarTemplateUsuarioStr(long.Parse(campos[0]), campos[1], out ret);
                }
                if (pb.Value < pb.Maximum)
                    pb.Value += 1;
                linha = file.ReadLine();
            }
            file.Close();
            return true;
        }

        /// <summary>
        /// Loads the device's user list and removes each user by PIS.
        /// </summary>
        public bool apagaUsuarios(ProgressBar pb)
        {
            int t = 0;
            bool ret=true;
            if (!rep.CarregarUsuarios(false, out t))
                return false;

            pb.Value = 0;
            pb.Maximum = t;
            for (int i = 0; i <= rep.Usuarios.Rows.Count - 1; i++)
            {
                DataRow r = rep.Usuarios.Rows[i];
                
                rep.RemoverUsuario(long.Parse(r["PIS"].ToString()), out ret);
                if (pb.Value < pb.Maximum)
                    pb.Value += 1;
            }
            // The result is the out value of the last removal only, or true when the device lists
            // no users.
            return ret;
        }

        /// <summary>
        /// pasta must end with a separator because names are appended; FileMode.Open throws if
        /// pedestres.dat or digitais.dat is missing.
        /// </summary>
        public bool getUsuariosUSB(String pasta, ProgressBar pb)
        {

            bool result = true;
            pb.Value = 0;

            using (FileStream fs1 = new FileStream(pasta+"pedestres.dat", FileMode.Open))
            using (BinaryReader br1 = new BinaryReader(fs1))
            using (FileStream fs2 = new FileStream(pasta+"digitais.dat", FileMode.Open))
            using (BinaryReader br2 = new BinaryReader(fs2))
            {

            IList<CidUsuario> p = RepCidUsbUserManagement.LerDados(br1, br2);

            // The bar's maximum is the user count, and it is filled in one step at the end.
            pb.Maximum = p.Count;

            CidUsuario cu = p.FirstOrDefault();

            Int64 index = 0;
            while (index < p.Count)
            {
            

                    CidUsuario cu1 = p[(int) index];
                    String linha = cu1.PIS.ToString() + ";" + cu1.Nome + ";" + cu1.Barras + ";" + cu1.RFID.ToString() + ";";
                    String ret = "N";
                    if (cu1.Priv == 1)
                        ret = "S";
                    linha += ret + ";" + cu1.Senha;
                    index++;
            }
            }
            pb.Value = pb.Maximum;
            return result;
        }

        /// <summary>
        /// Turns lines whose first field is "W", in any case, into users with the same field layout
        /// as enviaDadosFunc and writes them to usuarios.dat and digitais.dat in pasta.
        /// </summary>
        public void gravaUsuariosUSB(String arquivo, String pasta, ProgressBar pb)
        {

            

            using (Stream fs1 = new FileStream(pasta+"usuarios.dat", FileMode.Create))
            using (BinaryWriter bw = new BinaryWriter(fs1))
            using (Stream fs2 = new FileStream(pasta+"digitais.dat", FileMode.Create))
            using (BinaryWriter bw1 = new BinaryWriter(fs2))
            {


                StreamReader file = new StreamReader(arquivo, Encoding.GetEncoding(1252), false);


                IList<CidUsuario> c = new List<CidUsuario>();

                

                String linha = file.ReadLine();
                pb.Value = 0;
                // Reading stops at the first empty line.
                while (!(String.IsNullOrEmpty(linha)))
                {
                    String[] campos = linha.Split(';');
                    if (campos[0].ToUpper() == "W")
                    {
                        CidUsuario cu = new CidUsuario();
                        // "N" gives code 0 and an empty password; otherwise the code is parsed
                        // from field 3 as uint.
                        if (frmPrincipal.comparaStr(campos[7], "N"))
                        {
                            cu.Codigo = 0;
                            cu.Senha = "";
                        }
                        else
                        {
                            cu.Codigo = uint.Parse(campos[3]);
                            cu.Senha = campos[6];
                        }

                        // Field 3 is also stored as the bar code text.
                        cu.Barras = campos[3];
                        cu.Nome = campos[2];
                        cu.PIS = ulong.Parse(campos[1]);
                        Byte pv = Convert.ToByte(frmPrincipal.comparaStr(campos[5], "S"));
                        cu.Priv = pv;
                        cu.RFID = uint.Parse(campos[4]);

                        c.Add(cu);
                    }
                    linha = file.ReadLine();
                }

                RepCidUsbUserManagement.GravarDados(c, bw, bw1);
                pb.Value = pb.Maximum;
                // Closing the writers also closes their streams, which must happen before
                // digitais.dat can be deleted; afterwards only usuarios.dat remains.
                bw.Close();
                bw1.Close();
                if (File.Exists(pasta+"digitais.dat"))
                {
                    File.Delete(pasta + "digitais.dat");
                } 
            }
        }
    }
}
