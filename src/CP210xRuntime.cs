namespace ASCOM.SimpleGpUsb
{
	/// <summary>
	/// Register all (I/O) pins on the SiLabs dongle in use as enums.
	/// </summary>
	public enum CP210xGPIOPins
	{
		/// <summary>
		/// Each pin is one bit, so pins can be combined: 0x01 | 0x02 | 0x04 | 0x08 = 0x0F =
		/// GPIO_ALL.
		/// </summary>
		GPIO_0 = 0x01,
		GPIO_1 = 0x02,
		GPIO_2 = 0x04,
		GPIO_3 = 0x08,
		GPIO_ALL = 0x0F
	}

	/// <summary>
	/// Custom enum type to represent all related SiLabs CP210x return types.
	/// </summary>
	public enum CP210xReturnCode
	{
		SUCCESS = 0x00,
		DEVICE_NOT_FOUND = 0xFF,
		INVALID_HANDLE = 0x01,
		INVALID_PARAMETER = 0x02,
		DEVICE_IO_FAILED = 0x03,
		FUNCTION_NOT_SUPPORTED = 0x04,
		GLOBAL_DATA_ERROR = 0x05,
		FILE_ERROR = 0x06,
		COMMAND_FAILED = 0x08,
		INVALID_ACCESS_TYPE = 0x09
	}
}
