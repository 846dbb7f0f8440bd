/*
 * A host plug-in that links the application to a mobile device over RAPI and runs imports from the
 * device or from a chosen folder. The host calls Init, which creates one RAPI object and a Status
 * tray icon, and wires the RAPI connect and disconnect events so the icon shows only while a
 * device is attached. The host reads MenuItems to get two menu entries and calls Exec with string
 * commands, whose answers come back in an ArrayList in ArgOut. Each menu click builds a fresh
 * Import and starts it. Both menu entries are then disabled until that Import raises CloseImport.
 */
using System;
using System.Data;
using System.Collections;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using OpenNETCF.Desktop.Communication;
using Microsoft.Win32;
using DalleRex.PlugIn;
using DalleRex.CommonData;

namespace DalleRex.MobileDevice
{
	public class MobileDevice : IPlugBI
	{
		/// <summary>
		/// Shared lookup for the localized menu texts under the base name MobileDevice.Language in
		/// this assembly.
		/// </summary>
		private static ResourceManager resourceManager = new ResourceManager("MobileDevice.Language", Assembly.GetExecutingAssembly());
		private string m_strPlugInID = "Mobile Device";
		private IHostBI m_objHost;
		/// <summary>
		/// One RAPI instance shared by Init and the getrapiobject command; whichever runs first
		/// creates it.
		/// </summary>
		private RAPI m_objRapi;
		private PWMenuItem		m_objMenuItemImport;
		private PWMenuItem		m_objMenuItemRemote;
		/// <summary>
		/// Set to false once by the hidemobiledevicemenu command; nothing here sets it back to
		/// true.
		/// </summary>
		private bool m_bShowMobileDeviceMenu = true;
		private int m_intConnectionRetries = 0;
		private Status objNotificationStatus;
		/// <summary>
		/// Replaced by a new Import on every menu click, so getpdadatabaselocation always reads the
		/// most recently created import.
		/// </summary>
		private Import m_PDAImportManager;
		/// <summary>
		/// Holds the items built by the latest MenuItems read; ToggleMenuEnable enables and
		/// disables exactly these.
		/// </summary>
		private System.Collections.ArrayList m_MenuItems = new ArrayList();
		private enum FormID
		{
			MobileDeviceImport
		}

		public MobileDevice()
		{
			m_PDAImportManager = new Import(this);
		}
		#region IPlugBI Members

		string IPlugBI.PlugID
		{
			get
			{
				return m_strPlugInID;
			}
		}

		string IPlugBI.Name
		{
			get
			{
				return "Mobile Device (DalleRex PDA Plug-in)";
			}
		}

		string IPlugBI.Version
		{
			get
			{
				return "1.00.00";
			}
		}

		IHostBI IPlugBI.Host
		{
			set
			{
				m_objHost=value;
			}
			get
			{
				return m_objHost;
			}
		}


		/// <summary>
		/// Matches the lowercase command string exactly and returns true only for the three known
		/// commands; any other command returns false and leaves ArgOut untouched.
		/// </summary>
		bool IPlugBI.Exec(PlugCmd a_objCmd)
		{
			bool R=false;	// to save time

			switch(a_objCmd.Cmd)
			{
				case "getrapiobject":
					this.GetRapiObject(ref a_objCmd);
					R=true;
					break;
				case "hidemobiledevicemenu":
					m_bShowMobileDeviceMenu = false;
					R=true;
					break;
				case "getpdadatabaselocation":
					this.GetDataBaseLocation(ref a_objCmd);
					R=true;
					break;
				default:
					break;
			}
			
			return R;
		}


		bool IPlugBI.Support(string a_strAction)
		{
			return false;
		}

		
		void IPlugBI.Init()
		{
			InitialiseComponents();
		}


		void IPlugBI.Term()
		{
			if (objNotificationStatus != null)
			{
				objNotificationStatus.Dispose();
			}
		}


		IPlugInForm IPlugBI.CreateForm(int iPlugInFormID,object objData)
		{
			IPlugInForm objIPlugInForm=null;

			// Only FormID.MobileDeviceImport (value 0) yields an ImportForm; any other ID returns
			// null.
			if (iPlugInFormID==(int) FormID.MobileDeviceImport)
			{
				objIPlugInForm = new ImportForm();
			}

			return objIPlugInForm;
		}

		PWStatusBarPanel[] IPlugBI.StatusBarPanels
		{
			get
			{
				return null;
			}
		}

		PWToolBar[] IPlugBI.ToolBars
		{
			get
			{
				return null;
			}
		}

		PWMenuItem[] IPlugBI.MenuItems
		{
			get
			{
				// The list is cleared and refilled with two new items on every read, so handlers
				// attach to the new objects and earlier returned items are no longer toggled.
				this.m_MenuItems.Clear();
				
				m_objMenuItemImport = new PWMenuItem(MobileDevice.resourceManager.GetString("srImportPDA"),MobileDevice.resourceManager.GetString("srMobileDevice"), this);
				m_objMenuItemImport.Click += new EventHandler(this.mniImport_Click);
				m_objMenuItemImport.Enabled = true;
				this.m_MenuItems.Add(m_objMenuItemImport);
				
				m_objMenuItemRemote = new PWMenuItem(MobileDevice.resourceManager.GetString("srImportRemote"),MobileDevice.resourceManager.GetString("srMobileDevice"), this);
				m_objMenuItemRemote.Click += new EventHandler(this.m_objMenuItemRemote_Click);
				m_objMenuItemRemote.Enabled = true;
				this.m_MenuItems.Add(m_objMenuItemRemote);

				PWMenuItem[] Ans = null;
				
				// When the menu is hidden the getter returns null, although m_MenuItems was still
				// filled above and ToggleMenuEnable still acts on it.
				if (m_bShowMobileDeviceMenu)
				{
					Ans = new PWMenuItem[this.m_MenuItems.Count];

					for(int i=0;i<m_MenuItems.Count;i++)
					{
						Ans[i] = (PWMenuItem)m_MenuItems[i];
					}
				}

				return Ans;
			}
		}

