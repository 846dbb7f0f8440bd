// Stand-in for the host's database library. A database is a folder: FileStructure.xml holds the tree
// (elements named after ObjectType, each with a Name), and each site has a folder of its own with
// Config.txt, Events.txt and one <logging function>.txt each (see README.md).
using System;
using System.IO;
using System.Xml;
using DalleRex.CommonData;
using DalleRex.CommonLib;
using DalleRex.PlugIn;

namespace DalleRex.DataBaseLibrary
{
	public class ObjectManager
	{
		public PWObject Root { get; internal set; }

		/// <summary>
		/// The first object of that name and type below the parent, or below the root when the
		/// parent is null; null where there is none.
		/// </summary>
		public PWObject FindObject(string a_strName, ObjectType a_Type, PWObject a_objParent, bool a_blnExact)
		{
			foreach (PWObject objChild in (a_objParent ?? Root).Children)
			{
				if (objChild.Name == a_strName && objChild.DataObjectType == a_Type)
					return objChild;
				PWObject objFound = FindObject(a_strName, a_Type, objChild, a_blnExact);
				if (objFound != null)
					return objFound;
			}
			return null;
		}
	}

	public class DataBase : IPlugBI
	{
		private string m_strFolder;
		private IHostBI m_objHost;

		public DataBase(string a_strFolder, bool a_blnCreate)
		{
			m_strFolder = a_strFolder;
			Manager = new ObjectManager();
		}

		public ObjectManager Manager { get; private set; }

		private string StructureFile
		{
			get { return Path.Combine(m_strFolder, "FileStructure.xml"); }
		}

		/// <summary>
		/// Reads FileStructure.xml into Manager.Root.
		/// </summary>
		public void PopulateData(bool a_blnAll)
		{
			XmlDocument objDoc = new XmlDocument();
			objDoc.Load(StructureFile);
			Manager.Root = new PWObject(null, objDoc.DocumentElement.GetAttribute("Name"), ObjectType.ROOT, null);
			AddChildren(Manager.Root, objDoc.DocumentElement);
		}

		private static void AddChildren(PWObject a_objParent, XmlElement a_objElement)
		{
			foreach (XmlElement objChild in a_objElement.SelectNodes("*"))
			{
				ObjectType Type = (ObjectType)Enum.Parse(typeof(ObjectType), objChild.Name);
				AddChildren(new PWObject(a_objParent, objChild.GetAttribute("Name"), Type, null), objChild);
			}
		}

		private string SiteFolder(PWObject a_objSite)
		{
			return Path.Combine(m_strFolder, a_objSite.Name);
		}

		/// <summary>
		/// The lines of one of the site's files, or null where it is absent.
		/// </summary>
		private string[] ReadSiteFile(PWObject a_objSite, string a_strFile)
		{
			string strPath = Path.Combine(SiteFolder(a_objSite), a_strFile);
			return File.Exists(strPath) ? File.ReadAllLines(strPath) : null;
		}

		public LoggerConfig GetConfigData(PWObject a_objSite, bool a_blnAll)
		{
			string[] strLines = ReadSiteFile(a_objSite, "Config.txt");
			return strLines == null ? null : new LoggerConfig(a_objSite, strLines);
		}

		public EventData GetEventData(PWObject a_objSite, EventDataBlockTypes a_Block)
		{
			string[] strLines = ReadSiteFile(a_objSite, "Events.txt");
			return strLines == null ? null : new EventData(a_objSite, strLines);
		}

		public LoggingFunction GetLoggedData(PWObject a_objFunction)
		{
			string[] strLines = ReadSiteFile(a_objFunction.Parent, a_objFunction.Name + ".txt");
			return strLines == null ? null : new LoggingFunction(a_objFunction.Parent, a_objFunction.Name, strLines);
		}

		public void SetConfigData(LoggerConfig a_objConfig, bool a_blnAll)
		{
			WriteSiteFile(a_objConfig.Site, "Config.txt", a_objConfig.Lines, null);
		}

		public void AddEventData(EventData a_objEvents)
		{
			WriteSiteFile(a_objEvents.Site, "Events.txt", a_objEvents.Events, null);
		}

		public void AddLoggingFunction(LoggingFunction a_objFunction, bool a_blnReplace)
		{
			WriteSiteFile(a_objFunction.Site, a_objFunction.Name + ".txt", a_objFunction.Readings, a_objFunction.Name);
		}

		/// <summary>
		/// Writes one of the site's files, and lists the site (under the root when it is new) and
		/// the named logging function in FileStructure.xml.
		/// </summary>
		private void WriteSiteFile(PWObject a_objSite, string a_strFile, string[] a_strLines, string a_strFunction)
		{
			string strSiteFolder = SiteFolder(a_objSite);
			Directory.CreateDirectory(strSiteFolder);
			File.WriteAllLines(Path.Combine(strSiteFolder, a_strFile), a_strLines);

			XmlDocument objDoc = new XmlDocument();
			if (File.Exists(StructureFile))
				objDoc.Load(StructureFile);
			else
				objDoc.AppendChild(objDoc.CreateElement("DataBase"));
			XmlElement objSite = Element(objDoc.DocumentElement, ObjectType.SITE, a_objSite.Name);
			if (a_strFunction != null)
				Element(objSite, ObjectType.LOGGINGFUNCTION, a_strFunction);
			objDoc.Save(StructureFile);
		}

		/// <summary>
		/// The element of that type and name below the parent, added to it where there is none.
		/// </summary>
		private static XmlElement Element(XmlElement a_objParent, ObjectType a_Type, string a_strName)
		{
			foreach (XmlElement objElement in a_objParent.GetElementsByTagName(a_Type.ToString()))
			{
				if (objElement.GetAttribute("Name") == a_strName)
					return objElement;
			}
			XmlElement objNew = a_objParent.OwnerDocument.CreateElement(a_Type.ToString());
			objNew.SetAttribute("Name", a_strName);
			return (XmlElement)a_objParent.AppendChild(objNew);
		}

		#region IPlugBI Members
		// The database is handed the host through this interface; it adds nothing to the host.

		string IPlugBI.PlugID { get { return "DataBase"; } }
		string IPlugBI.Name { get { return "DataBase"; } }
		string IPlugBI.Version { get { return "1.00.00"; } }
		IHostBI IPlugBI.Host { get { return m_objHost; } set { m_objHost = value; } }
		bool IPlugBI.Exec(PlugCmd a_objCmd) { return false; }
		bool IPlugBI.Support(string a_strAction) { return false; }
		void IPlugBI.Init() { }
		void IPlugBI.Term() { }
		IPlugInForm IPlugBI.CreateForm(int iPlugInFormID, object objData) { return null; }
		PWStatusBarPanel[] IPlugBI.StatusBarPanels { get { return null; } }
		PWToolBar[] IPlugBI.ToolBars { get { return null; } }
		PWMenuItem[] IPlugBI.MenuItems { get { return null; } }
		PWContextMenuItem[] IPlugBI.ContextMenuItems(string a_strLoggerName, PWObject objPWObject) { return null; }
		PWTabPage[] IPlugBI.PropertyPages { get { return null; } }
		void IPlugBI.ApplyProperties(object sender, PlugInPropertiesEventArgs e) { }

		#endregion
	}
}
