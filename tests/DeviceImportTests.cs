/*
 * Drives the host's device import end to end on the UI thread, with the device standing as a
 * folder that RAPI_DEVICE names. The first test checks the import form's tree, the copy of the
 * device database under the common application data folder, a Refresh that picks up a new site,
 * and that Close re-enables the menu and deletes the copy. The second test walks the failures in
 * turn: no device, no database location, a failed copy, and the device leaving while the form is
 * open.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DalleRex.Host;
using DalleRex.MobileDevice;
using Xunit;

namespace DalleRex.Tests
{
	public class DeviceImportTests
	{
		/// <summary>
		/// Items of the host's first top menu; index 0 imports from the device and index 1 from a
		/// database folder.
		/// </summary>
		private static MenuItem[] Items(HostForm a_objHost)
		{
			return a_objHost.Menu.MenuItems[0].MenuItems.Cast<MenuItem>().ToArray();
		}

		/// <summary>
		/// Renders a node as Text(ImageIndex) with each child in brackets, so South with image 1
		/// and one child Outfall with image 3 gives "South(1)[Outfall(3)]"; the string pins each
		/// node's icon as well as the tree's shape.
		/// </summary>
		private static string Tree(TreeNode a_objNode)
		{
			return a_objNode.Text + "(" + a_objNode.ImageIndex + ")" + string.Concat(a_objNode.Nodes.Cast<TreeNode>().Select(n => "[" + Tree(n) + "]"));
		}

		[Fact]
		public void CopiesTheDeviceDatabaseAndShowsItsTree()
		{
			string strDevice = Ui.Device();
			string strNewSite = Path.Combine(strDevice, "My Documents", "DalleRex", "DataBase", "Weir");
			using (HostForm objHost = new HostForm(Ui.NewFolder()))
			{
				objHost.Show();
				Items(objHost)[0].PerformClick();

				ImportForm objForm = (ImportForm)objHost.MdiChildren.Single();
				Ui.Until(() => objForm.Visible);
				Assert.Equal("Mobile Device(0)[North(1)[Reservoir(3)][Hills(2)[Pump House(3)]]][South(1)[Outfall(3)]]", Tree(objForm.TreeView.Nodes[0]));
				// While the import form is open, every item of the menu is disabled.
				Assert.All(Items(objHost), m => Assert.False(m.Enabled));
				string strCopy = Path.Combine(Application.CommonAppDataPath, "TempFiles");
				Assert.True(File.Exists(Path.Combine(strCopy, "Pump House", "Config.txt")));

				// Refresh copies the device's database again
				File.WriteAllText(Path.Combine(strDevice, "My Documents", "DalleRex", "DataBase", "FileStructure.xml"), Ui.Structure.Replace("</DataBase>", "<SITE Name=\"Weir\"/></DataBase>"));
				Directory.CreateDirectory(strNewSite);
				File.WriteAllText(Path.Combine(strNewSite, "Config.txt"), "LoggerFamily=XiLog\n");
				Ui.Click(objForm, "Refresh");
				Ui.Until(() => objForm.Visible);
				Assert.Equal("Weir", objForm.TreeView.Nodes[0].LastNode.Text);
				Assert.True(File.Exists(Path.Combine(strCopy, "Weir", "Config.txt")));

				Ui.Click(objForm, "Close");
				Assert.All(Items(objHost), m => Assert.True(m.Enabled));
				// Close deletes the local copy as well as closing the form.
				Assert.False(Directory.Exists(strCopy));
			}
		}

		[Fact]
		public void WarnsWhenTheDeviceOrItsDatabaseIsMissing()
		{
			using (HostForm objHost = new HostForm(Ui.NewFolder()))
			{
				objHost.Show();

				// No device docked
				Environment.SetEnvironmentVariable("RAPI_DEVICE", Path.Combine(Ui.NewFolder(), "none"));
				// The folder does not exist, so the device reads as undocked and no form opens.
				Items(objHost)[0].PerformClick();
				Ui.Message("Warning");
				Assert.True(Items(objHost)[0].Enabled);

				// No Location in the device registry
				Ui.Device("ProcessorArchitecture=ARM\n");
				Items(objHost)[0].PerformClick();
				Ui.Message("Database Error");
				Assert.True(Items(objHost)[0].Enabled);
				Assert.Empty(objHost.MdiChildren);

				// A copy that fails, on a folder where only files are copied: its message, an empty tree, and the form can be closed
				string strDevice = Ui.Device();
				Directory.CreateDirectory(Path.Combine(strDevice, "My Documents", "DalleRex", "DataBase", "Outfall", "Archive"));
				Items(objHost)[0].PerformClick();
				Ui.Message("");
				ImportForm objForm = objHost.MdiChildren.OfType<ImportForm>().Single();
				Ui.Until(() => objForm.Visible);
				Ui.Check(objForm, "Mobile Device", true);
				Assert.False(Ui.Find<Button>(objForm, b => b.Text == "Import").Enabled);
				Ui.Click(objForm, "Close");
				Assert.True(Items(objHost)[0].Enabled);

				// The device taken away while the import form is open
				strDevice = Ui.Device();
				Items(objHost)[0].PerformClick();
				objForm = objHost.MdiChildren.OfType<ImportForm>().Single();
				Ui.Until(() => objForm.Visible);
				Directory.Move(strDevice, strDevice + ".away");
				Ui.Until(() => !objForm.Visible);
				Ui.Message("Warning");
			}
		}
	}
}
