/*
 * Lets the user choose a serial control port, a handset guiding speed and dual-axis guiding, kept
 * in the static DriverConfig settings. The constructor builds the controls, fills the two lists
 * and preselects any stored values. OK writes the current selections back to DriverConfig and
 * disposes the form, while Cancel disposes it without saving. Clicking the logo opens the ASCOM
 * web page in a browser.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ASCOM.SimpleGpUsb
{
    [ComVisible(false)]					// Form not registered for COM!
    public class SetupDialogForm : Form
    {
        private IContainer components;
        private Button cmdOK;
        private Button cmdCancel;
        private Label lblDescription;
        private PictureBox picASCOM;
        private ListBox lstComPorts;
        private Label lblControlPort;
        private Label lblHandsetGuidingSpeed;
        private ListBox lstHandsetGuidingSpeed;
        private CheckBox cbSupportDualAxisGuiding;

        public SetupDialogForm()
        {
            InitializeComponent();

            // populate ControlPort (COM)
            lstComPorts.Items.Clear();
            // List position i-1 holds "COMi", e.g. position 0 is COM1 and position 255 is COM256.
            for (var i = 1; i <= 256; i++)
                lstComPorts.Items.Add("COM" + i);

            // populate lstHandsetGuidingSpeed
            // strings taken from LX-200 std
            lstHandsetGuidingSpeed.Items.Add("2X Sidereal Rate");
            lstHandsetGuidingSpeed.Items.Add("4X Sidereal Rate");
            lstHandsetGuidingSpeed.Items.Add("8X Sidereal Rate");

            // init to preloaded configuration (if any)
            if (DriverConfig.ControlPortSetting != String.Empty)
                lstComPorts.SelectedItem = DriverConfig.ControlPortSetting;

            // init to preloaded configuration (if any)
            if (DriverConfig.HandsetGuidingSpeed != GuideRates.UNDEFINED)
                lstHandsetGuidingSpeed.SelectedIndex = (int) DriverConfig.HandsetGuidingSpeed;

            // init to preloaded configuration
            cbSupportDualAxisGuiding.Checked = DriverConfig.DualAxis;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            cmdOK = new Button();
            cmdCancel = new Button();
            lblDescription = new Label();
            picASCOM = new PictureBox();
            lstComPorts = new ListBox();
            lblControlPort = new Label();
            lblHandsetGuidingSpeed = new Label();
            lstHandsetGuidingSpeed = new ListBox();
            cbSupportDualAxisGuiding = new CheckBox();
            ((ISupportInitialize) picASCOM).BeginInit();
            SuspendLayout();

            // cmdOK
            cmdOK.DialogResult = DialogResult.OK;
            cmdOK.Location = new Point(257, 9);
            cmdOK.Name = "cmdOK";
            cmdOK.Size = new Size(72, 24);
            cmdOK.TabIndex = 0;
            cmdOK.Text = "OK";
            cmdOK.UseVisualStyleBackColor = true;
            cmdOK.Click += cmdOK_Click;

            // cmdCancel
            cmdCancel.DialogResult = DialogResult.Cancel;
            cmdCancel.Location = new Point(257, 39);
            cmdCancel.Name = "cmdCancel";
            cmdCancel.Size = new Size(72, 25);
            cmdCancel.TabIndex = 1;
            cmdCancel.Text = "Cancel";
            cmdCancel.UseVisualStyleBackColor = true;
            cmdCancel.Click += cmdCancel_Click;

            // lblDescription
            lblDescription.Location = new Point(12, 9);
            lblDescription.Name = "lblDescription";
            lblDescription.Size = new Size(237, 55);
            lblDescription.TabIndex = 2;
            lblDescription.Text = "Simple Guideport USB\r\n\r\nASCOM compatible guideport interface for basic motor driven EQ mounts.";

            // picASCOM
            picASCOM.Cursor = Cursors.Hand;
            picASCOM.Image = ASCOM.SimpleGpUsb.Properties.Resources.ASCOM;
            picASCOM.Location = new Point(268, 76);
            picASCOM.Name = "picASCOM";
            picASCOM.Size = new Size(48, 56);
            picASCOM.SizeMode = PictureBoxSizeMode.AutoSize;
            picASCOM.TabIndex = 3;
            picASCOM.TabStop = false;
            picASCOM.DoubleClick += BrowseToAscom;
            picASCOM.Click += BrowseToAscom;

            // lstComPorts
            lstComPorts.FormattingEnabled = true;
            lstComPorts.Location = new Point(15, 89);
            lstComPorts.Name = "lstComPorts";
            lstComPorts.ScrollAlwaysVisible = true;
            lstComPorts.Size = new Size(98, 43);
            lstComPorts.TabIndex = 4;

            // lblControlPort
            lblControlPort.AutoSize = true;
            lblControlPort.Location = new Point(12, 73);
            lblControlPort.Name = "lblControlPort";
            lblControlPort.Size = new Size(62, 13);
            lblControlPort.TabIndex = 5;
            lblControlPort.Text = "Control Port";

            // lblHandsetGuidingSpeed
            lblHandsetGuidingSpeed.AutoSize = true;
            lblHandsetGuidingSpeed.Location = new Point(123, 73);
            lblHandsetGuidingSpeed.Name = "lblHandsetGuidingSpeed";
            lblHandsetGuidingSpeed.Size = new Size(120, 13);
            lblHandsetGuidingSpeed.TabIndex = 6;
            lblHandsetGuidingSpeed.Text = "Handset Guiding Speed";

            // lstHandsetGuidingSpeed
            lstHandsetGuidingSpeed.FormattingEnabled = true;
            lstHandsetGuidingSpeed.Location = new Point(126, 89);
            lstHandsetGuidingSpeed.Name = "lstHandsetGuidingSpeed";
            lstHandsetGuidingSpeed.Size = new Size(123, 43);
            lstHandsetGuidingSpeed.TabIndex = 7;

            // cbSupportDualAxisGuiding
            cbSupportDualAxisGuiding.AutoSize = true;
            cbSupportDualAxisGuiding.Location = new Point(15, 139);
            cbSupportDualAxisGuiding.Name = "cbSupportDualAxisGuiding";
            cbSupportDualAxisGuiding.Size = new Size(149, 17);
            cbSupportDualAxisGuiding.TabIndex = 8;
            cbSupportDualAxisGuiding.Text = "Support Dual-Axis Guiding";
            cbSupportDualAxisGuiding.UseVisualStyleBackColor = true;

            // SetupDialogForm
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(344, 162);
            Controls.Add(cbSupportDualAxisGuiding);
            Controls.Add(lstComPorts);
            Controls.Add(lstHandsetGuidingSpeed);
            Controls.Add(lblHandsetGuidingSpeed);
            Controls.Add(lblControlPort);
            Controls.Add(picASCOM);
            Controls.Add(lblDescription);
            Controls.Add(cmdCancel);
            Controls.Add(cmdOK);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SetupDialogForm";
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "SimpleGpUsb Driver Setup";
            ((ISupportInitialize) picASCOM).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        private void cmdOK_Click(object sender, EventArgs e) // OK button event handler
        {
            // assign variables to hold the chosen values
            DriverConfig.ControlPortSetting = lstComPorts.SelectedItem as string;
            // With no selection, SelectedItem is null and SelectedIndex is -1, so the port becomes
            // null and the speed becomes the enum cast of -1.
            DriverConfig.HandsetGuidingSpeed = (GuideRates) lstHandsetGuidingSpeed.SelectedIndex;
            DriverConfig.DualAxis = cbSupportDualAxisGuiding.Checked;
            Dispose();
        }

        private void cmdCancel_Click(object sender, EventArgs e) // Cancel button event handler
        {
            Dispose();
        }

        private static void BrowseToAscom(object sender, EventArgs e) // Click on ASCOM logo event handler
        {
            try
            {
                System.Diagnostics.Process.Start("http://ascom-standards.org/");
            }
            catch (Win32Exception noBrowser)
            {
                // Only Win32 errors with this code show a message; any other Win32Exception is
                // ignored without notice.
                if (noBrowser.ErrorCode == -2147467259)
                    MessageBox.Show(noBrowser.Message);
            }
            catch (Exception other)
            {
                MessageBox.Show(other.Message);
            }
        }
    }
}
