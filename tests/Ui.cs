using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DalleRex.MobileDevice;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DalleRex.Tests
{
	/// <summary>
	/// Lays out device and database folders, and works the forms as a user would.
	/// </summary>
	static class Ui
	{
		public const string Structure = "<DataBase><GROUP Name=\"North\"><SITE Name=\"Reservoir\"><LOGGINGFUNCTION Name=\"Flow\"/><LOGGINGFUNCTION Name=\"Pressure\"/></SITE>"
			+ "<SUBGROUP Name=\"Hills\"><SITE Name=\"Pump House\"/></SUBGROUP></GROUP><GROUP Name=\"South\"><SITE Name=\"Outfall\"/></GROUP></DataBase>";

		public static string NewFolder()
		{
			string strFolder = Path.Combine(Path.GetTempPath(), "md-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(strFolder);
			return strFolder;
		}

		/// <summary>
		/// A database folder of two groups and three sites; Outfall is of family XiLog.WMR.
		/// </summary>
		public static string Database(string a_strFolder)
		{
			File.WriteAllText(Path.Combine(a_strFolder, "FileStructure.xml"), Structure);
			foreach (string strSite in new[] { "Reservoir", "Pump House", "Outfall" })
			{
				Directory.CreateDirectory(Path.Combine(a_strFolder, strSite));
				File.WriteAllText(Path.Combine(a_strFolder, strSite, "Config.txt"), "LoggerFamily=" + (strSite == "Outfall" ? "XiLog.WMR" : "XiLog") + "\n");
				File.WriteAllText(Path.Combine(a_strFolder, strSite, "Events.txt"), strSite + " event\n");
			}
			File.WriteAllText(Path.Combine(a_strFolder, "Reservoir", "Flow.txt"), "1.5\n");
			File.WriteAllText(Path.Combine(a_strFolder, "Reservoir", "Pressure.txt"), "3.2\n");
			return a_strFolder;
		}

		/// <summary>
		/// A docked device folder, named by RAPI_DEVICE, with its database under "\My Documents".
		/// </summary>
		public static string Device(string a_strDeviceIni = null)
		{
			string strDevice = NewFolder();
			File.WriteAllText(Path.Combine(strDevice, "device.ini"), a_strDeviceIni ??
				"ProcessorArchitecture=ARM\nOSVersion=5.0.1400\nACLineStatus=1\nBatteryLifePercent=87\nTotalPhys=33554432\n"
				+ "HKEY_LOCAL_MACHINE\\SOFTWARE\\Valmebex\\DalleRex\\Database\\Location=\\My Documents\n");
			string strDataBase = Path.Combine(strDevice, "My Documents", "DalleRex", "DataBase");
			Directory.CreateDirectory(strDataBase);
			Database(strDataBase);
			Environment.SetEnvironmentVariable("RAPI_DEVICE", strDevice);
			return strDevice;
		}

		/// <summary>
		/// Runs the UI until the condition holds; fails after ten seconds.
		/// </summary>
		public static void Until(Func<bool> a_Condition)
		{
			for (int i = 0; !a_Condition(); i++)
			{
				Assert.True(i < 200, "timed out");
				Application.DoEvents();
				Thread.Sleep(50);
			}
		}

		/// <summary>
		/// Waits for the message box of that caption, closes it, and says that it came.
		/// </summary>
		public static void Message(string a_strCaption)
		{
			Form objBox = null;
			Until(() => (objBox = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == a_strCaption && f.Visible)) != null);
			objBox.Invoke(new MethodInvoker(objBox.Close));
		}

		/// <summary>
		/// Answers the next modal dialog of that caption, from the dialog's own loop.
		/// </summary>
		public static void Answer(string a_strCaption, Action<Form> a_Answer)
		{
			System.Windows.Forms.Timer objTimer = new System.Windows.Forms.Timer { Interval = 100 };
			objTimer.Tick += delegate
			{
				Form objDialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == a_strCaption && f.Visible);
				if (objDialog != null)
				{
					objTimer.Dispose();
					a_Answer(objDialog);
				}
			};
			objTimer.Start();
		}

		public static T Find<T>(Control a_objParent, Func<T, bool> a_Match) where T : Control
		{
			foreach (Control objChild in a_objParent.Controls)
			{
				T objFound = objChild as T;
				if (objFound == null || !a_Match(objFound))
					objFound = Find(objChild, a_Match);
				if (objFound != null)
					return objFound;
			}
			return null;
		}

		public static void Click(Form a_objForm, string a_strButton)
		{
			Find<Button>(a_objForm, b => b.Text == a_strButton).PerformClick();
		}

		public static void Check(ImportForm a_objForm, string a_strNode, bool a_blnChecked)
		{
			TreeNode objNode = Flatten(a_objForm.TreeView.Nodes).Single(n => n.Text == a_strNode);
			objNode.Checked = a_blnChecked;
			// AfterCheck as a mouse click on the check box raises it
			typeof(TreeView).GetMethod("OnAfterCheck", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(a_objForm.TreeView, new object[] { new TreeViewEventArgs(objNode, TreeViewAction.ByMouse) });
		}

		public static TreeNode[] Flatten(TreeNodeCollection a_Nodes)
		{
			return a_Nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(Flatten(n.Nodes))).ToArray();
		}
	}
}
