// Stand-in of the game engine (UnityEngine): SystemInfo, a device id stable per machine (or the Player's setting) and plain capabilities.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class SystemInfo
    {
        static string id;
        public static string deviceUniqueIdentifier { get => id ??= MakeId(); set => id = value; }
        static string MakeId()
        {
            string seed = null;
            try { if (File.Exists("/etc/machine-id")) seed = File.ReadAllText("/etc/machine-id").Trim(); } catch (Exception) { }
            if (string.IsNullOrEmpty(seed)) seed = Environment.MachineName;
            var hash = SHA1.HashData(Encoding.UTF8.GetBytes(seed));
            return Convert.ToHexString(hash).ToLowerInvariant();
        }
        public static bool supportsImageEffects => false;
    }
}
