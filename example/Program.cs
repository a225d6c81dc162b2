using System;
using System.Threading;
using ASCOM.Interface;
using ASCOM.SimpleGpUsb;

/// <summary>
/// Does what an ASCOM client does with the driver: "setup" shows the setup dialog; otherwise
/// pairs such as "east 500 north 300" are sent as pulse-guide commands of that many ms.
/// </summary>
class Program
{
	[STAThread]
	static int Main(string[] args)
	{
		Telescope telescope = new Telescope();
		try {
			if ((args.Length == 1) && (args[0] == "setup")) {
				telescope.SetupDialog();
				return 0;
			}
			telescope.Connected = true;
			Console.WriteLine("Guide rates: RA {0} deg/s, Dec {1} deg/s", telescope.GuideRateRightAscension, telescope.GuideRateDeclination);
			for (int i = 0; i + 1 < args.Length; i += 2) {
				GuideDirections direction = (GuideDirections) Enum.Parse(typeof(GuideDirections), "guide" + args[i], true);
				telescope.PulseGuide(direction, int.Parse(args[i + 1]));
			}
			while (telescope.IsPulseGuiding) {
				Thread.Sleep(10);
			}
			telescope.Connected = false;
			return 0;
		} catch (Exception e) {
			Console.WriteLine(e.Message);
			return 1;
		}
	}
}
