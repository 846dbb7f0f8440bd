/*
 * A component that owns a hidden tray NotifyIcon with a context menu. MobileDevice makes it
 * visible or hidden as the device connects or disconnects. The RAPI constructor adds a Device Info
 * item that opens a modal StatusWindow built from the same RAPI object. The container constructor
 * only builds the icon: it keeps no RAPI object and adds no menu item.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using OpenNETCF.Desktop.Communication;
using DalleRex.PlugIn;
using System.ComponentModel;
using System.Resources;
using System.Reflection;

namespace DalleRex.MobileDevice
{
	public class Status : System.ComponentModel.Component
	{
		private static ResourceManager resourceManager = new ResourceManager("MobileDevice.Language", Assembly.GetExecutingAssembly());
		private System.Windows.Forms.NotifyIcon m_objNotifyIcon;
		private System.Windows.Forms.ContextMenu contextMenu;
		private System.ComponentModel.IContainer components;
		private OpenNETCF.Desktop.Communication.RAPI    m_objRapi;
		private System.Windows.Forms.MenuItem			mniSystemInfo;

		/// <summary>
		/// Exposed so MobileDevice can toggle Visible from its RAPI event handlers.
		/// </summary>
		public NotifyIcon StatusIcon
		{
			get { return m_objNotifyIcon; }
			set { m_objNotifyIcon = value; }
		}

		public MenuItem SystemInfo
		{
			get {return mniSystemInfo; }
			set { mniSystemInfo = value; }
		}

		public Status(System.ComponentModel.IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
			
			InitializeComponent();
		}

		public Status(OpenNETCF.Desktop.Communication.RAPI a_objRapi)
		{
			// InitializeComponent must run first because it creates contextMenu, which the Device
			// Info item is added to below.
			InitializeComponent();
			
			m_objRapi = a_objRapi;

			mniSystemInfo = new MenuItem("Device Info", new System.EventHandler(this.mniSystemInfo_Click));
			contextMenu.MenuItems.Add(mniSystemInfo);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The NotifyIcon was created with components as its container, so disposing components
			// also disposes the icon.
			if( disposing )
			{
				if (components != null) 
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
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Status));
			this.m_objNotifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
			this.contextMenu = new System.Windows.Forms.ContextMenu();
			// 
			// m_objNotifyIcon
			// 
			this.m_objNotifyIcon.Visible = false;
			this.m_objNotifyIcon.ContextMenu = this.contextMenu;
			this.m_objNotifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("m_objNotifyIcon.Icon")));
			this.m_objNotifyIcon.Text = Status.resourceManager.GetString("srDeviceConnected");

		}
		#endregion

		/// <summary>
		/// Each click builds a new StatusWindow, which queries the device in its constructor, shows
		/// it modally, then disposes it after the dialog closes.
		/// </summary>
		private void mniSystemInfo_Click(object sender, System.EventArgs e)
		{
			StatusWindow objStatusWindow = new StatusWindow(m_objRapi);

			objStatusWindow.ShowDialog();
			objStatusWindow.Dispose();
		}
	}
}
