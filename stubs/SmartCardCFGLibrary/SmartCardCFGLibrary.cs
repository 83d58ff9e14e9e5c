// Stand-in for the vendor libraries SmartCardCFGLibrary and WatchComm, which can't be had here.
// ReadFile reads the smart-card settings from a plain text file of this stand-in's own layout,
// one "Nome=valor" a line: Setor, Bloco, OffSet, QtdDigitos, ChaveCriptografia.
using System;
using System.Collections.Generic;
using System.IO;

namespace SmartCardCFGLibrary
{
    public class SmartCardProperties
    {
        public Int16 Setor { get; set; }
        public Int16 Bloco { get; set; }
        public Int16 OffSet { get; set; }
        public Int16 QtdDigitos { get; set; }
        public String ChaveCriptografia { get; set; }
    }

    public class SmartCardFileHandlerFacade
    {
        public SmartCardFileHandlerFacade(string chaveArquivo)
        {
        }

        public SmartCardProperties ReadFile(string caminho)
        {
            var valores = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string linha in File.ReadAllLines(caminho))
            {
                int i = linha.IndexOf('=');
                if (i > 0) valores[linha.Substring(0, i).Trim()] = linha.Substring(i + 1).Trim();
            }
            return new SmartCardProperties
            {
                Setor = Int16.Parse(valores["Setor"]),
                Bloco = Int16.Parse(valores["Bloco"]),
                OffSet = Int16.Parse(valores["OffSet"]),
                QtdDigitos = Int16.Parse(valores["QtdDigitos"]),
                ChaveCriptografia = valores["ChaveCriptografia"]
            };
        }
    }
}

namespace WatchComm
{
    // The project imports this namespace and uses nothing from it.
    internal static class Vazio
    {
    }
}
