// Stand-in for the fingerprint reader's managed SDK UNIONCOMM.SDK.UCBioBSP, which can't be had
// here. It does not rebuild the reader: what the reader "sees" comes from files a tester writes in
// the folder named by the environment variable UCBIOBSP_LEITOR:
//   leitor.txt   one connected reader a line: Nome;NameID;Instance (for example FOH02RF;5;0);
//                no file, no reader
//   dedoN.bin    one finger each (N is its FingerID); enrolling reads them all. A finger's two
//                400-byte templates are its file's bytes 0-399 and 400-799, zero-padded.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UNIONCOMM.SDK.UCBioBSP
{
    public class UCBioAPI
    {
        public static class Error
        {
            public const uint NONE = 0;
            public const uint DEVICE_OPEN_FAIL = 0x0202;
            public const uint CAPTURE_TIMEOUT = 0x0301;
            public const uint INVALID_HANDLE = 0x0102;
        }

        public static class Type
        {
            public struct DEVICE_INFO_EX
            {
                public ushort NameID;
                public ushort Instance;
                public string Name;
            }

            public class HFIR
            {
                internal List<KeyValuePair<byte, byte[]>> Dedos;
                internal string Payload;
            }

            public class FIR
            {
                internal HFIR Origem;
            }

            public class FIR_PAYLOAD
            {
                public string Data;
            }

            public class WINDOW_OPTION
            {
                public string CaptionMsg;
                public string CancelMsg;
            }

            public enum TEMPLATE_TYPE
            {
                SIZE320 = 320,
                SIZE400 = 400,
                SIZE800 = 800
            }
        }

        short aberto = -1;

        internal static string Pasta => Environment.GetEnvironmentVariable("UCBIOBSP_LEITOR") ?? "";

        public uint EnumerateDevice(out uint numDevices, out short[] deviceIds, out Type.DEVICE_INFO_EX[] infos)
        {
            string arq = Path.Combine(Pasta, "leitor.txt");
            infos = File.Exists(arq)
                ? File.ReadAllLines(arq).Where(l => l.Trim() != "").Select(l => l.Split(';'))
                    .Select(c => new Type.DEVICE_INFO_EX { Name = c[0], NameID = ushort.Parse(c[1]), Instance = ushort.Parse(c[2]) }).ToArray()
                : new Type.DEVICE_INFO_EX[0];
            deviceIds = infos.Select(i => (short)(i.NameID + (i.Instance << 8))).ToArray();
            numDevices = (uint)infos.Length;
            return Error.NONE;
        }

        public uint OpenDevice(short deviceId)
        {
            EnumerateDevice(out uint n, out short[] ids, out Type.DEVICE_INFO_EX[] infos);
            if (!ids.Contains(deviceId))
                return Error.DEVICE_OPEN_FAIL;
            aberto = deviceId;
            return Error.NONE;
        }

        public uint CloseDevice(short deviceId)
        {
            if (aberto != deviceId)
                return Error.INVALID_HANDLE;
            aberto = -1;
            return Error.NONE;
        }

        /// <summary>
        /// The stub captures nothing and ignores storedFIR, timeout, auditData and option. It takes
        /// every dedoN.bin file in the reader folder, in FingerID order, and returns
        /// CAPTURE_TIMEOUT only when there is none. The real SDK instead captures from the opened
        /// reader within the timeout, showing its window as option sets.
        /// </summary>
        public uint Enroll(ref Type.HFIR storedFIR, out Type.HFIR newFIR, Type.FIR_PAYLOAD payload, int timeout, Type.HFIR auditData, Type.WINDOW_OPTION option)
        {
            newFIR = null;
            if (aberto < 0)
                return Error.INVALID_HANDLE;
            var dedos = Directory.Exists(Pasta)
                ? Directory.GetFiles(Pasta, "dedo*.bin")
                    .Select(f => new { f, id = byte.Parse(Path.GetFileNameWithoutExtension(f).Substring(4)) })
                    .OrderBy(x => x.id).Select(x => new KeyValuePair<byte, byte[]>(x.id, File.ReadAllBytes(x.f))).ToList()
                : new List<KeyValuePair<byte, byte[]>>();
            if (dedos.Count == 0)
                return Error.CAPTURE_TIMEOUT;
            newFIR = new Type.HFIR { Dedos = dedos, Payload = payload?.Data };
            return Error.NONE;
        }

        public uint GetFIRFromHandle(Type.HFIR handle, out Type.FIR fir)
        {
            fir = handle == null ? null : new Type.FIR { Origem = handle };
            return handle == null ? Error.INVALID_HANDLE : Error.NONE;
        }

        public class Export
        {
            public class TEMPLATE_DATA
            {
                public byte[] Data;
            }

            public class FINGER_INFO
            {
                public byte FingerID;
                public TEMPLATE_DATA[] Template;
            }

            public class EXPORT_DATA
            {
                public FINGER_INFO[] FingerInfo;
            }

            public Export(UCBioAPI api)
            {
            }

            public uint FIRToTemplate(Type.FIR fir, out EXPORT_DATA dados, Type.TEMPLATE_TYPE tipo)
            {
                int t = (int)tipo;
                dados = new EXPORT_DATA
                {
                    FingerInfo = fir.Origem.Dedos.Select(d => new FINGER_INFO
                    {
                        FingerID = d.Key,
                        Template = new[] { Parte(d.Value, 0, t), Parte(d.Value, t, t) }
                    }).ToArray()
                };
                return Error.NONE;
            }

            static TEMPLATE_DATA Parte(byte[] origem, int inicio, int tamanho)
            {
                byte[] b = new byte[tamanho];
                if (inicio < origem.Length)
                    Array.Copy(origem, inicio, b, 0, Math.Min(tamanho, origem.Length - inicio));
                return new TEMPLATE_DATA { Data = b };
            }
        }
    }
}
