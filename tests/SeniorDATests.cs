/*
 * Exercises SeniorDA on an emptied Senior table: reading defaults, an update that finds no row, an
 * insert, a read-back, then an update of the same fields.
 */
using System.Data;
using BrimeNo.IxvaTix;
using BrimeNo.SeniorDA;
using MySqlConnector;
using Xunit;

/// <summary>Runs against the MariaDB database brimeno_teste that .ci/run creates (App.config).</summary>
public class SeniorDATests
{
    [Fact]
    public void Configuracoes_sao_inseridas_lidas_e_alteradas()
    {
        using (var c = new MySqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["BrimeNo"].ConnectionString))
        {
            c.Open();
            // Emptying the table first makes the read below see the no-row state.
            new MySqlCommand("DELETE FROM Senior", c).ExecuteNonQuery();
        }
        var da = new SeniorDA();
        // With no row, the read returns an object with default values instead of null.
        ConfigSenior vazio = da.PesquisarConfiguracoes();
        Assert.False(vazio.HabilitaInterface);
        Assert.Equal(0, vazio.Port);
        Assert.Null(vazio.IP);

        var cfg = new ConfigSenior { HabilitaInterface = true, Port = 3000, IP = "127.0.0.1", DriverId = 7, CaminhoCer = "c.cer", EnvioAutomaticoEventos = true };
        // An update with no existing row reports false rather than inserting.
        Assert.False(da.AlterarConfiguracoes(cfg));
        // The insert reports one affected row.
        Assert.Equal(1, da.InserirConfiguracoes(cfg, CommandType.Text));
        ConfigSenior lido = da.PesquisarConfiguracoes();
        // GeracaoLogsHabilitado was never set, so it reads back false.
        Assert.True(lido.HabilitaInterface && lido.EnvioAutomaticoEventos && !lido.GeracaoLogsHabilitado);
        Assert.Equal(new object[] { 3000, "127.0.0.1", 7, "c.cer" }, new object[] { lido.Port, lido.IP, lido.DriverId, lido.CaminhoCer });

        // Changes a value, sets one flag and clears another, so the read-back shows each field was
        // written.
        cfg.Port = 4000; cfg.GeracaoLogsHabilitado = true; cfg.HabilitaInterface = false;
        Assert.True(da.AlterarConfiguracoes(cfg));
        lido = da.PesquisarConfiguracoes();
        Assert.Equal(4000, lido.Port);
        Assert.True(lido.GeracaoLogsHabilitado);
        Assert.False(lido.HabilitaInterface);
    }
}
