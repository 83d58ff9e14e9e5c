/*
 * Tests the byte-level readers and event builders directly in process. Device, Person and
 * DeviceFactory take a big-endian buffer by ref and remove the bytes they read. A Device reads the
 * common header first, and the factory then reads the category-specific rest from the same buffer.
 * The helpers build that buffer from 4- or 2-byte big-endian integers, one-byte-length ASCII
 * strings and concatenations, so each test spells out the exact wire layout it expects.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BrimeNo.IxvaTix;
using Xunit;

public class IxvaTixTests
{
    /// <summary>
    /// Writes the low byte last and shifts right, so Be(258, 4) is {0, 0, 1, 2}; bits above n bytes
    /// are dropped.
    /// </summary>
    static byte[] Be(int v, int n) { var b = new byte[n]; for (int i = n - 1; i >= 0; i--, v >>= 8) b[i] = (byte)v; return b; }
    /// <summary>
    /// The length prefix is a single byte, so strings over 255 characters would get a wrong prefix.
    /// </summary>
    static byte[] Str(string s) { var l = new List<byte> { (byte)s.Length }; l.AddRange(Encoding.ASCII.GetBytes(s)); return l.ToArray(); }
    static byte[] Cat(params byte[][] p) { var l = new List<byte>(); foreach (var x in p) l.AddRange(x); return l.ToArray(); }
    /// <summary>
    /// Header layout: id (4), parent (4), description, category byte, extension count byte, then
    /// the extensions.
    /// </summary>
    static byte[] Cabecalho(int id, int pai, string desc, DeviceCategory cat, params byte[][] ext) =>
        Cat(Be(id, 4), Be(pai, 4), Str(desc), new[] { (byte)cat, (byte)ext.Length }, Cat(ext));
    /// <summary>
    /// Extension layout: name string, 2-byte data length, then the data bytes with no prefix of
    /// their own.
    /// </summary>
    static byte[] Ext(string nome, string dado) => Cat(Str(nome), Be(dado.Length, 2), Encoding.ASCII.GetBytes(dado));

    [Fact]
    public void Gerenciador_e_leitora_sao_lidos_pela_fabrica()
    {
        byte[] buf = Cat(Cabecalho(258, 0, "Gerente", DeviceCategory.MANAGER_DEVICE, Ext("modo", "1"), Ext("local", "sede")),
            new byte[] { 192, 168, 0, 10 }, Str("12345678000199"), Str(""), Str("123456789012"), Str("Empresa"), Str("Portaria"), Str("00001000010000123"));
        Device d = new Device(ref buf, false);
        Assert.Equal(258, d.DeviceID);
        Assert.Equal(2, d.LstExtensibleData.Count);
        Assert.Equal("sede", d.LstExtensibleData[1].Data);
        var m = Assert.IsType<ManagerDevice>(DeviceFactory.CreateDevice(d, ref buf));
        Assert.Equal("192.168.0.10", m.IP);
        Assert.Equal("12345678000199", m.CNPJ);
        Assert.Equal("", m.CPF);
        Assert.Equal("Portaria", m.Local);
        Assert.Equal("00001000010000123", m.SerialNumber);
        // The factory consumed everything after the header, down to the serial, leaving the buffer
        // empty.
        Assert.Empty(buf);

        buf = Cat(Cabecalho(7, 258, "Leitora", DeviceCategory.CARD_READER_DEVICE),
            new byte[] { 3 }, Be(2, 2), Be(1, 2), new byte[] { 1 }, Be(0x0102, 2), new byte[] { 0, 2, 1, 4 }, Be(30, 2), new byte[] { 1, 5, 6, 1 });
        d = new Device(ref buf, false);
        var r = Assert.IsType<CardReaderDevice>(DeviceFactory.CreateDevice(d, ref buf));
        Assert.Equal(258, r.ParentDevice);
        Assert.Equal(3, r.ReaderID);
        // Be(0x0102, 2) gives bytes 1, 2, read back as 258.
        Assert.Equal(258, r.CheckFlag);
        Assert.Equal(30, r.AntiPassBackTime);
        Assert.Equal(6, r.BiometricSecurityLevel);
        Assert.Equal(1, r.VerifyAccessCredit);
    }

    [Fact]
    public void Categoria_desconhecida_nao_cria_dispositivo()
    {
        // Category 9 has no reader, so the factory returns null after the header has been read.
        byte[] buf = Cabecalho(1, 0, "X", (DeviceCategory)9);
        Device d = new Device(ref buf, false);
        Assert.Null(DeviceFactory.CreateDevice(d, ref buf));
    }

    [Fact]
    public void Pessoa_curta_com_cartoes_e_leitoras()
    {
        // Short card: an 8-byte ID written as two 4-byte halves, then one technology byte.
        byte[] cartao = Cat(Be(0, 4), Be(123456, 4), new byte[] { 2 });
        byte[] buf = Cat(Encoding.ASCII.GetBytes("000000000000000000042  "), Str("Maria"), Str("012345678901"),
            new byte[] { 2 }, cartao, Cat(Be(0, 4), Be(7, 4), new byte[] { 1 }), Be(2, 2), Be(258, 4), Be(7, 4), new byte[] { 0xAA });
        Person p = new Person(ref buf);
        // The 23-byte ID field loses its two trailing spaces.
        Assert.Equal("000000000000000000042", p.PersonID);
        Assert.Equal("Maria", p.Name);
        Assert.Equal("012345678901", p.PIS);
        Assert.Equal(2, p.LstCard.Count);
        Assert.Equal(123456UL, p.LstCard[0].CardID);
        Assert.Equal(1, p.LstCard[1].Technology);
        Assert.Equal(new List<int> { 258, 7 }, p.LstCardReaderDeviceID);
        // The 0xAA byte after the last reader ID is left in the buffer, showing the parser stops
        // at the end of the person.
        Assert.Equal(new byte[] { 0xAA }, buf);
    }

    [Fact]
    public void Pessoa_completa_com_acompanhantes_e_cartoes_completos()
    {
        byte[] faixas = new byte[49 * 8];
        faixas[faixas.Length - 1] = 0x11;
        byte[] acompanhante = Encoding.ASCII.GetBytes("00000000000000000000077");
        byte[] buf = Cat(Encoding.ASCII.GetBytes("000000000000000000042  "), Be(0, 4), Be(100, 4), Be(0, 4), Be(200, 4),
            new byte[] { 1, 0, 1, 0 }, Be(1, 2), Be(2, 2), Be(3, 2), Be(4, 2), faixas, new byte[] { 1, 2, 3 },
            Str("Maria"), Str("012345678901"), Be(1, 2), acompanhante,
            new byte[] { 1 }, Be(0, 4), Be(99, 4), new byte[] { 2, 1, 0 }, Be(0, 4), Be(10, 4), Be(0, 4), Be(20, 4));
        // The true flag selects the full layout, which adds removal times, flags, counters, 392
        // time-range bytes, levels and escorted persons ahead of the name.
        Person p = new Person(ref buf, true);
        Assert.Equal(100UL, p.StartRemoval);
        Assert.Equal(200UL, p.EndRemoval);
        Assert.True(p.VerifyRemoval);
        Assert.False(p.VerifyPermission);
        Assert.Equal(4, p.HollyDayPermission);
        Assert.Equal(3, p.ActualLevel);
        Assert.Equal(0x11, p.PersonTimeRange[48 * 8]);
        Assert.Equal("Maria", p.Name);
        // The escorted ID uses the full 23 bytes with no padding to trim.
        Assert.Equal("00000000000000000000077", Assert.Single(p.LstEscortedPerson).EscortedPersonId);
        Card c = Assert.Single(p.LstCard);
        // A full card adds a situation byte and an unchecked byte, then 8-byte start and end
        // validity.
        Assert.Equal(new object[] { 99UL, (byte)2, (byte)1, 10UL, 20UL }, new object[] { c.CardID, c.Technology, c.Situation, c.StartValidity, c.EndValidity });
        Assert.Empty(buf);
    }

    [Fact]
    public void Evento_de_recurso_com_hora_de_hoje()
    {
        ResourceEvent r = new ResourceEvent(258, "14:30", 80, 2);
        Assert.Equal(new byte[] { 0, 0, 1, 2 }, r.DeviceId);
        // EventDate is big-endian, so a reversed copy is read with BitConverter on a little-endian
        // machine.
        byte[] data = (byte[])r.EventDate.Clone();
        Array.Reverse(data);
        Assert.Equal(Ferramentas.DotNetToUnix(DateTime.Today.AddHours(14.5)), BitConverter.ToInt32(data, 0));
        // 253 is the byte form of -3.
        Assert.Equal(new byte[] { 253, 80, 2 }, new[] { r.GmtOffSet, r.ResourcePercent, r.ResourceType });
        // This round trip of the epoch comes back three hours later, at 03:00, which pins the
        // offset the two conversions apply.
        Assert.Equal(new DateTime(1970, 1, 1, 3, 0, 0), Ferramentas.UnixToDotNet((uint)Ferramentas.DotNetToUnix(new DateTime(1970, 1, 1))));
    }

    [Fact]
    public void Evento_de_acesso_de_uma_linha_AFD()
    {
        // Builds the AFD layout by hand: NSR, type 3, 13/12/2026, 08:15, PIS.
        string linha = "000000123" + "3" + "13122026" + "0815" + "012345678901";
        AccessEvent e = new AccessEvent(258, 123, linha, "Marcacoes");
        Assert.Equal(Encoding.ASCII.GetBytes("000000123"), e.NSR);
        Assert.Equal(Encoding.ASCII.GetBytes("012345678901"), e.PIS);
        Assert.Equal(new byte[] { 0, 0, 1, 2 }, e.CardReaderDeviceId);
        byte[] data = (byte[])e.EventDate.Clone();
        Array.Reverse(data);
        Assert.Equal(Ferramentas.DotNetToUnix(new DateTime(2026, 12, 13, 8, 15, 0)), BitConverter.ToInt32(data, 0));
        Assert.Equal(253, e.GMTOffset);
    }
}
