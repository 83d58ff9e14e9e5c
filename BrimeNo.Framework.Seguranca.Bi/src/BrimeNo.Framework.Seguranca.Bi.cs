/*
 * Installs a custom principal on the current thread, so role checks and four privilege values come
 * from data the caller supplies. SetSegurancaPrincipal builds a Principal, whose Identidade wraps
 * the operator info list, swaps it into Thread.CurrentPrincipal and returns the previous
 * principal. Callers are expected to pass that returned value to RestoreSecurityPrincipal to put
 * the earlier principal back. The group dictionary and the operator info list are kept by
 * reference, so later changes the caller makes to them show through.
 */
namespace BrimeNo.Framework.Seguranca.Bi
{
    using System;
    using System.Collections.Generic;
    using System.Security.Principal;
    using System.Threading;
    
    public class Principal : IPrincipal
    {
        private Identidade identidade;
        private Dictionary<int, string> grupoSeguranca;
        private long _privilegiosCadastro ;
        private long _privilegiosConfiguracao;
        private long _privilegiosComunicacao;
        private long _privilegiosRelatorio;
        public IIdentity Identity {
            get { return identidade; }
        }
        public bool IsInRole(string papel)
        {
            // Matches the role name against the dictionary's values, not its integer keys, using
            // default string equality, so the match is case-sensitive.
            return grupoSeguranca.ContainsValue(papel);
        }
        public long PrivilegiosCadastro
        {
            get {return _privilegiosCadastro;}
        }
        public long PrivilegiosConfiguracao
        {
            get {return _privilegiosConfiguracao;}
        }
        public long PrivilegiosComunicacao
        {
            get {return _privilegiosComunicacao;}
        }
        public long PrivilegiosRelatorio
        {
            get {return _privilegiosRelatorio;}
        }
        private Principal(Dictionary<int, string> grupoSeguranca, List<string> operadorInfo, long privilegiosCadastro, long privilegiosConfiguracao, long privilegiosComunicacao, long privilegiosRelatorio)
        {
            this.grupoSeguranca = grupoSeguranca;
            _privilegiosCadastro = privilegiosCadastro;
            _privilegiosConfiguracao = privilegiosConfiguracao;
            _privilegiosComunicacao = privilegiosComunicacao;
            _privilegiosRelatorio = privilegiosRelatorio;
            identidade = Identidade.CriarIdentidade(operadorInfo);
        }
        public static System.Security.Principal.IPrincipal SetSegurancaPrincipal(Dictionary<int, string> grupoSeguranca,List<String> operadorInfo, long privilegiosCadastro, long privilegiosConfiguracao, long privilegiosComunicacao, long privilegiosRelatorio)
        {
            AppDomain.CurrentDomain.SetPrincipalPolicy(PrincipalPolicy.WindowsPrincipal);
            Principal OPrincipal = new Principal(grupoSeguranca, operadorInfo, privilegiosCadastro, privilegiosConfiguracao, privilegiosComunicacao, privilegiosRelatorio);
            // The previous principal is captured before the swap so the caller can restore it
            // later; without this the original would be lost.
            IPrincipal OriginalPrincipal = Thread.CurrentPrincipal;
            Thread.CurrentPrincipal = OPrincipal;
            return OriginalPrincipal;
        }
        public static void RestoreSecurityPrincipal(IPrincipal OriginalPrincipal)
        {
            System.Threading.Thread.CurrentPrincipal = OriginalPrincipal;
        }		
    }
    public class Identidade : IIdentity
    {
        private const string TipoAutenticacao = "Database"; 
        private List<string> operadorInfo;

        public string AuthenticationType {
            get { return TipoAutenticacao; }
        }
        public bool IsAuthenticated {
            // Every instance reports itself as authenticated; no check is made here.
            get { return true; }
        }
        public string Name {
            // The name is the first operator info item, so an empty list throws
            // ArgumentOutOfRangeException here.
            get { return operadorInfo[0]; }
        }	
        private Identidade(List<string> operadorInfo)
        {
            this.operadorInfo = operadorInfo;
        }
        public static Identidade CriarIdentidade(List<string> operadorInfo)
        {
            return new Identidade(operadorInfo);
        }
        public string[] GetItensOperadorInfo()
        {
            // Copies the items into a new array, so changes a caller makes to the array do not
            // alter the stored list.
            String[] items = new String[operadorInfo.Count];
            int i = 0;
            foreach (String item in operadorInfo)
            {
               items[i++] = item;
            }
            return items;
        }
        public string GetItemOperadorInfo(int index)
        {
            return operadorInfo[index];
        }
        public void SetItemOperadorInfo(int index, string novoItem)
        {
            // Writes into the list shared with whoever built the principal; the index must already
            // exist, since this replaces an item and never appends one.
            operadorInfo[index] = novoItem;
        }		
    }
}
