/*
 * Collects local machine identifiers. It reads the first active network adapter's MAC address, and
 * through WMI the first disk drive's model and the first physical medium's serial number. It also
 * lists local IP addresses from a DNS lookup of the host name. The MAC and disk model are kept in
 * static fields after the first non-empty result, while the serial number is queried again on
 * every call. A WMI failure yields an empty string instead of an exception.
 */
using System;
using System.Collections.Generic;

namespace FENRARA.Common.Utils
{
    using System;
    using System.Collections.Generic;
    using System.Management;
    using System.Net;
    using System.Net.NetworkInformation;

    public class EngineHelper
    {
        /// <summary>
        /// An empty string means not yet found. An empty lookup result is stored as empty, so the
        /// next call searches again.
        /// </summary>
        private static string _MAC = string.Empty;
        private static string _HARDDISKID = string.Empty;

        public static string GetMacByNetworkInterface()
        {
            if (!string.IsNullOrEmpty(_MAC))
            {
                return _MAC;
            }
            else
            {
                List<String> macs = new List<string>();
                foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
                {

                    if (ni.OperationalStatus == OperationalStatus.Up)
                    {
                        if (!string.IsNullOrEmpty(ni.GetPhysicalAddress().ToString()))
                        {
                            macs.Add(ni.GetPhysicalAddress().ToString());
                        }
                    }
                }

                // Only the first adapter that is Up and has a non-empty physical address counts,
                // in the order GetAllNetworkInterfaces returns them.
                var mac = macs.Count > 0 ? macs[0] : string.Empty;
                if (!string.IsNullOrEmpty(mac))
                {
                    if (mac.Length > 11)
                    {
                        // PhysicalAddress text has no separators, and each insert shifts the later
                        // positions. For example, "001A2B3C4D5E" becomes "00-1A-2B-3C-4D-5E".
                        // Strings of 11 characters or fewer are returned without dashes.
                        mac = mac.Insert(2, "-").Insert(5, "-").Insert(8, "-").Insert(11, "-").Insert(14, "-");
                    }
                }
                _MAC = mac;
                return mac;
            }
        }

        /// <summary>
        /// 获取硬盘ID
        /// </summary>
        /// <returns></returns>
        public static String Getharddiskid2()
        {
            if (!string.IsNullOrEmpty(_HARDDISKID))
            {
                return _HARDDISKID;
            }
            String HardDiskID = "";
            try
            {
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive");
                foreach (ManagementObject mo in searcher.Get())
                {
                    // Only the first drive's Model is used. A null Model throws inside the try,
                    // and the method then returns an empty string.
                    HardDiskID = mo["Model"].ToString().Trim();
                    break;
                }
            }
            catch
            {
            }
            _HARDDISKID = HardDiskID;
            return HardDiskID;
        }

        /// <summary>
        /// 获取序列号
        /// </summary>
        /// <returns></returns>
        public static String GetSerialNumber()
        {
            try
            {
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_PhysicalMedia");
                String HardDiskID = "";
                foreach (ManagementObject mo in searcher.Get())
                {
                    HardDiskID = mo["SerialNumber"].ToString().Trim();
                    break;
                }
                return HardDiskID;
            }
            catch
            {
                return "";
            }
        }

        //获取本机Ip（sysyem.net）
        public static string GetIp()
        {
            string ip = string.Empty;
            // The names are AddressFamily enum names, so IPv4 is tried first and then IPv6. If
            // neither exists, ipList[0] throws on the empty list.
            List<string> ipList = EngineHelper.GetLocalIpAddress("InterNetwork");
            if (ipList != null && ipList.Count > 0)
            {
                ip = ipList[0];
            }
            else
            {
                ipList = EngineHelper.GetLocalIpAddress("InterNetworkV6");
                ip = ipList[0];
            }
            return ip;
        }

        public static List<string> GetLocalIpAddress(string netType)
        {
            IPAddress[] myIPs = Dns.GetHostAddresses(Dns.GetHostName());
            List<String> localAddresses = new List<string>();
            // An empty netType returns every address. Any other value keeps only addresses whose
            // AddressFamily name matches it exactly, case included.
            if (netType == string.Empty)
            {
                for (int i = 0; i < myIPs.Length; i++)
                {
                    localAddresses.Add(myIPs[i].ToString());
                }
            }
            else
            {
                for (int i = 0; i < myIPs.Length; i++)
                {
                    if (myIPs[i].AddressFamily.ToString() == netType)
                    {
                        localAddresses.Add(myIPs[i].ToString());
                    }
                }
            }
            return localAddresses;
        }


    }
}
