using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("PelteDex")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("Empresa Exemplo")]
[assembly: AssemblyProduct("PelteDex")]
[assembly: AssemblyCopyright("")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]
[assembly: AssemblyVersion("1.0.0.1")]
[assembly: AssemblyFileVersion("1.0.0.1")]
[assembly: ComVisible(true)]
