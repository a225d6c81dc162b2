// Stand-in for the ASCOM Platform (the host): the two types the driver uses, with only the
// members it calls. ProfileClass keeps the values for real in the current user's registry.
using System;
using Microsoft.Win32;

namespace ASCOM.Interface
{
	/// <summary>
	/// Direction of a pulse-guide command.
	/// </summary>
	public enum GuideDirections
	{
		guideNorth = 0,
		guideSouth = 1,
		guideEast = 2,
		guideWest = 3
	}
}

namespace ASCOM.Helper
{
	/// <summary>
	/// A driver's profile: values under Software\ASCOM\Telescope Drivers\driver ID\subkey.
	/// </summary>
	public class ProfileClass
	{
		private const string PROFILE_ROOT = @"Software\ASCOM\Telescope Drivers\";

		private static string KeyName(string DriverID, string SubKey)
		{
			return PROFILE_ROOT + DriverID + @"\" + SubKey;
		}

		/// <summary>
		/// Names of the subkeys below a driver's subkey; throws when that subkey is missing.
		/// </summary>
		public string[] SubKeys(string DriverID, string SubKey)
		{
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KeyName(DriverID, SubKey))) {
				if (key == null) {
					throw new ArgumentException("No subkey " + SubKey + " in the profile of " + DriverID);
				}
				return key.GetSubKeyNames();
			}
		}

		public void CreateSubKey(string DriverID, string SubKey)
		{
			Registry.CurrentUser.CreateSubKey(KeyName(DriverID, SubKey)).Close();
		}

		/// <summary>
		/// The stored value, or "" when there is none.
		/// </summary>
		public string GetValue(string DriverID, string Name, string SubKey)
		{
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KeyName(DriverID, SubKey))) {
				return (key == null) ? "" : (string) key.GetValue(Name, "");
			}
		}

		/// <summary>
		/// Stores the value; null is stored as "".
		/// </summary>
		public void WriteValue(string DriverID, string Name, string Value, string SubKey)
		{
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyName(DriverID, SubKey))) {
				key.SetValue(Name, Value ?? "");
			}
		}
	}
}
