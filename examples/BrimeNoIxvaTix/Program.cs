// Exemplo: lê registros de dispositivo e de pessoa dados em hex e monta um evento de acesso.
// Uso: ExemploBrimeNoIxvaTix dispositivo <hex> [hex...]
//      ExemploBrimeNoIxvaTix pessoa <hex>
//      ExemploBrimeNoIxvaTix evento <deviceId> <linha AFD tipo 3>
using System;
using System.Linq;
using BrimeNo.IxvaTix;
using BrimeNo.IxvaTix.Properties;

/// <summary>
/// Console example that decodes hex arguments into BrimeNo.IxvaTix device or person records, or
/// builds an access event from an AFD line, and prints their fields. Main dispatches on the first
/// word: dispositivo and pessoa are handled by name, and any other word goes to the event path.
/// </summary>
static class Program
{
    /// <summary>
    /// Two hex digits make one byte: "0A1F" gives {0x0A, 0x1F}. An odd trailing character is
    /// dropped, and a non-hex pair throws FormatException.
    /// </summary>
    static byte[] Hex(string h) => Enumerable.Range(0, h.Length / 2).Select(i => Convert.ToByte(h.Substring(i * 2, 2), 16)).ToArray();

    static int Main(string[] args)
    {
        switch (args[0])
        {
            case "dispositivo":
                // Set to 1 if any argument is unrecognized; the remaining arguments are still
                // decoded.
                int rc = 0;
                foreach (string h in args.Skip(1))
                {
                    byte[] buf = Hex(h);
                    Device d = DeviceFactory.CreateDevice(new Device(ref buf, false), ref buf);
                    if (d == null)
                    {
                        Console.WriteLine("categoria desconhecida");
                        rc = 1;
                        continue;
                    }
                    Console.WriteLine(d.GetType().Name + " " + d.DeviceID + " (pai " + d.ParentDevice + ") " + d.Description);
                    // Lists only the properties declared by the concrete subtype, so inherited
                    // ones such as DeviceID are printed only by the line above.
                    foreach (var p in d.GetType().GetProperties().Where(p => p.DeclaringType == d.GetType()))
                        Console.WriteLine("  " + p.Name + " = " + p.GetValue(d, null));
                }
                return rc;
            case "pessoa":
                byte[] dados = Hex(args[1]);
                Person pessoa = new Person(ref dados);
                Console.WriteLine(pessoa.PersonID + " " + pessoa.Name + " PIS " + pessoa.PIS + ", cartões: "
                    + string.Join(", ", pessoa.LstCard.Select(c => c.CardID)) + ", leitoras: " + string.Join(", ", pessoa.LstCardReaderDeviceID));
                return 0;
            default:
                // args[1] is the device id. The first nine characters of the AFD line must be
                // digits, and a line shorter than nine characters makes Substring throw.
                AccessEvent e = new AccessEvent(int.Parse(args[1]), int.Parse(args[2].Substring(0, 9)), args[2], "Marcacoes");
                Console.WriteLine(ResourceSenior.COMUNIC_SND_NOTIFY_ACCESS_EVENT + ": NSR " + e.NsrInt + ", PIS "
                    + System.Text.Encoding.ASCII.GetString(e.PIS) + ", data " + BitConverter.ToString(e.EventDate) + ", leitora " + BitConverter.ToString(e.CardReaderDeviceId));
                return 0;
        }
    }
}
