// Stand-in for Unity's UnityEngine.SystemInfo: facts about this machine, read from the operating system.
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }

        public static string processorType { get { return RuntimeInformation.ProcessArchitecture + " (" + Environment.ProcessorCount + " cores)"; } }

        /// <summary>The headless engine draws nothing, so it has no graphics device.</summary>
        public static string graphicsDeviceName { get { return "Null Device"; } }

        public static DeviceType deviceType { get { return DeviceType.Desktop; } }

        public static string deviceModel { get { return Environment.MachineName; } }

        /// <summary>A stable identifier of this machine and user, as Unity derives one from the hardware.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }
    }
}
