using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;

namespace SolbeTra.PochiTrans
{
    /// <summary>Serial keys: five groups of five characters, the last derived from the other four.</summary>
    public static class LicenseKeys
    {
        const string Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ23456789";

        public static bool VerifyKey(string key)
        {
            if (key == null) return false;
            string[] groups = key.Trim().ToUpperInvariant().Split('-');
            if (groups.Length != 5) return false;
            foreach (string group in groups)
                if (group.Length != 5 || group.Trim(Alphabet.ToCharArray()).Length != 0) return false;
            byte[] hash = Hash(string.Join("-", groups, 0, 4));
            for (int i = 0; i < 5; i++)
                if (groups[4][i] != Alphabet[hash[i] % Alphabet.Length]) return false;
            return true;
        }
        internal static byte[] Hash(string text)
        {
            using (SHA256 sha = SHA256.Create()) return sha.ComputeHash(Encoding.UTF8.GetBytes(text));
        }
    }

    public class LicenseStatus
    {
        /// <summary>A: registered and bound to this PC and drive; B: the binding notice is due;
        /// a: unregistered use is to be accepted.</summary>
        public bool A, B, a;
    }

    /// <summary>The licence as stored per user in the registry.</summary>
    public static class LicenseManager
    {
        const string KeyPath = @"Software\SolbeTra\PochiTransEJ";

        public static LicenseStatus GetLicenseStatus()
        {
            using (RegistryKey store = Registry.CurrentUser.CreateSubKey(KeyPath)) {
                string key = store.GetValue("SerialKey") as string;
                string binding = store.GetValue("Binding") as string;
                LicenseStatus status = new LicenseStatus();
                status.A = LicenseKeys.VerifyKey(key) && binding == Binding(key);
                status.B = !string.IsNullOrEmpty(key) && binding == null
                    && store.GetValue("BindingNoticeShown") == null;
                status.a = !status.A;
                return status;
            }
        }
        public static void MarkBindingNoticeShown()
        {
            using (RegistryKey store = Registry.CurrentUser.CreateSubKey(KeyPath))
                store.SetValue("BindingNoticeShown", 1);
        }
        /// <summary>Stores a verified key with its binding to this PC and drive.</summary>
        public static void Register(string key)
        {
            using (RegistryKey store = Registry.CurrentUser.CreateSubKey(KeyPath)) {
                store.SetValue("SerialKey", key);
                store.SetValue("Binding", Binding(key));
            }
        }
        static string Binding(string key)
        {
            DriveInfo drive = new DriveInfo(Path.GetPathRoot(AppDomain.CurrentDomain.BaseDirectory));
            return Convert.ToBase64String(LicenseKeys.Hash(key + "|" + Environment.MachineName + "|"
                + drive.Name + "|" + drive.DriveFormat + "|" + drive.TotalSize));
        }
    }
}
