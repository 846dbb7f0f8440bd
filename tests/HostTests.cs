/*
 * Checks that building the host form, even unshown, loads the plug-in's menu: one top menu, Mobile
 * Device, with its two import items in that order.
 */
using System.Linq;
using System.Windows.Forms;
using DalleRex.Host;
using Xunit;

namespace DalleRex.Tests
{
	public class HostTests
	{
		[Fact]
		public void StartLoadsThePlugInAndItsMenu()
		{
			using (HostForm objHost = new HostForm(Ui.NewFolder()))
			{
				MenuItem objMenu = objHost.Menu.MenuItems.Cast<MenuItem>().Single();
				Assert.Equal("Mobile Device", objMenu.Text);
				Assert.Equal(new[] { "Import from Mobile Device...", "Import from Database Folder..." },
					objMenu.MenuItems.Cast<MenuItem>().Select(m => m.Text));
			}
		}
	}
}
