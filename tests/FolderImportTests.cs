/*
 * Drives the second menu item, which imports from a database folder that the user picks in a
 * folder browser, and checks what reaches the host database folder. Only checked sites are
 * written, each with its files and a listing in FileStructure.xml, and the picked folder is left
 * in place. It also checks the warning for a folder with no database, and the tree's check rules:
 * a group checks all below it, unchecking clears ancestors, and Import follows whether anything is
 * checked.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DalleRex.Host;
using DalleRex.MobileDevice;
using Xunit;

namespace DalleRex.Tests
{
	public class FolderImportTests
	{
		/// <summary>
		/// Picks the folder in the folder browser, as a user would, and presses OK.
		/// </summary>
		private static void Pick(string a_strFolder)
		{
			// This is set up before the menu click, because the folder browser is modal and would
			// block the click until answered; the path is written into the dialog's own
			// FolderBrowserDialog, found by its type through reflection.
			Ui.Answer("Browse For Folder", objDialog =>
			{
				// Mono's dialog form keeps its FolderBrowserDialog in a field
				FieldInfo objOwner = objDialog.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).First(f => f.FieldType == typeof(CommonDialog));
				((FolderBrowserDialog)objOwner.GetValue(objDialog)).SelectedPath = a_strFolder;
				Ui.Click(objDialog, "OK");
			});
		}

		/// <summary>
		/// Returns the visible import form, or null when none is visible.
		/// </summary>
		private static ImportForm OpenFolder(HostForm a_objHost, string a_strFolder)
		{
			Pick(a_strFolder);
			a_objHost.Menu.MenuItems[0].MenuItems[1].PerformClick();
			return a_objHost.MdiChildren.OfType<ImportForm>().SingleOrDefault(f => f.Visible);
		}

		[Fact]
		public void ImportsTheCheckedSitesOfAFolderIntoTheHostDatabase()
		{
			string strHostDb = Ui.NewFolder();
			string strFolder = Ui.Database(Ui.NewFolder());
			using (HostForm objHost = new HostForm(strHostDb))
			{
				objHost.Show();
				ImportForm objForm = OpenFolder(objHost, strFolder);
				Assert.Equal("Remote Database", objForm.TreeView.Nodes[0].Text);
				// Counts only the groups' direct children: two under the first group and one under
				// the second make 3, and Pump House below Hills is left out.
				Assert.Equal(3, objForm.TreeView.Nodes[0].Nodes[0].Nodes.Count + objForm.TreeView.Nodes[0].Nodes[1].Nodes.Count);

				Ui.Check(objForm, "Reservoir", true);
				Ui.Check(objForm, "Outfall", true);
				Ui.Click(objForm, "Import");
				Ui.Until(() => objForm.Enabled);

				Assert.Equal(new[] { "Outfall", "Reservoir" }, Directory.GetDirectories(strHostDb).Select(Path.GetFileName).OrderBy(s => s));
				Assert.Equal(new[] { "Config.txt", "Events.txt", "Flow.txt", "Pressure.txt" }, Directory.GetFiles(Path.Combine(strHostDb, "Reservoir")).Select(Path.GetFileName).OrderBy(s => s));
				Assert.Equal("LoggerFamily=XiLog.WMR\n", File.ReadAllText(Path.Combine(strHostDb, "Outfall", "Config.txt")));
				// Lines are trimmed and joined so that indentation does not matter; sites are
				// listed in the order they were written, and only logging functions get child
				// elements.
				Assert.Equal("<DataBase><SITE Name=\"Reservoir\"><LOGGINGFUNCTION Name=\"Flow\" /><LOGGINGFUNCTION Name=\"Pressure\" /></SITE><SITE Name=\"Outfall\" /></DataBase>",
					string.Concat(File.ReadAllLines(Path.Combine(strHostDb, "FileStructure.xml")).Select(s => s.Trim())));

				// Close leaves the folder as it was
				Ui.Click(objForm, "Close");
				Assert.True(objHost.Menu.MenuItems[0].MenuItems[1].Enabled);
				Assert.True(File.Exists(Path.Combine(strFolder, "Outfall", "Config.txt")));
			}
		}

		[Fact]
		public void WarnsOfAFolderWithoutADatabase()
		{
			using (HostForm objHost = new HostForm(Ui.NewFolder()))
			{
				objHost.Show();
				Ui.Answer("No Database", objBox => objBox.Close());
				Assert.Null(OpenFolder(objHost, Ui.NewFolder()));
				Assert.True(objHost.Menu.MenuItems[0].MenuItems[1].Enabled);
			}
		}

		[Fact]
		public void CheckRules()
		{
			using (HostForm objHost = new HostForm(Ui.NewFolder()))
			{
				objHost.Show();
				ImportForm objForm = OpenFolder(objHost, Ui.Database(Ui.NewFolder()));
				TreeNode[] objNodes = Ui.Flatten(objForm.TreeView.Nodes);
				Button objImport = Ui.Find<Button>(objForm, b => b.Text == "Import");
				Assert.False(objImport.Enabled);

				// Checking a group checks all below it, and enables Import
				Ui.Check(objForm, "North", true);
				Assert.Equal(new[] { "North", "Reservoir", "Hills", "Pump House" }, objNodes.Where(n => n.Checked).Select(n => n.Text));
				Assert.True(objImport.Enabled);

				// Unchecking a node unchecks its ancestors
				Ui.Check(objForm, "Pump House", false);
				// Unchecking Pump House also clears Hills and North, but not Reservoir, which sits
				// beside Hills.
				Assert.Equal(new[] { "Reservoir" }, objNodes.Where(n => n.Checked).Select(n => n.Text));
				Assert.True(objImport.Enabled);
				Ui.Check(objForm, "Reservoir", false);
				Assert.False(objImport.Enabled);

				// Refresh disables Import again
				Ui.Check(objForm, "Outfall", true);
				Assert.True(objImport.Enabled);
				Ui.Click(objForm, "Refresh");
				Assert.False(objImport.Enabled);

				// Collapsing is cancelled
				objForm.TreeView.Nodes[0].Nodes[0].Collapse();
				Assert.True(objForm.TreeView.Nodes[0].Nodes[0].IsExpanded);
			}
		}
	}
}
