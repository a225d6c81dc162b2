using System;
using System.IO;
using System.Runtime.InteropServices;

namespace ASCOM.SimpleGpUsb
{
	/// <summary>
	/// The SiLabs CP210x dongle on the control port, driven through SiLabs' CP210xRuntime.dll.
	/// One instance serves the process.
	/// </summary>
	public class CP210xRuntime
	{
		private static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);
		private const uint GENERIC_READ_WRITE = 0xC0000000;
		private const uint OPEN_EXISTING = 3;

		public static readonly CP210xRuntime Instance = new CP210xRuntime();

		private IntPtr m_Handle = INVALID_HANDLE_VALUE;

		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern IntPtr CreateFile(string fileName, uint desiredAccess, uint shareMode,
			IntPtr securityAttributes, uint creationDisposition, uint flagsAndAttributes, IntPtr templateFile);

		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern bool CloseHandle(IntPtr handle);

		[DllImport("CP210xRuntime.dll")]
		private static extern int CP210xRT_WriteLatch(IntPtr handle, ushort mask, ushort latch);

		/// <summary>
		/// Open the control port, for example "COM3"; throws, naming the port, when it can't be opened.
		/// </summary>
		public void Open(string portName)
		{
			IntPtr handle = CreateFile(@"\\.\" + portName, GENERIC_READ_WRITE, 0, IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero);
			if (handle == INVALID_HANDLE_VALUE) {
				throw new IOException("Cannot open the CP210x dongle on control port '" + portName + "'");
			}
			m_Handle = handle;
		}

		/// <summary>
		/// Close the control port.
		/// </summary>
		public void Close()
		{
			CloseHandle(m_Handle);
			m_Handle = INVALID_HANDLE_VALUE;
		}

		/// <summary>
		/// Set the given pins to the matching bits of value.
		/// </summary>
		public CP210xReturnCode WriteGPIOPins(CP210xGPIOPins pins, ushort value)
		{
			return (CP210xReturnCode) CP210xRT_WriteLatch(m_Handle, (ushort) pins, value);
		}
	}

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
