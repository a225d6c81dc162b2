/*
 * Checks that the setup dialog's OK button saves the chosen port, handset speed and dual-axis flag
 * into DriverConfig, and that Cancel leaves them as they were. Choose drives a shown form through
 * its named controls, then AssertDialogSelects opens a fresh form to confirm the saved values come
 * back as its initial selection.
 */
using System.Windows.Forms;
using Xunit;

// The tests share the driver's profile and the dongle stand-in: run them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ASCOM.SimpleGpUsb.Tests
{
	public class SetupDialogTests
	{
		private static T Find<T>(Form form, string name) where T : Control
		{
			// Searches nested controls too; indexing [0] throws when no control has that name,
			// which fails the test.
			return (T) form.Controls.Find(name, true)[0];
		}

		/// <summary>
		/// Shows the dialog, selects the given rows (-1: none) and clicks the named button.
		/// </summary>
		private static void Choose(int port, int speed, bool dualAxis, string button)
		{
			using (SetupDialogForm form = new SetupDialogForm()) {
				form.Show();
				Find<ListBox>(form, "lstComPorts").SelectedIndex = port;
				Find<ListBox>(form, "lstHandsetGuidingSpeed").SelectedIndex = speed;
				Find<CheckBox>(form, "cbSupportDualAxisGuiding").Checked = dualAxis;
				Find<Button>(form, button).PerformClick();
			}
		}

		private static void AssertDialogSelects(string port, int speed, bool dualAxis)
		{
			using (SetupDialogForm form = new SetupDialogForm()) {
				Assert.Equal(port, Find<ListBox>(form, "lstComPorts").SelectedItem);
				Assert.Equal(speed, Find<ListBox>(form, "lstHandsetGuidingSpeed").SelectedIndex);
				Assert.Equal(dualAxis, Find<CheckBox>(form, "cbSupportDualAxisGuiding").Checked);
			}
		}

		[Fact]
		public void OkSavesTheChoiceAndCancelKeepsIt()
		{
			// Port row 6 is expected to be COM7 and speed row 1 to be RATE_4X.
			Choose(6, 1, true, "cmdOK");
			Assert.Equal("COM7", DriverConfig.ControlPortSetting);
			Assert.Equal(GuideRates.RATE_4X, DriverConfig.HandsetGuidingSpeed);
			Assert.True(DriverConfig.DualAxis);
			AssertDialogSelects("COM7", 1, true);

			// Port index 255 and speed row 2 differ from what was saved, so unchanged settings
			// prove Cancel discarded them.
			Choose(255, 2, false, "cmdCancel");
			Assert.Equal("COM7", DriverConfig.ControlPortSetting);
			Assert.Equal(GuideRates.RATE_4X, DriverConfig.HandsetGuidingSpeed);
			Assert.True(DriverConfig.DualAxis);
		}

		[Fact]
		public void OkWithNothingSelectedSavesNoPortAndNoSpeed()
		{
			// Saving a port and speed first makes the second OK overwrite real values rather than
			// pass on an empty profile.
			Choose(6, 2, true, "cmdOK");
			Choose(-1, -1, false, "cmdOK");
			Assert.Equal("", DriverConfig.ControlPortSetting);
			Assert.DoesNotContain(DriverConfig.HandsetGuidingSpeed, new[] { GuideRates.RATE_2X, GuideRates.RATE_4X, GuideRates.RATE_8X });
			AssertDialogSelects(null, -1, false);
		}
	}
}
