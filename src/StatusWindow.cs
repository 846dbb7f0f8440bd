/*
 * A read-only dialog that reports a connected device's processor, Windows CE version, power state
 * and total memory. Its constructor makes four RAPI queries into system, version, power and memory
 * structures. It turns them into one text block of localized labels and values in a read-only
 * RichTextBox. All the data is gathered once at construction, so the window does not refresh while
 * it is open.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Resources;
using System.Reflection;
using System.Threading;
using System.Globalization;
using OpenNETCF.Desktop.Communication;
using ProcessorArchitecture = OpenNETCF.Desktop.Communication.ProcessorArchitecture;

namespace DalleRex.MobileDevice
{
	public class StatusWindow : System.Windows.Forms.Form
	{
		private static ResourceManager resourceManager = new ResourceManager("MobileDevice.Language", Assembly.GetExecutingAssembly());
		private System.Windows.Forms.RichTextBox txtBoxSysInfo;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public StatusWindow(RAPI a_objRapi)
		{
			// Makes the UI resource lookups follow the current formatting culture. The change
			// stays on the calling thread after this window closes.
			Thread.CurrentThread.CurrentUICulture=CultureInfo.CurrentCulture;

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			SYSTEM_INFO systemContents = new SYSTEM_INFO();
			OSVERSIONINFO osInfo = new OSVERSIONINFO();
			SYSTEM_POWER_STATUS_EX psInfo = new SYSTEM_POWER_STATUS_EX();
			MEMORYSTATUS memInfo = new MEMORYSTATUS();
			String strSysInfo = "";

			// Get the system information
			a_objRapi.GetDeviceSystemInfo(out systemContents);

			// Get the windows CE version information
			a_objRapi.GetDeviceVersion(out osInfo);

			// Get the system power status ... see SDK for more details
			a_objRapi.GetDeviceSystemPowerStatus(out psInfo);

			// Get the system memory information ... see SDK for help
			a_objRapi.GetDeviceMemoryStatus(out memInfo);

			// Get all of the processor/architecture information
			switch (systemContents.wProcessorArchitecture)
			{
				case ProcessorArchitecture.ARM:
					strSysInfo = StatusWindow.resourceManager.GetString("srARM");
					break;
				case ProcessorArchitecture.Intel:
					strSysInfo = StatusWindow.resourceManager.GetString("srIntel");
					break;
				case ProcessorArchitecture.MIPS:
					strSysInfo = StatusWindow.resourceManager.GetString("srMIPS");
					break;
				default:
					strSysInfo = StatusWindow.resourceManager.GetString("srUnknown");
					break;
			}

			// Shows major.minor.build, for example 4, 20 and 1081 give "4.20.1081".
			strSysInfo += string.Format("{0} {1}.{2}.{3}\n\n", StatusWindow.resourceManager.GetString("srCEVersion"), 
				osInfo.dwMajorVersion, osInfo.dwMinorVersion, osInfo.dwBuildNumber);

			// Only an ACLineStatus of exactly 1 reads ON; every other value, including unexpected
			// ones, reads OFF.
			strSysInfo += string.Format("{0} {1}\n\n", StatusWindow.resourceManager.GetString("srACPower"), 
				psInfo.ACLineStatus == 1 ? "ON" : "OFF");

			// The battery byte is printed as is with a percent sign, for example 80 gives "80%".
			strSysInfo += string.Format("{0} {1}%\n\n", StatusWindow.resourceManager.GetString("srBattery"), 
				psInfo.BatteryLifePercent);

			// The ###,###,### format groups digits with the culture's separator, for example
			// 33554432 gives "33,554,432" in English. A value of 0 prints as an empty string,
			// because the format has only optional digits.
			strSysInfo += string.Format("{0} {1:###,###,###}\n\n", StatusWindow.resourceManager.GetString("srMemory"), 
				memInfo.dwTotalPhys);

			this.txtBoxSysInfo.Text = strSysInfo;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(StatusWindow));
			this.txtBoxSysInfo = new System.Windows.Forms.RichTextBox();
			this.SuspendLayout();
			// 
			// txtBoxSysInfo
			// 
			this.txtBoxSysInfo.AccessibleDescription = resources.GetString("txtBoxSysInfo.AccessibleDescription");
			this.txtBoxSysInfo.AccessibleName = resources.GetString("txtBoxSysInfo.AccessibleName");
			this.txtBoxSysInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtBoxSysInfo.Anchor")));
			this.txtBoxSysInfo.AutoSize = ((bool)(resources.GetObject("txtBoxSysInfo.AutoSize")));
			this.txtBoxSysInfo.BackColor = System.Drawing.SystemColors.Control;
			this.txtBoxSysInfo.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtBoxSysInfo.BackgroundImage")));
			this.txtBoxSysInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtBoxSysInfo.BulletIndent = ((int)(resources.GetObject("txtBoxSysInfo.BulletIndent")));
			this.txtBoxSysInfo.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtBoxSysInfo.Dock")));
			this.txtBoxSysInfo.Enabled = ((bool)(resources.GetObject("txtBoxSysInfo.Enabled")));
			this.txtBoxSysInfo.Font = ((System.Drawing.Font)(resources.GetObject("txtBoxSysInfo.Font")));
			this.txtBoxSysInfo.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtBoxSysInfo.ImeMode")));
			this.txtBoxSysInfo.Location = ((System.Drawing.Point)(resources.GetObject("txtBoxSysInfo.Location")));
			this.txtBoxSysInfo.MaxLength = ((int)(resources.GetObject("txtBoxSysInfo.MaxLength")));
			this.txtBoxSysInfo.Multiline = ((bool)(resources.GetObject("txtBoxSysInfo.Multiline")));
			this.txtBoxSysInfo.Name = "txtBoxSysInfo";
			this.txtBoxSysInfo.ReadOnly = true;
			this.txtBoxSysInfo.RightMargin = ((int)(resources.GetObject("txtBoxSysInfo.RightMargin")));
			this.txtBoxSysInfo.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtBoxSysInfo.RightToLeft")));
			this.txtBoxSysInfo.ScrollBars = ((System.Windows.Forms.RichTextBoxScrollBars)(resources.GetObject("txtBoxSysInfo.ScrollBars")));
			this.txtBoxSysInfo.Size = ((System.Drawing.Size)(resources.GetObject("txtBoxSysInfo.Size")));
			this.txtBoxSysInfo.TabIndex = ((int)(resources.GetObject("txtBoxSysInfo.TabIndex")));
			this.txtBoxSysInfo.Text = resources.GetString("txtBoxSysInfo.Text");
			this.txtBoxSysInfo.Visible = ((bool)(resources.GetObject("txtBoxSysInfo.Visible")));
			this.txtBoxSysInfo.WordWrap = ((bool)(resources.GetObject("txtBoxSysInfo.WordWrap")));
			this.txtBoxSysInfo.ZoomFactor = ((float)(resources.GetObject("txtBoxSysInfo.ZoomFactor")));
			// 
			// StatusWindow
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.txtBoxSysInfo);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximizeBox = false;
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimizeBox = false;
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "StatusWindow";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.ResumeLayout(false);

		}
		#endregion
	}
}
