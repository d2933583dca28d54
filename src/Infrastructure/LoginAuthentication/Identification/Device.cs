/*
 * Lists the MAC addresses of every non-loopback network interface as trimmed strings, dropping any
 * that print empty; DeviceId uses this list as the local machine's identifiers.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;

namespace Infrastructure.LoginAuthentication.Identification
{
    public static class Device
    {
        public static List<string> GetMacAddresses() => NetworkInterface
             .GetAllNetworkInterfaces()
             .Where(nic => nic.NetworkInterfaceType != NetworkInterfaceType.Loopback)
             .Select(nic => nic.GetPhysicalAddress().ToString().Trim())
             .Where(m => !string.IsNullOrEmpty(m))
             .ToList();
    }
}
