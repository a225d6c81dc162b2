using System.Drawing;

namespace ASCOM.SimpleGpUsb.Properties
{
	/// <summary>
	/// The driver's resources, embedded in its assembly.
	/// </summary>
	internal class Resources
	{
		/// <summary>
		/// The ASCOM logo shown in the setup dialog.
		/// </summary>
		internal static Bitmap ASCOM {
			get { return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("ASCOM.SimpleGpUsb.Properties.ASCOM.png")); }
		}
	}
}
