/*
 * Checks that Principal.SetSegurancaPrincipal installs a Principal on the current thread with role
 * names, privilege masks and operator info, and that RestoreSecurityPrincipal puts back the
 * principal it returned.
 */
using System.Collections.Generic;
using System.Threading;
using BrimeNo.Framework.Seguranca.Bi;
using Xunit;

public class SegurancaTests
{
    [Fact]
    public void Operador_instalado_responde_papeis_e_privilegios_e_e_restaurado()
    {
        var grupos = new Dictionary<int, string> { { 1, "Administradores" }, { 2, "Operadores" } };
        var info = new List<string> { "joao", "João da Silva" };
        // Returns the thread's previous principal, which the finally block restores.
        var anterior = Principal.SetSegurancaPrincipal(grupos, info, 0x5, 0x2, 0x0, 0xF);
        try
        {
            var p = Assert.IsType<Principal>(Thread.CurrentPrincipal);
            Assert.True(p.IsInRole("Operadores"));
            // Role checks match group names case-sensitively, and a group id is not accepted as a
            // role name.
            Assert.False(p.IsInRole("operadores"));
            Assert.False(p.IsInRole("1"));
            // Only the asserted privilege bits are checked: 0x4 set in one mask, 0x1 clear in the
            // other.
            Assert.Equal(0x4, p.PrivilegiosCadastro & 0x4);
            Assert.Equal(0, p.PrivilegiosComunicacao & 0x1);
            Assert.Equal("joao", p.Identity.Name);
            var id = (Identidade)p.Identity;
            // Index 1 replaces the second info item, leaving the login name first.
            id.SetItemOperadorInfo(1, "Outro");
            Assert.Equal(new[] { "joao", "Outro" }, id.GetItensOperadorInfo());
        }
        finally
        {
            // Restored in finally so a failed assert does not leave this principal on the test
            // thread.
            Principal.RestoreSecurityPrincipal(anterior);
        }
        Assert.Same(anterior, Thread.CurrentPrincipal);
    }
}
