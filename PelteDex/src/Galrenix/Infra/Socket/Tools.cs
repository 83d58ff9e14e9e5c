/*
 * Turns a host name or address text into one IPv4 address via DNS, throwing when it cannot.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace Galrenix.Infra.Socket
{
    internal static class Tools
    {
        /// <summary>
        /// Takes the first InterNetwork entry in the order DNS returns, skipping IPv6 results. A
        /// host with only IPv6 addresses raises the "IP não é válido" exception, and resolution
        /// errors propagate unchanged because the catch only rethrows.
        /// </summary>
        internal static IPAddress BuscarIpPeloHost(string IP)
        {
            try
            {
                IPAddress[] objListaDeIps = Dns.GetHostAddresses(IP);
                IPAddress objIP = null;

                for (int i = 0; i < objListaDeIps.Length; i++)
                {
                    if (objListaDeIps[i].AddressFamily == AddressFamily.InterNetwork)
                    {
                        objIP = objListaDeIps[i];
                        break;
                    }
                }

                if (objIP == null)
                    throw new Exception(String.Format("O IP informado não é válido. IP={0}", IP));

                return objIP;
            }
            catch
            {
                throw;
            }
        }

    }
}
