/*
 * Exercises Telescope's connect, pulse-guide and guide-rate members against a dongle on COM3 whose
 * latch writes are logged to a file. The constructor points the runtime at COM3 and a fresh
 * temporary log before each test, Dispose disconnects and deletes that log, and LatchWrites parses
 * it so tests can check latch values and their timing.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using ASCOM.Interface;
using Xunit;

namespace ASCOM.SimpleGpUsb.Tests
{
	/// <summary>
	/// Drives Telescope as an ASCOM client does, with a dongle stand-in on COM3 that logs each
	/// latch write to a file.
	/// </summary>
	public class TelescopeTests : IDisposable
	{
		private const double SIDEREAL_RATE = 360.0 / 86164.0905;

		private readonly string m_Log = Path.GetTempFileName();
		private readonly Telescope m_Telescope = new Telescope();

		public TelescopeTests()
		{
			// Only COM3 is listed, which is why connecting to COM4 fails below.
			Environment.SetEnvironmentVariable("CP210X_PORTS", "COM3");
			Environment.SetEnvironmentVariable("CP210X_LOG", m_Log);
			DriverConfig.ControlPortSetting = "COM3";
		}

		public void Dispose()
		{
			// Runs after every test, pass or fail, so the port is closed before the next test
			// opens it.
			m_Telescope.Connected = false;
			File.Delete(m_Log);
		}

		/// <summary>
		/// The logged latch writes: latch value and milliseconds since the port was opened.
		/// </summary>
		private int[][] LatchWrites()
		{
			// Each line splits on spaces: the third word is the latch value in hex and the fifth
			// is the milliseconds, so a line whose third word is 08 gives latch 8.
			return File.ReadAllLines(m_Log)
				.Select(line => line.Split(' '))
				.Select(word => new[] { Convert.ToInt32(word[2], 16), int.Parse(word[4]) })
				.ToArray();
		}

		[Fact]
		public void ConnectOpensTheSavedPortAndDisconnectClosesIt()
		{
			m_Telescope.Connected = true;
			Assert.True(m_Telescope.Connected);
			Assert.Equal(CP210xReturnCode.SUCCESS, CP210xRuntime.Instance.WriteGPIOPins(CP210xGPIOPins.GPIO_0, 0));

			m_Telescope.Connected = false;
			Assert.False(m_Telescope.Connected);
			Assert.Equal(CP210xReturnCode.INVALID_HANDLE, CP210xRuntime.Instance.WriteGPIOPins(CP210xGPIOPins.GPIO_0, 0));
		}

		[Fact]
		public void ConnectToAPortWithoutDongleFailsNamingThePort()
		{
			DriverConfig.ControlPortSetting = "COM4";
			// Open throws before the pulse guider is assigned, so Connected stays false.
			Exception failure = Assert.ThrowsAny<Exception>(() => m_Telescope.Connected = true);
			Assert.Contains("COM4", failure.Message);
			Assert.False(m_Telescope.Connected);
		}

		[Fact]
		public void SingleAxisPulsesEastThenWestAndDropsNorth()
		{
			DriverConfig.DualAxis = false;
			m_Telescope.Connected = true;
			m_Telescope.PulseGuide(GuideDirections.guideEast, 100);
			m_Telescope.PulseGuide(GuideDirections.guideWest, 150);
			m_Telescope.PulseGuide(GuideDirections.guideNorth, 100);
			// In single-axis mode each pulse has finished when PulseGuide returns, and north is
			// dropped, so four writes are logged: east on as 0x01, off, west on as 0x08, off.
			Assert.False(m_Telescope.IsPulseGuiding);

			int[][] writes = LatchWrites();
			Assert.Equal(new[] { 0x01, 0x00, 0x08, 0x00 }, writes.Select(write => write[0]));
			Assert.InRange(writes[1][1] - writes[0][1], 100, 1000);
			Assert.InRange(writes[3][1] - writes[2][1], 150, 1000);
		}

		[Fact]
		public void DualAxisPulsesNorthAndEastAtOnce()
		{
			DriverConfig.DualAxis = true;
			m_Telescope.Connected = true;
			m_Telescope.PulseGuide(GuideDirections.guideNorth, 200);
			m_Telescope.PulseGuide(GuideDirections.guideEast, 200);
			// Dual-axis pulses run in the background, so guiding is still active right after the
			// calls.
			Assert.True(m_Telescope.IsPulseGuiding);
			while (m_Telescope.IsPulseGuiding) {
				Thread.Sleep(10);
			}

			int[] latches = LatchWrites().Select(write => write[0]).ToArray();
			// 0x03 is east's 0x01 with a second bit set, showing both pulses active at once.
			Assert.Contains(0x03, latches);
			Assert.Equal(0x00, latches.Last());
		}

		[Fact]
		public void GuideRatesFollowTheSavedSpeed()
		{
			DriverConfig.HandsetGuidingSpeed = GuideRates.RATE_4X;
			// Compared to twelve decimal places; 4 × 360 / 86164.0905 is about 0.016712 deg/s.
			Assert.Equal(4 * SIDEREAL_RATE, m_Telescope.GuideRateRightAscension, 12);
			Assert.Equal(4 * SIDEREAL_RATE, m_Telescope.GuideRateDeclination, 12);

			// UNDEFINED falls to GuideRate's default of 2X, about 0.008356 deg/s.
			DriverConfig.HandsetGuidingSpeed = GuideRates.UNDEFINED;
			Assert.Equal(2 * SIDEREAL_RATE, m_Telescope.GuideRateRightAscension, 12);
		}
	}
}
