// Stand-in for the host program's plug-in interface library: what a plug-in implements (IPlugBI) and
// what the host hands it (IHostBI).
using System;
using System.Collections;
using System.Windows.Forms;
using DalleRex.CommonData;

namespace DalleRex.PlugIn
{
	public interface IPlugBI
	{
		string PlugID { get; }
		string Name { get; }
		string Version { get; }
		IHostBI Host { get; set; }
		bool Exec(PlugCmd a_objCmd);
		bool Support(string a_strAction);
		void Init();
		void Term();
		IPlugInForm CreateForm(int iPlugInFormID, object objData);
		PWStatusBarPanel[] StatusBarPanels { get; }
		PWToolBar[] ToolBars { get; }
		PWMenuItem[] MenuItems { get; }
		PWContextMenuItem[] ContextMenuItems(string a_strLoggerName, PWObject objPWObject);
		PWTabPage[] PropertyPages { get; }
		void ApplyProperties(object sender, PlugInPropertiesEventArgs e);
	}

	public interface IHostBI
	{
		Form MainForm { get; }
		AppInfo GetAppInfo();
	}

	public class AppInfo
	{
		public object Database { get; set; }
	}

	/// <summary>
	/// A command that the host sends to a plug-in; the plug-in answers in ArgOut.
	/// </summary>
	public class PlugCmd
	{
		public string Cmd { get; set; }
		public ArrayList ArgOut { get; set; }
	}

	/// <summary>
	/// A menu item that the host puts under its top menu named MenuName.
	/// </summary>
	public class PWMenuItem : MenuItem
	{
		public PWMenuItem(string a_strText, string a_strMenuName, IPlugBI a_objPlugIn) : base(a_strText)
		{
			MenuName = a_strMenuName;
		}

		public string MenuName { get; private set; }
	}

	public interface IPlugInForm
	{
	}

	public class PWStatusBarPanel
	{
	}

	public class PWToolBar
	{
	}

	public class PWContextMenuItem
	{
	}

	public class PWTabPage
	{
	}

	public class PlugInPropertiesEventArgs : EventArgs
	{
	}
}