		PWContextMenuItem[] IPlugBI.ContextMenuItems(string a_strLoggerName,PWObject objPWObject)
		{
			return null;
		}

		PWTabPage[] IPlugBI.PropertyPages
		{
			get
			{
				return null;
			}
		}

		void IPlugBI.ApplyProperties(object sender, PlugInPropertiesEventArgs e)
		{
		}

		#endregion

		/// <summary>
		/// Returns the shared RAPI as the single element of ArgOut. If this runs before Init,
		/// InitialiseComponents later finds m_objRapi set and skips creating Status and hooking the
		/// connect events, so Init must come first for the tray icon to work.
		/// </summary>
		private void GetRapiObject(ref PlugCmd a_objCmd)
		{
			ArrayList Data = new ArrayList();

			// There is a problem with doing a new for the RAPI in the ctor calls - have to do it here ...
			// Basically if we call the new the first time form the Host app, I get all sorts of Stack
			// problems - yukk !!
			if (m_objRapi == null)
			{
				//Initialise RAPI object
				m_objRapi = new RAPI();
			}

			Data.Add(m_objRapi);
			a_objCmd.ArgOut = Data;
		}

		private void GetDataBaseLocation(ref PlugCmd a_objCmd)
		{
			ArrayList Data = new ArrayList();
			
			Data.Add(m_PDAImportManager.PDADataBaseLocation);

			a_objCmd.ArgOut = Data;
		}

		private void mniImport_Click(object a_objSender,EventArgs a_EventArgs)
		{
			bool Inited = false;
			
			try
			{
				// A new Import replaces the previous one and CloseImport is hooked before
				// starting, so closing re-enables the menu.
				m_PDAImportManager = new Import(this);
				m_PDAImportManager.CloseImport += new Import.CloseImportHandler(this.m_PDAImportManager_CloseImport);
				
				// Start the connection process
				Inited = m_PDAImportManager.InitForPDA();

				// Menus are disabled only when InitForPDA returns true; a false result or an
				// exception shown in the message box leaves them enabled.
				if (Inited)
				{
					ToggleMenuEnable(false);
				}
			}
			catch (System.Exception e)
			{
				MessageBox.Show(e.Message);
			}
		}

		private void InitialiseComponents()
		{	
			// The null check ties Status creation and event wiring to the first creation of the
			// RAPI object.
			if (m_objRapi == null)
			{
				//Initialise RAPI object
				m_objRapi = new RAPI();

				//Initialise NotificationStatus
				objNotificationStatus = new Status(m_objRapi);

				// The status icon shows while a device is docked
				m_objRapi.RAPIConnected += new RAPIConnectedHandler(this.m_objRapi_RAPIConnected);
				m_objRapi.RAPIDisconnected += new RAPIDisconnectedHandler(this.m_objRapi_RAPIDisconnected);
			}
		}

		private void m_objRapi_RAPIConnected()
		{
			objNotificationStatus.StatusIcon.Visible = true;
		}

		private void m_objRapi_RAPIDisconnected()
		{
			objNotificationStatus.StatusIcon.Visible = false;
		}

		/// <summary>
		/// Sets Enabled on every item of the latest built menu list to the given state.
		/// </summary>
		private void ToggleMenuEnable(bool a_State)
		{
			foreach (PWMenuItem Item in m_MenuItems)
			{
				Item.Enabled = a_State;
			}
		}

		/// <summary>
		/// Raised by the active Import when it ends; this re-enables the menu entries.
		/// </summary>
		private void m_PDAImportManager_CloseImport()
		{
			this.ToggleMenuEnable(true);
		}

		private void m_objMenuItemRemote_Click(object sender, System.EventArgs e)
		{
			string strRemoteDir = "";
			FolderBrowserDialog objBrowse = new FolderBrowserDialog();

			objBrowse.RootFolder = System.Environment.SpecialFolder.Desktop;
			DialogResult objResult = objBrowse.ShowDialog(m_objHost.MainForm);
			// SelectedPath is read before Dispose; on Cancel it may be empty, but it is not used
			// then.
			strRemoteDir = objBrowse.SelectedPath;
			objBrowse.Dispose();

			// The Import is built and hooked even if the dialog was cancelled; the && below checks
			// the result first, so InitForRemote runs only after OK.
			m_PDAImportManager = new Import(this);
			m_PDAImportManager.CloseImport += new Import.CloseImportHandler(this.m_PDAImportManager_CloseImport);
			
			// Start the connection process
			if (objResult==DialogResult.OK && m_PDAImportManager.InitForRemote(strRemoteDir))
			{
				ToggleMenuEnable(false);
			}
		}
	}
}
