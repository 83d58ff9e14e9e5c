/*
 * Holds a device's connection settings, with mDadosConexao as one shared static instance.
 */
namespace ZalvoTo
{

    public class DadosConexao
    {
        public string IP = "";
        public int PortaTCP = 1001;
        public string CPF = "";
        public string HASH = "";
        public string modelo = "";

        public bool V2 = false;

        public static DadosConexao mDadosConexao = new DadosConexao();
    }

}
