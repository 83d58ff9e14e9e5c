// Stand-in for Microsoft Enterprise Library's Exception Handling block (not served here):
// ExceptionPolicy.HandleException applies the named policy from the application's configuration.
// A policy is the appSetting "ExceptionPolicy:<nome>" with its post-handling action:
// None (handled, do not rethrow) or NotifyRethrow (the caller rethrows). Every handled exception
// is written to the trace. An unknown policy throws, as the block does.
using System;
using System.Configuration;
using System.Diagnostics;

namespace Microsoft.Practices.EnterpriseLibrary.ExceptionHandling
{
    public static class ExceptionPolicy
    {
        public static bool HandleException(Exception exceptionToHandle, string policyName)
        {
            string acao = ConfigurationManager.AppSettings["ExceptionPolicy:" + policyName];
            if (acao == null)
                throw new InvalidOperationException("Política de exceção não configurada: " + policyName);
            Trace.TraceError(policyName + ": " + exceptionToHandle);
            return string.Equals(acao, "NotifyRethrow", StringComparison.OrdinalIgnoreCase);
        }
    }
}
