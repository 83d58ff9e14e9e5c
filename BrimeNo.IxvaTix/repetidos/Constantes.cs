/*
 * Groups the protocol's numeric and text constants in structs used only as holders, plus two enums
 * for envelope parsing states and device categories. The keys in PropExtNames share their names
 * with the defaults in PropExtDefaultValues.
 */
using System;

namespace BrimeNo.IxvaTix
{
    /// <summary>
    /// M05 and R05 both equal 5, so one switch cannot use both as case labels.
    /// </summary>
    public struct MSGTypeConst
    {
        public const byte R00 = 0;
        public const byte M01 = 1;
        public const byte M04 = 4;
        public const byte M05 = 5;
        public const byte R05 = 5;
    }

    public struct MSGIdConst
    {
        public const byte R00_04 = 4;
        public const byte R00_07 = 7;
        public const byte R05_23 = 23;
        public const byte M01_01 = 1;
        public const byte M01_02 = 2;
        public const byte M04_06 = 6;
        public const byte M05_23 = 23;
    }

    public struct TamHeaderSeniorConst
    {
        public const byte R00_07 = 9;
        public const byte M01_01 = 10;
        public const byte M01_02 = 9;
        public const byte M05_23 = 9;
    }

    public struct PropExtNames
    {
        public const string TIPO = "TIPO";
        public const string CHAVE = "CHAVE";
        public const string SENHACOMUNIC = "SENHACOMUNIC";
        public const string SENHABIO = "SENHABIO";
        public const string SENHARELOGIO = "SENHARELOGIO";
        public const string FORMATOCARTAO = "FORMATOCARTAO";
        public const string PORTA = "PORTA";
        public const string EMPREGADORID = "EMPREGADORID";
        public const string EMPREGADORDESC = "EMPREGADORDESC";
    }


    /// <summary>
    /// Defaults are keyed by the same names as PropExtNames. EMPREGADORID and EMPREGADORDESC have
    /// no default here.
    /// </summary>
    public struct PropExtDefaultValues
    {
        public const Byte TIPO = 1;
        public const String CHAVE = "**AUTENTICACAO**";
        public const String SENHACOMUNIC = "123456";
        public const String SENHABIO = "123456";
        public const String SENHARELOGIO = "123456";
        public const Byte FORMATOCARTAO = 0;
        public const Int32 PORTA = 51000;
    }

    public struct EnvelopeSeniorConst
    {
        public const Byte PROTOCOL_VERSION = 0x05;
    }

    /// <summary>
    /// Members after bufferInicializado take the consecutive values 1 to 7 in declaration order, so
    /// reordering them changes their numbers.
    /// </summary>
    public enum EnumEstadoEnvelopeSenior : int
    {
        bufferInicializado = 0,
        bufferOk,
        Keep_alive,
        bufferTerminado,
        chksumOk,
        chksumNotOk,
        bufferIncompleto,
        bufferCorrumpido
    }

    /// <summary>
    /// DeviceFactory casts these values 1 to 5 to byte and compares them with Device.Category. Any
    /// other category value yields no subclass.
    /// </summary>
    public enum DeviceCategory : int
    {
        MANAGER_DEVICE = 1,
        MODULE_CONTROLLER = 2,
        CARD_READER_DEVICE = 3,
        INPUT_DEVICE = 4,
        OUTPUT_DEVICE = 5
    }

    /// <summary>
    /// These are named as positions within a message: number 4, type 5, id 6 and header length 8.
    /// Nothing here names 7.
    /// </summary>
    public struct PosMsgSenior
    {
        public const Byte MSG_NUMBER = 4;
        public const Byte MSG_TYPE = 5;
        public const Byte MSG_ID = 6;
        public const Byte MSG_HEADER_LEN = 8;
    }




}
