/*
 * Stores the app's settings as values under one current-user registry key. Every property access
 * goes through RegistryKey, which creates the key when it is missing and opens it writable. Each
 * getter supplies a default when its value is absent. The port is kept as text and the password as
 * DPAPI-protected base64. ServerInitialized and NeedCredentials are derived from the stored
 * values.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;

namespace DradeZa
{
	public static class Settings
	{
		private const string subKey = "SOFTWARE\\IXTADOR";
		
		private static RegistryKey RegistryKey
		{
			get
			{
				// The key is opened read-only to test whether it exists, created if needed, then
				// reopened writable; every access opens a fresh handle.
				if (Registry.CurrentUser.OpenSubKey(subKey) == null)
					Registry.CurrentUser.CreateSubKey(subKey);
				return Registry.CurrentUser.OpenSubKey(subKey, true);
			}
		}
		
		public static bool ServerInitialized
		{
			get
			{
				try
				{
					// Server has a non-empty default, so this is false only for a stored empty
					// string or a registry failure.
					return !string.IsNullOrEmpty(Server);
				}
				catch
				{
					return false;
				}
			}
		}
		
		public static bool NeedCredentials
		{
			get
			{
				// Password reads as empty until one is saved, so this stays true until then even
				// though UserId has a default.
				return (string.IsNullOrEmpty(UserId) || string.IsNullOrEmpty(Password));
			}
		}
		
		public static string Server
		{
			get
			{
				return (string)RegistryKey.GetValue("Server", "192.168.88.88");
			}
			set
			{
				RegistryKey.SetValue("Server", value);
			}
		}

		public static int Port
		{
			get
			{
				try
				{
					// A non-numeric stored string, or a value that is not a string and so fails
					// the cast, falls back to the fixed value in the catch.
					return int.Parse((string)RegistryKey.GetValue("Port", "11004"));
				}
				catch (System.Exception)
				{
					return 11000;
				}
			}
			set
			{
				try
				{
					RegistryKey.SetValue("Port", value.ToString());
				}
				catch (System.Exception)
				{
					RegistryKey.SetValue("Port", (11000).ToString());
				}
			}
		}

        public static int HttpRequestTimeout
        {
            get
            {
                return 300000;
            }
            set
            {
                try
                {
                    RegistryKey.SetValue("HttpRequestTimeout", value.ToString());
                }
                catch (System.Exception)
                {
                    RegistryKey.SetValue("HttpRequestTimeout", (300000).ToString());
                }
            }
        }
        
        public static string UserId
		{
			get
			{
				return (string)RegistryKey.GetValue("UserId", "оператор");
			}
			set
			{
				RegistryKey.SetValue("UserId", value);
			}
		}
		
		/// <summary>
		/// Kept encrypted for the current user (DPAPI); a value stored in plain text before reads as
		/// it is until the next save.
		/// </summary>
		public static string Password
		{
			get
			{
				string stored = (string)RegistryKey.GetValue("Password", "");
				try
				{
					return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(stored), null, DataProtectionScope.CurrentUser));
				}
				catch (Exception)
				{
					return stored;
				}
			}
			set
			{
				// Only the current Windows user can unprotect this; under another user, the
				// getter's catch returns the base64 text itself.
				RegistryKey.SetValue("Password", Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(value), null, DataProtectionScope.CurrentUser)));
			}
		}
	}
}
