// Stand-in for the desktop host program, and the start: an MDI main window whose database is the
// folder named on the command line. It loads the Mobile Device plug-in, puts each of the plug-in's
// menu items under the top menu that the item names, and ends the plug-in when it closes (and so is
// disposed).
using System;
using System.Drawing;
using System.Windows.Forms;
using DalleRex.DataBaseLibrary;
using DalleRex.PlugIn;

namespace DalleRex.Host
{
	public class HostForm : Form, IHostBI
	{
		private AppInfo m_objAppInfo = new AppInfo();
		private IPlugBI m_objPlugIn = new DalleRex.MobileDevice.MobileDevice();

		public HostForm(string a_strDataBase)
		{
			Text = "Host - " + a_strDataBase;
			IsMdiContainer = true;
			ClientSize = new Size(800, 560);
			Menu = new MainMenu();
			m_objAppInfo.Database = new DataBase(a_strDataBase, true);

			m_objPlugIn.Host = this;
			m_objPlugIn.Init();
			foreach (PWMenuItem objItem in m_objPlugIn.MenuItems ?? new PWMenuItem[0])
			{
				TopMenu(objItem.MenuName).MenuItems.Add(objItem);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				m_objPlugIn.Term();
			base.Dispose(disposing);
		}

		private MenuItem TopMenu(string a_strText)
		{
			foreach (MenuItem objMenu in Menu.MenuItems)
			{
				if (objMenu.Text == a_strText)
					return objMenu;
			}
			return Menu.MenuItems.Add(a_strText);
		}

		public Form MainForm
		{
			get { return this; }
		}

		public AppInfo GetAppInfo()
		{
			return m_objAppInfo;
		}

		[STAThread]
		public static void Main(string[] args)
		{
			Application.Run(new HostForm(args[0]));
		}
	}
}
