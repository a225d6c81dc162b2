using System;
using ASCOM.Helper;

namespace ASCOM.SimpleGpUsb
{
	/// <summary>
	/// ASCOM Telescope driver configuration wrapper on top of the framework profile entry.
	/// </summary>
	class DriverConfig
	{
		/// <summary>
		/// All settings are stored under this driver ID. Changing it leaves previously saved values
		/// unreachable.
		/// </summary>
		private const string DRIVER_ID = "ASCOM.SimpleGpUsb.Telescope";
		
		private const string SUBKEY_CONFIGURATION = "Configuration";
		
		private const string VALUE_CONTROL_PORT = "ControlPort";
		private const string VALUE_HANDSET_GUIDING_SPEED = "HandsetGuidingSpeed";
		private const string VALUE_DUAL_AXIS = "DualAxis";
		
		/// <summary>
		/// Check if the configuration subkey has been registered.
		/// If not, create subkey in the registry with the already
		/// driver ID under our custom implementation. 
		/// </summary>
		private static void SubKeyCheck()
		{
			ProfileClass driverProfile = new ProfileClass();
			try {
				// Any exception from listing the subkeys is taken to mean the subkey is missing,
				// so it is created.
				driverProfile.SubKeys(DRIVER_ID, SUBKEY_CONFIGURATION);
			} catch (Exception) {
				driverProfile.CreateSubKey(DRIVER_ID, SUBKEY_CONFIGURATION);
			}
		}
		
		/// <summary>
		/// Get/Set the current control port name.
		/// </summary>
		public static string ControlPortSetting {
			get {
				ProfileClass driverProfile = new ProfileClass();
				SubKeyCheck();

				return driverProfile.GetValue(DRIVER_ID, VALUE_CONTROL_PORT, SUBKEY_CONFIGURATION);
			}
			set {
				ProfileClass driverProfile = new ProfileClass();
				SubKeyCheck();

				driverProfile.WriteValue(DRIVER_ID, VALUE_CONTROL_PORT, value, SUBKEY_CONFIGURATION);
			}
		}
		
		/// <summary>
		/// Get/Set the handset guiding speed.
		/// It is a custom value which is used in order to set
		/// how many times to guide as a multiplier of the sidereal
		/// rate.
		/// </summary>
		public static GuideRates HandsetGuidingSpeed {
			get {
				ProfileClass driverProfile = new ProfileClass();
				SubKeyCheck();

				string value = driverProfile.GetValue(DRIVER_ID, VALUE_HANDSET_GUIDING_SPEED, SUBKEY_CONFIGURATION);
				
				if ((value != null) && (value != String.Empty)) {
					// The stored text is the enum name written by the setter, for example
					// "RATE_4X". A name not in GuideRates makes Enum.Parse throw.
					return (GuideRates) Enum.Parse(typeof(GuideRates), value);
				}

				// undefined, use driver default
				return GuideRates.UNDEFINED;
			}
			set {
				ProfileClass driverProfile = new ProfileClass();
				SubKeyCheck();

				driverProfile.WriteValue(DRIVER_ID, VALUE_HANDSET_GUIDING_SPEED, value.ToString(), SUBKEY_CONFIGURATION);
			}
		}
		
		/// <summary>
		/// Get/Set if a dual axis has been connected
		/// </summary>
		public static bool DualAxis {
			get {
				ProfileClass driverProfile = new ProfileClass();
				SubKeyCheck();

				string value = driverProfile.GetValue(DRIVER_ID, VALUE_DUAL_AXIS, SUBKEY_CONFIGURATION);

				// A missing or empty value reads as false. Otherwise Boolean.Parse accepts "True"
				// or "False" in any case and throws on anything else.
				return (value != null) && (value != String.Empty) && Boolean.Parse(value);
			}
			set {
				ProfileClass driverProfile = new ProfileClass();
				SubKeyCheck();

				driverProfile.WriteValue(DRIVER_ID, VALUE_DUAL_AXIS, value.ToString(), SUBKEY_CONFIGURATION);
			}
		}
	}
}
