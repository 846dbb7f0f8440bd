/*
 * Calls the plug-in directly through IPlugBI rather than through the host's menu. It checks the
 * Exec commands and their ArgOut answers, which CreateForm IDs give a form, that the status icon
 * follows the device folder as it is moved away and back, and the text that the status window
 * builds from device.ini figures.
 */
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DalleRex.Host;
using DalleRex.MobileDevice;
using DalleRex.PlugIn;
using OpenNETCF.Desktop.Communication;
using Xunit;

namespace DalleRex.Tests
{
	public class PlugInTests
	{
		/// <summary>
		/// Checks Exec's result against whether the command should be known, and returns the
		/// command so that its ArgOut can be read; ArgOut starts null, so a known command has to
		/// supply it.
		/// </summary>
		private static PlugCmd Exec(IPlugBI a_objPlugIn, string a_strCmd, bool a_blnKnown)
		{
			PlugCmd objCmd = new PlugCmd { Cmd = a_strCmd };
			Assert.Equal(a_blnKnown, a_objPlugIn.Exec(objCmd));
			return objCmd;
		}

		[Fact]
		public void ExecAndCreateForm()
		{
			Ui.Device();
			using (HostForm objHost = new HostForm(Ui.NewFolder()))
			{
				objHost.Show();
				IPlugBI objPlugIn = new DalleRex.MobileDevice.MobileDevice();
				objPlugIn.Host = objHost;
				objPlugIn.Init();

				object objRapi = Exec(objPlugIn, "getrapiobject", true).ArgOut.Cast<object>().Single();
				Assert.IsType<RAPI>(objRapi);
				// A second call hands back the same RAPI instance.
				Assert.Same(objRapi, Exec(objPlugIn, "getrapiobject", true).ArgOut[0]);

				// The location that the last device import read
				objPlugIn.MenuItems[0].PerformClick();
				ImportForm objForm = objHost.MdiChildren.OfType<ImportForm>().Single();
				Ui.Until(() => objForm.Visible);
				objForm.Close();
				Assert.Equal(new[] { "\\My Documents\\DalleRex\\DataBase" }, Exec(objPlugIn, "getpdadatabaselocation", true).ArgOut.Cast<string>());

				// An unknown command returns false and leaves a given ArgOut untouched.
				PlugCmd objOther = new PlugCmd { Cmd = "other", ArgOut = new ArrayList() };
				Assert.False(objPlugIn.Exec(objOther));
				Assert.Empty(objOther.ArgOut);

				Assert.NotNull(objPlugIn.MenuItems);
				Exec(objPlugIn, "hidemobiledevicemenu", true);
				Assert.Null(objPlugIn.MenuItems);

				Assert.IsType<ImportForm>(objPlugIn.CreateForm(0, null));
				Assert.Null(objPlugIn.CreateForm(1, null));
				objPlugIn.Term();
			}
		}

		[Fact]
		public void StatusIconShowsWhileADeviceIsDocked()
		{
			string strDevice = Ui.Device();
			IPlugBI objPlugIn = new DalleRex.MobileDevice.MobileDevice();
			objPlugIn.Init();
			Status objStatus = (Status)typeof(DalleRex.MobileDevice.MobileDevice).GetField("objNotificationStatus", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(objPlugIn);
			Assert.True(objStatus.StatusIcon.Visible);
			Directory.Move(strDevice, strDevice + ".away");
			Ui.Until(() => !objStatus.StatusIcon.Visible);
			Directory.Move(strDevice + ".away", strDevice);
			Ui.Until(() => objStatus.StatusIcon.Visible);

			// Term disposes the icon
			bool blnDisposed = false;
			objStatus.Disposed += delegate { blnDisposed = true; };
			objPlugIn.Term();
			Assert.True(blnDisposed);
		}

		[Fact]
		public void DeviceInfoText()
		{
			// The culture is fixed, so memory is grouped with commas: 33554432 shows as
			// 33,554,432.
			Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
			// Each row is architecture, ACLineStatus and TotalPhys, then the three expected lines:
			// ACLineStatus 1 shows ON while 0 and 2 show OFF, SHx shows Unknown, and TotalPhys 0
			// leaves the memory figure blank.
			foreach (string[] strCase in new[]
			{
				new[] { "ARM", "1", "33554432", "Processor: ARM", "AC power: ON", "Memory: 33,554,432" },
				new[] { "Intel", "0", "65536", "Processor: Intel", "AC power: OFF", "Memory: 65,536" },
				new[] { "MIPS", "2", "512", "Processor: MIPS", "AC power: OFF", "Memory: 512" },
				new[] { "SHx", "1", "0", "Processor: Unknown", "AC power: ON", "Memory: \n" },
			})
			{
				Ui.Device("ProcessorArchitecture=" + strCase[0] + "\nOSVersion=5.0.1400\nACLineStatus=" + strCase[1] + "\nBatteryLifePercent=87\nTotalPhys=" + strCase[2] + "\n");
				using (StatusWindow objWindow = new StatusWindow(new RAPI()))
				{
					// The last row's trailing newline is trimmed before formatting, so its
					// expected line is "Memory: " followed by the usual blank line.
					Assert.Equal(string.Format("{0}\n\nWindows CE version: 5.0.1400\n\n{1}\n\nBattery: 87%\n\n{2}\n\n", strCase[3], strCase[4], strCase[5].TrimEnd('\n')),
						objWindow.Controls[0].Text);
				}
			}
		}
	}
}
