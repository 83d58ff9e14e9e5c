/*
 * Exposes a fingerprint reader and a card reader to COM clients through the dual interface
 * IBiometria, which BiometriaDLL implements. Fingerprint capture goes through the managed
 * UNIONCOMM UCBioBSP wrapper: get_fir looks for a reader named FOH02RF, enrolls a finger and packs
 * a 59-byte header followed by the exported templates into one byte array. Card reading instead
 * calls the native UCBioBSP.dll directly through P/Invoke, in the order Init, OpenDevice,
 * ReadSerial, CloseDevice, Terminate, and turns the serial into a 14-digit decimal string. The
 * caption text, cancel text and last error text are static fields, so every instance in the
 * process shares them.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using UNIONCOMM.SDK.UCBioBSP;

namespace Biometriadll


{
    /// <summary>
    /// A dual interface lets COM clients bind either through IDispatch by name or through the
    /// vtable, and its GUID is the identity that built clients use to find it.
    /// </summary>
    [ComVisible(true)]

    [Guid("C485B57D-DDCA-4712-A45B-69107CDD3F20")]

    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IBiometria
    {
        
        /// <summary>
        /// Backed by a static field in BiometriaDLL, so a value set through one object is seen by
        /// every other object in the same process.
        /// </summary>
        string Nome_empresa
        {

            //Define o título do da tela de captura da biometria
            get;
            set;

        }


        /// <summary>
        /// get_fir reads this text as the cancel message of the capture window.
        /// </summary>
        string msg_saida
        {
            //diz ao sistema qual é o texto que será apresentado caso a pessoa tente sair sem fazer uma leitura válida
            get;
            set;
        }

        /// <summary>
        /// Read-only, because only get_fir writes the underlying text, and only on its failure
        /// paths; the text stays until a later failure replaces it.
        /// </summary>
        string msg_erro
        {
            get;
        }

        /// <summary>
        /// Returns the card serial as a 14-digit decimal string, or an empty string when the reader
        /// cannot be initialised, opened or read.
        /// </summary>
        string GetCardNum();

        /// <summary>
        /// Takes a decimal enrolment id that must fit a UInt32, and returns the packed header and
        /// templates, or null when no capture completes.
        /// </summary>
        byte[] getBytesBio(string id);

    }




    /// <summary>
    /// With ClassInterfaceType.None, COM sees only the members of IBiometria, not an automatically
    /// generated class interface.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("4221E316-A4F3-4B05-AE36-924F324B52D5")]
    [ComVisible(true)]
    public class BiometriaDLL : IBiometria
    {

        /// <summary>
        /// Every DllImport below loads the native library from this absolute path rather than
        /// through the DLL search order.
        /// </summary>
        private const string _dllLocation = "C:\\Windows\\system32\\UCBioBSP.dll";

        private static string nome = "A sua empresa";
        private static string msg = "Deseja sair";
        /// <summary>
        /// Starts empty and is assigned only inside get_fir.
        /// </summary>
        private static string msgerro = "";



        /// <summary>
        /// Replaced by a new wrapper on each get_fir call; getNumCartao does not use it and works
        /// through a native handle instead.
        /// </summary>
        private static UNIONCOMM.SDK.UCBioBSP.UCBioAPI m_UCBioAPI = null;
        /// <summary>
        /// Reset to 0 at the start of each get_fir call, then passed to CloseDevice before an open,
        /// after a capture and in the finally block.
        /// </summary>
        private static Int16 m_OpenedDeviceID = 0;
        /// <summary>
        /// Filled by EnumerateDevice; get_fir matches its entries by Name to pick the reader.
        /// </summary>
        private static UNIONCOMM.SDK.UCBioBSP.UCBioAPI.Type.DEVICE_INFO_EX[] m_DeviceInfoEx;
        /// <summary>
        /// Cleared at the start of get_fir and again in its finally block, so no capture handle
        /// carries over between calls.
        /// </summary>
        private static UNIONCOMM.SDK.UCBioBSP.UCBioAPI.Type.HFIR m_hEnrolledFIR = null;



        public string Nome_empresa
        {

            get
            {
                return nome;
            }
            set
            {
                nome = value;
            }

        }

        public string msg_saida
        {
            get
            {
                return msg;
            }
            set
            {
                msg = value;
            }
        }

        public string msg_erro
        {
            get
            {
                return msgerro;
            }

        }



        #region Estruturas Externas

        /// <summary>
        /// The inline strings of 64, 256, 64 and 64 characters mirror fixed-size character arrays
        /// of the native device record used in the EnumerateDevice import signature.
        /// </summary>
        private struct ucbioapi_deviceinfoex
        {
            public ushort NameID;
            public ushort Instance;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            private string Name;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            private string Description;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            private string Dll;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            private string Sys;
            public UInt32 Brightness;
            public UInt32 Contrast;
            public UInt32 Gain;
            public UInt32[] Reserved;
        }


        private struct fir_payload
        {
            public Int32 Length;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4000)]

            public byte[] Data;
        }


        /// <summary>
        /// With Pack = 1, five inline UInt32 values make a 20-byte buffer for ReadSerial to fill;
        /// getNumCartao reads only the first two words.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        private struct cartao
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public UInt32[] cartaocod;
        }
        #endregion



        #region Funções Externas


        /// <summary>
        /// getNumCartao treats a return value of 0 from each of these imports as success.
        /// </summary>
        [DllImport(_dllLocation, CallingConvention = CallingConvention.StdCall)]
        private static extern Int32 UCBioAPI_Init(out Int32 phandler);


        [DllImport(_dllLocation, CallingConvention = CallingConvention.StdCall)]
        private static extern UInt32 UCBioAPI_EnumerateDevice(Int32 handle, out UInt32 nNumDevice, out Int16[] nDeviceID, out ucbioapi_deviceinfoex[] m_DeviceInfoEx);


        [DllImport(_dllLocation, CallingConvention = CallingConvention.StdCall)]
        private static extern UInt32 UCBioAPI_OpenDevice(Int32 hHandle, Int16 nDeviceID);

        [DllImport(_dllLocation, CallingConvention = CallingConvention.StdCall)]
        private static extern UInt32 UCBioAPI_SC_ReadSerial(Int32 hHandle, out cartao pResultBuff, out ushort nResultLen, ushort wLed);

        [DllImport(_dllLocation, CallingConvention = CallingConvention.StdCall)]
        private static extern UInt32 UCBioAPI_Terminate(Int32 hHandle);

        [DllImport(_dllLocation, CallingConvention = CallingConvention.StdCall)]
        private static extern UInt32 UCBioAPI_CloseDevice(Int32 hHandle, Int16 nDeviceID);



        #endregion




        /// <summary>
        /// Gives uppercase hex with at least two digits: 0xA becomes "0A" and 0x1A3 becomes "1A3".
        /// </summary>
        private static string intToHexString(UInt32 b)
        {

            return padString(b.ToString("X"));

        }




        /// <summary>
        /// Left-pads with '0' up to two characters, and longer strings pass through unchanged.
        /// </summary>
        private static string padString(string s)
        {

            while (s.Length < 2)
            {
                s = "0" + s;
            }
            return s;
        }

        //Função que captura a digital e retorna os templates precedidos de um cabeçalho
        private static Byte[] get_fir(string id)
        {

            uint Count;

            uint nRtn;

            Int16[] nDeviceID;



            Byte[] fir_id = null;

            // Each call starts from a new wrapper and cleared device and handle state.
            m_UCBioAPI = new UNIONCOMM.SDK.UCBioBSP.UCBioAPI();
            m_OpenedDeviceID = 0;
            m_hEnrolledFIR = null;
            // EnumerateDevice runs before the try, so an exception from it bypasses the finally
            // block.
            nRtn = m_UCBioAPI.EnumerateDevice(out Count, out nDeviceID, out m_DeviceInfoEx);//Verifica um dispositivo de biometria conectado
            
            try
            {
               
                //Chegou com dispositivo.
                    if (Count != 0)
                    {

                        // The loop carries on after a capture, so with two readers named FOH02RF
                        // the second result replaces fir_id.
                        for (int i = 0; i < Count; i++)
                        {

                            Int16 nID;

                            if (m_DeviceInfoEx[i].Name == "FOH02RF")
                            {

                                // Instance goes into the high byte and NameID into the low byte:
                                // NameID 2 with Instance 1 gives 2 + 256 = 258.
                                nID = (Int16)(m_DeviceInfoEx[i].NameID + (m_DeviceInfoEx[i].Instance << 8));


                                // On the first match this closes id 0, because m_OpenedDeviceID
                                // was reset above.
                                nRtn = m_UCBioAPI.CloseDevice(m_OpenedDeviceID);
                                nRtn = m_UCBioAPI.OpenDevice(nID);
                            

                                if (nRtn == UNIONCOMM.SDK.UCBioBSP.UCBioAPI.Error.NONE)
                                {
                                    // Recorded so that the close after the capture and the close
                                    // in finally both target this reader.
                                    m_OpenedDeviceID = nID;
                                    
                                    UNIONCOMM.SDK.UCBioBSP.UCBioAPI.Type.HFIR EnrollNum;

                                    UNIONCOMM.SDK.UCBioBSP.UCBioAPI.Type.FIR_PAYLOAD payload = new UNIONCOMM.SDK.UCBioBSP.UCBioAPI.Type.FIR_PAYLOAD();
                                    // Convert.ToUInt32 throws on an id that is not a decimal in
                                    // the UInt32 range, such as "-1" or "abc"; the finally block
                                    // still runs.
                                    payload.Data = Convert.ToUInt32(id).ToString();
                                    // message that is diplayed at the top of the capturing window
                                    UNIONCOMM.SDK.UCBioBSP.UCBioAPI.Type.WINDOW_OPTION option = new UNIONCOMM.SDK.UCBioBSP.UCBioAPI.Type.WINDOW_OPTION();
                                    option.CaptionMsg = nome;
                                    // message that is displayed when the user tries to cancel the capture
                                    option.CancelMsg = msg;
                               
                                    
                                    nRtn = m_UCBioAPI.Enroll(ref m_hEnrolledFIR, out EnrollNum, payload, -1, null, option);

                                    if (nRtn == UNIONCOMM.SDK.UCBioBSP.UCBioAPI.Error.NONE)
                                    {
                                       
                                        m_hEnrolledFIR = EnrollNum;


                                      
                                            // A null handle with a success code ends the call with
                                            // null, and finally still closes the reader.
                                            if(m_hEnrolledFIR == null)
                                        {
                                            msgerro = "Não foi possível dectetar digital !";
                                            return null;
                                        }


                                        UNIONCOMM.SDK.UCBioBSP.UCBioAPI.Export export = new UNIONCOMM.SDK.UCBioBSP.UCBioAPI.Export(m_UCBioAPI);

                                        UNIONCOMM.SDK.UCBioBSP.UCBioAPI.Type.FIR firEnrolledFIR;
                                        m_UCBioAPI.GetFIRFromHandle(m_hEnrolledFIR, out firEnrolledFIR);



                                        UNIONCOMM.SDK.UCBioBSP.UCBioAPI.Export.EXPORT_DATA templatesInfo;
                                        // The layout built below counts 800 bytes per finger, for
                                        // two templates of this SIZE400 type.
                                        export.FIRToTemplate(firEnrolledFIR, out templatesInfo, UNIONCOMM.SDK.UCBioBSP.UCBioAPI.Type.TEMPLATE_TYPE.SIZE400);


                                       


                                        int FingerID = int.Parse(templatesInfo.FingerInfo[0].FingerID.ToString());


                                        // BitConverter uses machine byte order, which is
                                        // little-endian on Windows x86 and x64, so id "258"
                                        // becomes 02 01 00 00 in bytes 0 to 3.
                                        Byte[] nEnrollid = BitConverter.GetBytes(Convert.ToUInt32(id));


                                        DateTime now = DateTime.Now;


                                        Byte[] d = BitConverter.GetBytes(now.Day);
                                        Byte[] m = BitConverter.GetBytes(now.Month);
                                        // Year is cast to Int16 so that it fills exactly bytes 8
                                        // and 9. The other parts keep only the low byte of their
                                        // Int32, which is enough for values up to 59.
                                        Byte[] y = BitConverter.GetBytes((Int16)now.Year);
                                        Byte[] h = BitConverter.GetBytes(now.Hour);
                                        Byte[] M = BitConverter.GetBytes(now.Minute);
                                        Byte[] s = BitConverter.GetBytes(now.Second);




                                        // Layout: id in bytes 0 to 3, the first magic token in 4,
                                        // bytes 5 to 7 left zero by default, the date and time in
                                        // 8 to 14, zeros through 55, and the last three tokens in
                                        // 56 to 58.
                                        Byte[] biodata = new Byte[59];

                                        // Each token is parsed as hex by Convert.ToInt32(..., 16)
                                        // when it is stored.
                                        string strMagicNum = "41 01 20 03";

                                        string[] strMagicNumSplit = strMagicNum.Split(' ');

                                        // início do cabeçalho.
                                        biodata[0] = nEnrollid[0];
                                        biodata[1] = nEnrollid[1];
                                        biodata[2] = nEnrollid[2];
                                        biodata[3] = nEnrollid[3];

                                        biodata[4] = (Byte)Convert.ToInt32(strMagicNumSplit[0], 16);

                                        


                                        //data da biometria

                                        //ano
                                        biodata[8] = y[0];
                                        biodata[9] = y[1];

                                        // mês
                                        biodata[10] = m[0];

                                        //dia
                                        biodata[11] = d[0];

                                        //hora
                                        biodata[12] = h[0];

                                      

                                        //minuto
                                        biodata[13] = M[0];

                                       
                                        //segundo
                                        biodata[14] = s[0];

                                        // A new byte array is already zero-filled, so this loop
                                        // only restates those zeros.
                                        for (int t = 15; t < 56; t++)
                                        {
                                            biodata[t] = 0;

                                        }


                                        // These three bytes are also written between the templates
                                        // of consecutive fingers below.
                                        biodata[56] = (Byte)Convert.ToInt32(strMagicNumSplit[1], 16);
                                        biodata[57] = (Byte)Convert.ToInt32(strMagicNumSplit[2], 16);
                                        biodata[58] = (Byte)Convert.ToInt32(strMagicNumSplit[3], 16);

                                        // fim do cabeçalho

                                        fir_id = new Byte[(templatesInfo.FingerInfo.Length * 800) + (templatesInfo.FingerInfo.Length * 3) + 56]; // a biometria de cada dedo tem 800 caracteres digitais mais 3 magicnumber



                                        // The size n*800 + n*3 + 56 equals the bytes written only
                                        // when every template holds 400 bytes. The 59-byte header
                                        // uses the 3 separator bytes that the last finger does not
                                        // need, so two fingers give 1600 + 6 + 56 = 1662 = 59 +
                                        // 800 + 3 + 800.
                                        int k;

                                            // k ends at 59 and then serves as the running write
                                            // index for the templates.
                                            for (k = 0; k < 59; k++) // Popular o cabeçalho 
                                            {
                                                fir_id[k] = biodata[k];
                                            }

                                   
                                        // For each finger, both templates are copied back to back,
                                        // and the three-byte separator goes only between fingers,
                                        // never after the last one.
                                        for (int aux = 0; aux < templatesInfo.FingerInfo.Length; aux++)
                                        {

                                            foreach (byte v in templatesInfo.FingerInfo[aux].Template[0].Data)// Popular o primeiro template do dedo
                                            {
                                                fir_id[k++] = v;
                                            }

                                            // Popular o segundo template do dedo

                                            foreach (byte v in templatesInfo.FingerInfo[aux].Template[1].Data)
                                            {
                                                fir_id[k++] = v;
                                            }
                                            if (aux + 1 < templatesInfo.FingerInfo.Length)// inserir magic number entre as digitais
                                            {
                                                fir_id[k++] = biodata[56];
                                                fir_id[k++] = biodata[57];
                                                fir_id[k++] = biodata[58];
                                            }
                                        }

                                        

                                    }
                                    else
                                    {
                                        // Cancelled or failed capture: the SDK's code is kept in msg_erro.
                                        msgerro = "Função enroll falhou! - " + nRtn.ToString();
                                    }



                                    // Close the handle of the device
                                    nRtn = m_UCBioAPI.CloseDevice(m_OpenedDeviceID);


                                }



                                else
                                {
                                    // Code 513 from OpenDevice is reported as a missing driver,
                                    // while any other open failure gets the generic text without
                                    // its code.
                                    if (nRtn == 513)
                                    {
                                        msgerro = "Driver não esta instalado ";
                                    }
                                    else
                                    {
                                        msgerro = "Função enroll falhou! - ";
                                    }


                                    // The method returns at the first matching reader that fails
                                    // to open, without trying later readers.
                                    return null;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Reached only when no reader is enumerated. If readers exist but none is
                        // named FOH02RF, fir_id stays null and msgerro keeps its earlier text.
                        msgerro = "Hadware não encontrado";
                    }
            }
            finally
            {
                // This runs on every exit, including the early null returns and exceptions, so the
                // next call does not start from a stale capture handle or an open reader.
                m_hEnrolledFIR = null;
                // After a capture this is a second close of the same reader, and it uses id 0 when
                // nothing was opened.
                m_UCBioAPI.CloseDevice(m_OpenedDeviceID);

            }
            return fir_id;
        }


        private static string getNumCartao()
        {
           
            // Stays empty unless Init, OpenDevice and ReadSerial all return 0.
            String numcartao = "";


            int nRtn, handle;
            
            // Call UCBioBSP API's BioAPI_Init()
            nRtn = UCBioAPI_Init(out handle);
            

            if (nRtn == 0)
            {

                // Call UCBioBSP API's BioAPI_OpenDevice()
                nRtn = (int)UCBioAPI_OpenDevice(handle, 19);

                // Open device successfully.
                if (nRtn == 0)
                {
                    // sSize is passed as out, so ReadSerial sets it, and the conversion below does
                    // not read it.
                    ushort sSize = 5; //Sempre usar 5 para número de cartão 
                    ushort wLed = 0x0001;   // Ligar Led interno (0=Desligar,1=Ligado)       

                     cartao pResultBuff;
                    // Call UCBioBSP API's BioAPI_SC_ReadSerial()
                    nRtn = (int)UCBioAPI_SC_ReadSerial(handle, out pResultBuff, out sSize, wLed);

                    // Read Serial successfully.
                    if (nRtn == 0)
                    {
                        // The first word is padded to eight hex digits so the byte swap below sees
                        // four full bytes, while the second word is padded only to two.
                        string val = intToHexString(pResultBuff.cartaocod[0]);
                        while (val.Length < 8)
                        {
                            val = "0" + val;
                        }
                        // Código encontrado
                        val = (val + intToHexString(pResultBuff.cartaocod[1]));


                        // The first word's four bytes are reversed and the first two hex digits of
                        // the second word are appended. Words 0x12345678 and 0x9A give
                        // "785634129A", which is 516842328730 and is formatted as
                        // "00516842328730". Ten hex digits stay below 14 decimal digits, and a
                        // second word above 0xFF contributes only its leading two digits.
                        string strbefore;
                        string strafter;

                        // Calculo para transformar codigo bin em numérico
                        strbefore = val.Substring(6, 2) + val.Substring(4, 2) + val.Substring(2, 2) + val.Substring(0, 2) + val.Substring(8, 2);

                        // Código convertido
                        strafter = (long.Parse(strbefore, System.Globalization.NumberStyles.HexNumber)).ToString("00000000000000");

                        numcartao = strafter;

                        
                    }

                    // Call UCBioBSP API's BioAPI_CloseDevice()
                    nRtn = (int)UCBioAPI_CloseDevice(handle, 19);
                }
                // Call UCBioBSP API's BioAPI_Terminate()
                nRtn = (int)UCBioAPI_Terminate(handle);

               
            }
            
            
            // Terminate runs whenever Init succeeded, and CloseDevice only when OpenDevice did. A
            // failed Init skips both and returns the empty string.
            return numcartao;

           


        }

        //Função que chama o método que captura a digital e retorna os templates
        public byte[] getBytesBio(string id)
        {
            // Exceptions from get_fir, such as one raised by a non-numeric id, reach the COM
            // caller unchanged.
            return get_fir(id);
        }


        ///<summary>
        /// 
        /// Esta função solicita o número do cartão do usuário 
        /// 
        ///</summary>
        ///<returns> Retorna o número do cartão</returns>

        public string GetCardNum()
        {


            // Each call opens and terminates its own native session inside getNumCartao.
            return getNumCartao();
        }






    }
}
