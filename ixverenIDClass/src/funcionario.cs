/*
 * Plain data holder for one employee's PIS, name, password, code, bar code, RFID and privilege.
 */
using System;


namespace ixverenIDClass
{
    public class funcionario
    {
        public Int64 PIS;
        public String nome;
        public String senha;
        public int codigo;
        public String barras;
        public int rfId;
        public Byte privilegio;
    }
}
