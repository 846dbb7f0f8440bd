// Stand-in for the desktop RAPI library that reaches a Windows CE device over ActiveSync. The device
// is the folder that the environment variable RAPI_DEVICE names, docked while that folder exists;
// device.ini at its root holds the device's figures and its registry values (see README.md).
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace OpenNETCF.Desktop.Communication
{
	public delegate void RAPIConnectedHandler();
	public delegate void RAPIDisconnectedHandler();

	public enum ProcessorArchitecture
	{
		Intel,
		MIPS,
		SHx,
		ARM,
	}

	public struct SYSTEM_INFO
	{
		public ProcessorArchitecture wProcessorArchitecture;
	}

	public struct OSVERSIONINFO
	{
		public int dwMajorVersion;
		public int dwMinorVersion;
		public int dwBuildNumber;
	}

	public struct SYSTEM_POWER_STATUS_EX
	{
		public byte ACLineStatus;
		public byte BatteryLifePercent;
	}

	public struct MEMORYSTATUS
	{
		public uint dwTotalPhys;
	}

	public class FileInformation
	{
		public string FileName { get; set; }
	}

	public class FileList : List<FileInformation>
	{
	}

	/// <summary>
	/// A connection to the device. Every instance watches the device folder on the UI thread and
	/// raises RAPIConnected and RAPIDisconnected when it appears or goes.
	/// </summary>
	public class RAPI
	{
		private bool m_blnConnected;
		private bool m_blnDocked = Docked;
		private Timer m_objWatch = new Timer();
		private RAPIConnectedHandler m_RAPIConnected;

		public event RAPIDisconnectedHandler RAPIDisconnected;

		/// <summary>
		/// A handler attached while the device is docked hears of it at once.
		/// </summary>
		public event RAPIConnectedHandler RAPIConnected
		{
			add
			{
				m_RAPIConnected += value;
				if (m_blnDocked)
					value();
			}
			remove { m_RAPIConnected -= value; }
		}

		public RAPI()
		{
			m_objWatch.Interval = 250;
			m_objWatch.Tick += new EventHandler(m_objWatch_Tick);
			m_objWatch.Start();
		}

		private static bool Docked
		{
			get
			{
				string strFolder = Environment.GetEnvironmentVariable("RAPI_DEVICE");
				return !string.IsNullOrEmpty(strFolder) && Directory.Exists(strFolder);
			}
		}

		private void m_objWatch_Tick(object sender, EventArgs e)
		{
			if (Docked == m_blnDocked)
				return;
			m_blnDocked = !m_blnDocked;
			if (m_blnDocked)
			{
				if (m_RAPIConnected != null)
					m_RAPIConnected();
			}
			else
			{
				m_blnConnected = false;
				if (RAPIDisconnected != null)
					RAPIDisconnected();
			}
		}

		public bool Connected
		{
			get { return m_blnConnected; }
		}

		public void Connect(bool a_blnWait)
		{
			m_blnConnected = Docked;
		}

		public void Disconnect()
		{
			m_blnConnected = false;
		}

		/// <summary>
		/// Device paths come with backslashes, or with '/' where Path.Combine joined them here.
		/// </summary>
		internal static string LocalPath(string a_strDevicePath)
		{
			return Path.Combine(Environment.GetEnvironmentVariable("RAPI_DEVICE"), a_strDevicePath.Replace('\\', '/').TrimStart('/'));
		}

		internal static string[] DeviceIni
		{
			get { return File.ReadAllLines(LocalPath("device.ini")); }
		}

		/// <summary>
		/// The value of a device.ini line, or null where there is none.
		/// </summary>
		internal static string Setting(string a_strName)
		{
			foreach (string strLine in DeviceIni)
			{
				if (strLine.StartsWith(a_strName + "="))
					return strLine.Substring(a_strName.Length + 1);
			}
			return null;
		}

		/// <summary>
		/// The files and folders matching the wildcard at the end of the path, or null where that
		/// folder is not on the device.
		/// </summary>
		public FileList EnumFiles(string a_strFileName)
		{
			string strLocal = LocalPath(a_strFileName);
			string strFolder = Path.GetDirectoryName(strLocal);
			if (!Docked || !Directory.Exists(strFolder))
				return null;
			FileList objList = new FileList();
			foreach (string strEntry in Directory.GetFileSystemEntries(strFolder, Path.GetFileName(strLocal)))
			{
				objList.Add(new FileInformation { FileName = Path.GetFileName(strEntry) });
			}
			return objList;
		}

		public void CopyFileFromDevice(string a_strLocalFile, string a_strDeviceFile, bool a_blnOverwrite)
		{
			File.Copy(LocalPath(a_strDeviceFile), a_strLocalFile, a_blnOverwrite);
		}

		public void GetDeviceSystemInfo(out SYSTEM_INFO a_Info)
		{
			a_Info.wProcessorArchitecture = (ProcessorArchitecture)Enum.Parse(typeof(ProcessorArchitecture), Setting("ProcessorArchitecture"));
		}

		public void GetDeviceVersion(out OSVERSIONINFO a_Info)
		{
			string[] strParts = Setting("OSVersion").Split('.');
			a_Info.dwMajorVersion = int.Parse(strParts[0]);
			a_Info.dwMinorVersion = int.Parse(strParts[1]);
			a_Info.dwBuildNumber = int.Parse(strParts[2]);
		}

		public void GetDeviceSystemPowerStatus(out SYSTEM_POWER_STATUS_EX a_Info)
		{
			a_Info.ACLineStatus = byte.Parse(Setting("ACLineStatus"));
			a_Info.BatteryLifePercent = byte.Parse(Setting("BatteryLifePercent"));
		}

		public void GetDeviceMemoryStatus(out MEMORYSTATUS a_Info)
		{
			a_Info.dwTotalPhys = uint.Parse(Setting("TotalPhys"));
		}
	}

	/// <summary>
	/// A key of the device registry, whose values are the device.ini lines named by their full key
	/// path and value name. A key made from a root handle stands for that root, and OpenSubKey takes
	/// a path below it.
	/// </summary>
	public class RegistryKey
	{
		private string m_strPath;

		public RegistryKey(uint a_hRoot, string a_strName, bool a_blnWritable)
		{
			m_strPath = new string[] { "HKEY_CLASSES_ROOT", "HKEY_CURRENT_USER", "HKEY_LOCAL_MACHINE", "HKEY_USERS" }[a_hRoot - 0x80000000];
		}

		private RegistryKey(string a_strPath)
		{
			m_strPath = a_strPath;
		}

		public RegistryKey OpenSubKey(string a_strName)
		{
			string strPath = m_strPath + "\\" + a_strName;
			return Array.Exists(RAPI.DeviceIni, strLine => strLine.StartsWith(strPath + "\\")) ? new RegistryKey(strPath) : null;
		}

		public object GetValue(string a_strName)
		{
			return RAPI.Setting(m_strPath + "\\" + a_strName);
		}
	}
}
