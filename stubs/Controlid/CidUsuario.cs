// Stand-in for the vendor SDK Controlid (user record and memory-card files), which can't be had
// here. The memory-card files are in a binary layout of this stand-in's own: usuarios.dat holds
// a count and each user (PIS, name, bar code, RFID, privilege, password, code); digitais.dat
// holds, for each user with templates, the PIS, the count and each template (length, bytes).
using System.Collections.Generic;
using System.IO;

namespace Controlid
{
    public class CidUsuario
    {
        public ulong PIS;
        public string Nome;
        public string Barras;
        public uint RFID;
        public byte Priv;
        public string Senha;
        public uint Codigo;
        public List<byte[]> Digitais;
    }

    public static class RepCidUsbUserManagement
    {
        public static void GravarDados(IList<CidUsuario> usuarios, BinaryWriter arqUsuarios, BinaryWriter arqDigitais)
        {
            arqUsuarios.Write(usuarios.Count);
            foreach (CidUsuario u in usuarios)
            {
                arqUsuarios.Write(u.PIS);
                arqUsuarios.Write(u.Nome ?? "");
                arqUsuarios.Write(u.Barras ?? "");
                arqUsuarios.Write(u.RFID);
                arqUsuarios.Write(u.Priv);
                arqUsuarios.Write(u.Senha ?? "");
                arqUsuarios.Write(u.Codigo);
                if (u.Digitais == null || u.Digitais.Count == 0)
                    continue;
                arqDigitais.Write(u.PIS);
                arqDigitais.Write(u.Digitais.Count);
                foreach (byte[] d in u.Digitais)
                {
                    arqDigitais.Write(d.Length);
                    arqDigitais.Write(d);
                }
            }
            arqUsuarios.Flush();
            arqDigitais.Flush();
        }

        public static IList<CidUsuario> LerDados(BinaryReader arqUsuarios, BinaryReader arqDigitais)
        {
            var lista = new List<CidUsuario>();
            for (int n = arqUsuarios.ReadInt32(); n > 0; n--)
                lista.Add(new CidUsuario
                {
                    PIS = arqUsuarios.ReadUInt64(), Nome = arqUsuarios.ReadString(), Barras = arqUsuarios.ReadString(),
                    RFID = arqUsuarios.ReadUInt32(), Priv = arqUsuarios.ReadByte(), Senha = arqUsuarios.ReadString(), Codigo = arqUsuarios.ReadUInt32()
                });
            while (arqDigitais != null && arqDigitais.BaseStream.Position < arqDigitais.BaseStream.Length)
            {
                ulong pis = arqDigitais.ReadUInt64();
                var digitais = new List<byte[]>();
                for (int n = arqDigitais.ReadInt32(); n > 0; n--)
                    digitais.Add(arqDigitais.ReadBytes(arqDigitais.ReadInt32()));
                CidUsuario u = lista.Find(x => x.PIS == pis);
                if (u != null)
                    u.Digitais = digitais;
            }
            return lista;
        }
    }
}
