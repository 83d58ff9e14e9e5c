/*
 * Reads smart card layout settings from a file through SmartCardFileHandlerFacade and copies them
 * into this object's sector, block, offset, encrypted key and digit count properties.
 */
using System;
using SmartCardCFGLibrary;
using WatchComm;

namespace ConfigTeltevel
{
   public class SmartCardStruct
    {
        public Int16 SmartCardSector { get; set; }

        public Int16 SmartCardBlockNumber { get; set; }

        public Int16 SmartCardOffset { get; set; }

        public String SmartCardEncryptedKey { get; set; }

        public Int16 SmartCardMaxDigitCount { get; set; }

        /// <summary>
        /// Each call builds a new facade from a literal key string, reads filePath, then overwrites
        /// all five properties with the values read.
        /// </summary>
        public void getSmartCardStructToFile(String filePath)
        {
            SmartCardFileHandlerFacade smartCardFileHandler = new SmartCardFileHandlerFacade("YOUR-SMARTCARD-FILE-KEY");
            SmartCardProperties myCopyOfSmartCardProperties = smartCardFileHandler.ReadFile(filePath);

            SmartCardSector = myCopyOfSmartCardProperties.Setor;
            SmartCardBlockNumber = myCopyOfSmartCardProperties.Bloco;
            SmartCardOffset = myCopyOfSmartCardProperties.OffSet;
            SmartCardEncryptedKey = myCopyOfSmartCardProperties.ChaveCriptografia;
            SmartCardMaxDigitCount = myCopyOfSmartCardProperties.QtdDigitos;
        }
    }
}
