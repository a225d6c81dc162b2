namespace ASCOM.SimpleGpUsb
{
	/// <summary>
	/// Describes a custom datatype for the guiding rate, this is also the
	/// same value which is used to keep track on the dropdown entries.
	/// </summary>
	public enum GuideRates
	{
		/// <summary>
		/// These are saved in the profile by name, so renaming one breaks stored settings.
		/// </summary>
		RATE_2X,
		RATE_4X,
		RATE_8X,
		UNDEFINED
	}
}
