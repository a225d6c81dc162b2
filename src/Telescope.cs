using ASCOM.Interface;

namespace ASCOM.SimpleGpUsb
{
	/// <summary>
	/// ASCOM Telescope driver ASCOM.SimpleGpUsb.Telescope, the class an ASCOM client creates.
	/// Pulse guides through the GPIO pins of the SiLabs CP210x dongle on the saved control port.
	/// </summary>
	public class Telescope
	{
		/// <summary>
		/// Sidereal rate in degrees per second.
		/// </summary>
		private const double SIDEREAL_RATE = 360.0 / 86164.0905;

		private PulseGuider m_PulseGuider;

		/// <summary>
		/// Show the setup dialog as a modal dialog.
		/// </summary>
		public void SetupDialog()
		{
			using (SetupDialogForm setupDialog = new SetupDialogForm()) {
				setupDialog.ShowDialog();
			}
		}

		/// <summary>
		/// Connect opens the saved control port and starts a pulse guider; disconnect closes it.
		/// </summary>
		public bool Connected {
			get { return m_PulseGuider != null; }
			set {
				if (value) {
					CP210xRuntime.Instance.Open(DriverConfig.ControlPortSetting);
					m_PulseGuider = new PulseGuider(DriverConfig.DualAxis);
				} else {
					CP210xRuntime.Instance.Close();
					m_PulseGuider = null;
				}
			}
		}

		public bool CanPulseGuide {
			get { return true; }
		}

		public void PulseGuide(GuideDirections Direction, int Duration)
		{
			m_PulseGuider.RegisterInstruction(Direction, Duration);
		}

		public bool IsPulseGuiding {
			get { return m_PulseGuider.IsPulseGuiding; }
		}

		public double GuideRateRightAscension {
			get { return GuideRate(); }
		}

		public double GuideRateDeclination {
			get { return GuideRate(); }
		}

		/// <summary>
		/// The saved handset guiding speed in degrees per second; 2X, the LX-200 guide speed, when none is saved.
		/// </summary>
		private static double GuideRate()
		{
			switch (DriverConfig.HandsetGuidingSpeed) {
				case GuideRates.RATE_4X:
					return 4 * SIDEREAL_RATE;
				case GuideRates.RATE_8X:
					return 8 * SIDEREAL_RATE;
				default:
					return 2 * SIDEREAL_RATE;
			}
		}
	}
}
