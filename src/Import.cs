/*
 * Imports sites into the host application's database, either from a device reached through RAPI or
 * from a database folder on disk. For a device, InitForPDA connects and reads the database folder
 * from the device registry, then InitialiseDataBase starts a thread that copies the device files
 * into a local temp folder while a modal progress form is shown. That folder is opened as a
 * temporary DataBase, and BuildTreeStructure fills the import form's tree with its groups,
 * subgroups and sites. InitForRemote opens a folder on disk as the temporary database instead. On
 * import, ImportSelected copies each checked site's data on another thread, and state such as
 * m_ProgressForm, m_SiteNodeList and m_DeviceDisconnected is shared between the UI thread, the
 * worker threads and the RAPI events.
 */
using System;
using System.IO;
using System.Collections;
using Valmebex.CommonStuff;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using DalleRex.CommonData;
using OpenNETCF.Desktop.Communication;
using System.Resources;
using System.Reflection;
using DalleRex.PlugIn;
using DalleRex.DataBaseLibrary;
using DalleRex.CommonLib;
namespace DalleRex.MobileDevice
{
    /// <summary>
    /// Built with the source plug-in, after which InitForPDA or InitForRemote must run before the
    /// import form exists or can be used.
    /// </summary>
    internal class Import
    {
	    public delegate void CloseImportHandler();
	    /// <summary>
	    /// Raised from the import form's FormClosing by a direct invoke, so a handler must be
	    /// attached before that form can close.
	    /// </summary>
	    public event CloseImportHandler CloseImport;
	    /// <summary>
	    /// Returns true only when the device connected and setup threw nothing. A registry read
	    /// failure shows "no database" and returns at once; every other failure falls through to
	    /// the connection-failed message. Both failure paths disconnect and return false.
	    /// </summary>
	    public bool InitForPDA()
        {
            // OpenNCF.RAPI dll
            m_objRapi = new RAPI();
            // Both handlers are attached before RemoteConnect calls Connect, so connect and
            // disconnect events update m_DeviceDisconnected from the first attempt.
            m_objRapi.RAPIDisconnected += new RAPIDisconnectedHandler(m_objRapi_RAPIDisconnected);
            m_objRapi.RAPIConnected += new RAPIConnectedHandler(m_objRapi_RAPIConnected);
            bool blnConnectedToPDA = RemoteConnect();
            if (blnConnectedToPDA == true)
            {
                Cursor.Current = Cursors.WaitCursor;
                try
                {
                    // The as cast yields null when the host's database is not a DataBase.
                    m_DataBase = m_objSourcePlugIn.Host.GetAppInfo().Database as DataBase;
                    // CopyToTempDatabase mirrors the device folder layout under this path, which
                    // is also the folder opened as the temporary database.
                    m_strTempDirLoc = System.IO.Path.Combine(Application.CommonAppDataPath, "TempFiles");
                    //set current culture to device
                    System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.CurrentCulture;
                    try
                    {
                        // Any exception here, for example a null dereference when the key or value
                        // is missing, is reported as no database found.
                        GetPDADataBaseLocation();
                    }
                    catch
                    {
                        ModelessMessageBox.Show(m_objSourcePlugIn.Host.MainForm, resourceManager.GetString("srNoDataBaseFound"), resourceManager.GetString("srDatabaseError"),
                                                   MessageBoxButtons.OK);
                        Cursor.Current = Cursors.Arrow;
                        RemoteDisconnect();
                        return false;
                    }
                    if (m_strDataBaseLocation != "")
                    {
                       
                        // This node only serves as a placeholder while the copy runs;
                        // BuildTreeStructure clears the tree and adds its own root.
                        m_objRootNode = new TreeNode(resourceManager.GetString("srMobileDevice"), 0, 0);
                        InitialiseDataBase();
                    }

                }
                catch (Exception) { blnConnectedToPDA = false; }
            }
            // Reached both when the connection failed and when any setup step, including the modal
            // copy, threw.
            if (blnConnectedToPDA == false)
            {
                m_DeviceDisconnected = true;
                ModelessMessageBox.Show(m_objSourcePlugIn.Host.MainForm, resourceManager.GetString("srConnectionFailed"), resourceManager.GetString("srWarning"));
                Cursor.Current = Cursors.Arrow;
                RemoteDisconnect();
                return false;
            }
            return true;
        }
        /// <summary>
        /// A folder counts as a database only if FileStructure.xml sits directly in it. For example
        /// "C:\Data" is accepted only if "C:\Data\FileStructure.xml" exists. The location is kept
        /// so that refresh can call this method again.
        /// </summary>
        public bool InitForRemote(string a_DataBaseLocation)
        { 
            m_RemoteDatabaseLocation = a_DataBaseLocation;
              
            if (File.Exists(a_DataBaseLocation + "\\FileStructure.xml"))
            {
                m_tempDataBase = new DataBase(a_DataBaseLocation,true);
                m_Mode = ImportMode.Remote;
                BuildTreeStructure();
                m_ImportForm.Show();
                return true;
            }
            MessageBox.Show(m_objSourcePlugIn.Host.MainForm,resourceManager.GetString("srNoDataBaseFound"), resourceManager.GetString("srNoDataBaseFoundCaption"),MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
            return false; 
        }

		    /// <summary>
		    /// Root key handle passed to the device-side RegistryKey below.
		    /// </summary>
		    private const uint HKEY_LOCAL_MACHINE = 0x80000002;

		    /// <summary>
		    /// Get the PDA database location.
		    /// </summary>
		    private void GetPDADataBaseLocation()
		    {
			    RegistryKey objMyKey, objReg;
			    objMyKey = new RegistryKey(HKEY_LOCAL_MACHINE, "SOFTWARE\\Valmebex\\DalleRex\\Database", false);
			    objReg = objMyKey.OpenSubKey("SOFTWARE\\Valmebex\\DalleRex\\Database");

			    // ToString throws when the value is missing; InitForPDA catches that and reports
			    // it.
			    m_strDataBaseLocation = objReg.GetValue("Location").ToString();
			    m_strDataBaseLocation = CheckPDAPath(m_strDataBaseLocation);
		    }

		    /// <summary>
		    /// Set by failed connects, disconnects and the RAPI disconnect event, and cleared by
		    /// successful connects. It decides whether the import form reappears after a progress
		    /// dialog, and it lets the disconnect handler act only once per disconnect.
		    /// </summary>
		    private bool m_DeviceDisconnected = false;
        public string PDADataBaseLocation
        {
            get 
            { 
                return m_strDataBaseLocation; 
            }
        }
        public bool DeviceDisconnected
        {
            get 
            { 
                return m_DeviceDisconnected;
            }
        }
	
        /// <summary>
        /// Show the disconnect warning
        /// </summary>
        private delegate void DCWarningDelegate();
        /// <summary>
        /// Posted with BeginInvoke on the main form from the RAPI disconnect handler, so the
        /// message box is shown on the UI thread.
        /// </summary>
        private void ShowDCWarning()
        {
            ModelessMessageBox.Show(m_objSourcePlugIn.Host.MainForm, resourceManager.GetString("srDisconnected"), resourceManager.GetString("srWarning"));
        }
        /// <summary>
        /// Normalises the database path read from the device registry
        /// </summary>
        /// <param name="a_DBPath">Path if the database from the registry key</param>
        /// <returns></returns>
        private string CheckPDAPath(string a_DBPath)
        {
            // Device registry strings can carry a terminating null character, which would break
            // path joins and the Replace in CopyToTempDatabase. Example: "\My Documents" followed
            // by a null becomes "\My Documents\DalleRex\DataBase".
            if (a_DBPath.EndsWith("\0"))
                a_DBPath = a_DBPath.Replace("\0", "");

            // A path that already ends with the suffix is left as it is, so normalising it twice
            // gives the same result.
            if (!a_DBPath.EndsWith("\\DalleRex\\DataBase"))
                a_DBPath += "\\DalleRex\\DataBase";

            return a_DBPath;
        }

        /// <summary>
        /// Connects the PC to the pda via ActiveSync
        /// </summary>
        /// <returns></returns>
        private bool RemoteConnect()
        {
            // Returns the Connected state after Connect(true). The flag is set to its inverse. On
            // an exception the connection is dropped, false is returned, and the flag is left as
            // it was.
            try
            {
                m_objRapi.Connect(true);
                if (m_objRapi.Connected == true)
                    m_DeviceDisconnected = false;
                else
                    m_DeviceDisconnected = true;
                return (m_objRapi.Connected);
            }
            catch (Exception)
            {
                m_objRapi.Disconnect();
                return false;
            }
        }

        /// <summary>
        /// Disconnects the PDA and PC via ActiveSync
        /// </summary>
        /// <returns></returns>
        private bool RemoteDisconnect()
        {
            // Returns true when the device is no longer connected. On an exception it returns
            // false and leaves the flag unchanged.
            try
            {
                m_objRapi.Disconnect();
                if (m_objRapi.Connected == false)
                    m_DeviceDisconnected = true;
                else
                    m_DeviceDisconnected = false;
                return (!m_objRapi.Connected);
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// copies the file to the temporary database and keeps folder structure
        /// </summary>
        /// <param name="a_strRemotePath"></param>
        private void CopyToTempDatabase(string a_strRemotePath)
        {
            //strip off the pcdb folder path
            string strDatabaseFilePath = a_strRemotePath.Replace(m_strDataBaseLocation, "");
            //strip off the begining and trailing slashes from the path
            strDatabaseFilePath = strDatabaseFilePath.Trim('\\', '/');
            //now append the temp folay location
            string strLocalFilePath = System.IO.Path.Combine(m_strTempDirLoc, strDatabaseFilePath);
            //create the folders
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(strLocalFilePath));
            //copy the file
            m_objRapi.CopyFileFromDevice(strLocalFilePath, a_strRemotePath, true);
        }

        /// <summary>
        /// When enumeration returns null, nothing is copied, no progress form appears and the
        /// cursor stays as the wait cursor. Otherwise ShowDialogEx blocks until RemotetoTempDB
        /// closes the progress form, so the tree has been posted for building by the time this
        /// returns.
        /// </summary>
        private void InitialiseDataBase()
        {
            CreateImportForm();

            Cursor objCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            
            // The placeholder root is added only to an empty tree, so a refresh that finds a built
            // tree leaves it in place until BuildTreeStructure replaces it.
            if (m_ImportForm.TreeView.Nodes.Count == 0)
            {
                m_ImportForm.TreeView.Nodes.Add(m_objRootNode);
                m_objRootObject = new PDAPWObject(null, null, ObjectType.ROOT, null);
            }

            FileList objFileList = m_objRapi.EnumFiles(Path.Combine(m_strDataBaseLocation, m_strAllExtensions));
            if (objFileList != null)
            {
                m_ProgressForm = new ValmebexProgressForm();

                // Set on the UI thread here and again by the copy thread from its own enumeration.
                m_ProgressForm.MaxItems = objFileList.Count;
                m_ProgressForm.Text = resources.GetString("strCopyingFiles");
                m_ProgressForm.Caption = resources.GetString("strCopyingFilesCaption");
                m_ProgressForm.Value = 0;

                m_ProgressForm.FormClosed += new FormClosedEventHandler(m_ProgressForm_FormClosed);
                // The temporary database is created over the temp folder before any files arrive;
                // PopulateData in BuildTreeStructure loads them once copying ends.
                m_tempDataBase = new DataBase(m_strTempDirLoc,true);
                System.Threading.Thread copyThread = new System.Threading.Thread(RemotetoTempDB);
                copyThread.Name =  "PDA Import - Database Copy Thread";
                copyThread.Start();
                
                m_State = ImportState.Progress;
                
                m_ProgressForm.ShowDialogEx(m_objSourcePlugIn.Host.MainForm); 
                Cursor.Current = objCursor;
            } 

        }

        /// <summary>
        /// Creates the form and wires its events only once, so handlers are never attached twice.
        /// Later calls just hide it while its content is rebuilt.
        /// </summary>
        private void CreateImportForm()
        {
            if (m_ImportForm == null)
            {
                m_ImportForm = new ImportForm();
                // The site list is the form's Tag from the start, so that a check on the placeholder
                // root, left when a copy fails, finds it.
                m_ImportForm.Tag = m_SiteNodeList;
                // The form opens as an MDI child of the host's main window.
                m_ImportForm.MdiParent = m_objSourcePlugIn.Host.MainForm;
                m_ImportForm.FormClosing += new FormClosingEventHandler(m_ImportForm_FormClosing);
                m_ImportForm.UserImport += new ImportForm.ImportDelegate(m_ImportForm_UserImport);
                m_ImportForm.UserRefresh += new ImportForm.RefreshDelegate(m_ImportForm_UserRefresh);

            }
            else
            {
                m_ImportForm.Hide();
            }
        }

        /// <summary>
        /// Triggered when the progress form is closed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_ProgressForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Shared by the copy and the import progress forms. It re-enables the import form,
            // which is disabled during import, and shows it again unless the device has dropped.
            m_ImportForm.EnableControls();
            if (m_DeviceDisconnected == false)
            {
                m_ImportForm.Show();
            }
        }
        private delegate void BuildTreeDelegate();

     

        /// <summary>
        /// Runs on the copy thread. Each top-level entry other than FileStructure.xml is treated as
        /// a folder, and the entries directly inside it are copied. There is one progress step per
        /// top-level entry. A failure shows its message and builds no tree; the progress form is
        /// always closed at the end.
        /// </summary>
        private void RemotetoTempDB()
        {
            try
            {
                // A null list throws at the Count below, and the catch reports it as a message.
                FileList objFileList = m_objRapi.EnumFiles(Path.Combine(m_strDataBaseLocation, m_strAllExtensions));
           
                m_ProgressForm.MaxItems = objFileList.Count;

                //second object level
                foreach (FileInformation objFileItem in objFileList)
                {
                    if (objFileItem.FileName != "FileStructure.xml")
                    {

                        //copy the file structure
                        string strDBLoc = Path.Combine(m_strDataBaseLocation, objFileItem.FileName);
                        FileList objSubFileList = m_objRapi.EnumFiles(Path.Combine(strDBLoc, m_strAllExtensions));
                        //iterate the file list
                        if (objSubFileList != null)
                        {
                            foreach (FileInformation objSubFileItem in objSubFileList)
                            {

                                //copy database data
                                CopyToTempDatabase(Path.Combine(strDBLoc, objSubFileItem.FileName));
                            }
                        }
                    }
                    else
                    {
                        CopyToTempDatabase(Path.Combine(m_strDataBaseLocation, "FileStructure.xml"));
                    }
                    // There is one step per top-level entry, so the bar reaches MaxItems only
                    // after every entry is handled.
                    m_ProgressForm.Increment();
                }

                // BuildTreeStructure touches Windows Forms controls, so it is passed to the UI thread
                // with BeginInvoke rather than called on this copy thread. It is posted before the
                // close, so that m_ProgressForm_FormClosed shows the import form after the tree is built.
                BuildTreeDelegate objBuildTreeDel = new BuildTreeDelegate(BuildTreeStructure);
                m_ProgressForm.BeginInvoke(objBuildTreeDel);
            }
            catch (Exception e)
            {
                ModelessMessageBox.Show(e.Message);
            }
            finally
            {
                m_ProgressForm.CloseEx();
            }
        }
        /// <summary>
        /// Site nodes of the current tree. RecurseTempObjects fills the list, and GetSelectedSites
        /// and the form's AfterCheck read it through Tag. The same instance is cleared and
        /// refilled, so the reference held by the form stays valid.
        /// </summary>
        List<TreeNode> m_SiteNodeList = new List<TreeNode>();
	    /// <summary>
	    /// Runs on the UI thread. The host is assigned to the temporary database before
	    /// PopulateData loads it. The tree and the site list are cleared first, so a refresh
	    /// replaces the nodes instead of adding to them. If the mode matches neither case, the root
	    /// keeps a node with empty text.
	    /// </summary>
	    private void BuildTreeStructure()
	    {
            ((IPlugBI)m_tempDataBase).Host = m_objSourcePlugIn.Host;
		    m_tempDataBase.PopulateData(true);
            CreateImportForm();
		    m_ImportForm.TreeView.Nodes.Clear();
            m_SiteNodeList.Clear();
		    TreeNode objRootTreeNode = new TreeNode();
            switch (m_Mode)
            {
                case ImportMode.PDA:
                    objRootTreeNode = new TreeNode(resourceManager.GetString("srMobileDevice"));
                    break;
                case ImportMode.Remote:
                    objRootTreeNode = new TreeNode(resourceManager.GetString("srRemoteDatabase"));
                    break;
               
            }
		    objRootTreeNode.SelectedImageIndex = 0;
		    objRootTreeNode.ImageIndex = 0;
            // The tree is rebuilt from the temporary database's root object, not from the
            // placeholder node.
            RecurseTempObjects(objRootTreeNode, m_tempDataBase.Manager.Root);
		    m_ImportForm.TreeView.Nodes.Add(objRootTreeNode);
		    m_ImportForm.TreeView.TopNode = objRootTreeNode;
		    // The form cancels every collapse, so the whole tree stays visible.
		    m_ImportForm.TreeView.ExpandAll();
            m_ImportForm.Tag = m_SiteNodeList;

	    }

	    
		    /// <summary>
		    /// Recursively build the treeview control from the data structure temporarily built.
		    /// </summary>
		    /// <param name="a_ParentNode">Parent node in the treeview control.</param>
		    /// <param name="a_ParentObject">Parent object in the data structure.</param>
		    private void RecurseTempObjects(TreeNode a_ParentNode, PWObject a_ParentObject)
		    {
			    //iterate children of PWObject
			    foreach (PWObject objChild in a_ParentObject.Children)
			    {
				    // Tag holds the PWObject, which the form's check logic and GetSelectedSites
				    // depend on. Groups and subgroups recurse, and only SITE nodes enter
				    // m_SiteNodeList. Other types are added without an image index and without
				    // their children.
				    TreeNode objTreeChild = new TreeNode(objChild.Name);
				    objTreeChild.Tag = objChild;

				    switch (objChild.DataObjectType)
				    {
					    case ObjectType.GROUP:
						    RecurseTempObjects(objTreeChild, objChild);
						    // Image indices 1, 2 and 3 match the group, subgroup and site icons in
						    // the form's ImageList.
						    objTreeChild.ImageIndex = 1;
						    objTreeChild.SelectedImageIndex = 1;

						    break;
					    case ObjectType.SUBGROUP:
						    RecurseTempObjects(objTreeChild, objChild);
						    objTreeChild.ImageIndex = 2;
						    objTreeChild.SelectedImageIndex = 2;
						    break;
					    case ObjectType.SITE:
						    objTreeChild.ImageIndex = 3;
						    objTreeChild.SelectedImageIndex = 3;
						    m_SiteNodeList.Add(objTreeChild);
						    break;
					    default:
						    break;
				    }

					    // Each child is added after its own subtree is built, whatever its type.
					    a_ParentNode.Nodes.Add(objTreeChild);
			    }

		    }    
	
	    string m_strTempDirLoc = "";
	    /// <summary>
	    /// Kept so that a refresh in remote mode can reopen the same folder.
	    /// </summary>
	    string m_RemoteDatabaseLocation = "";
        public Import(IPlugBI a_objSourcePlugIn)
        {
            m_objSourcePlugIn = a_objSourcePlugIn;
          
        }

 
            /// <summary>
            /// Supplies the copy progress strings; it uses the same base name as the static
            /// resourceManager.
            /// </summary>
            private ResourceManager resources = new ResourceManager("MobileDevice.Language", Assembly.GetExecutingAssembly());

        /// <summary>
        /// Triggered when the importer is closed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void m_ImportForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // In PDA mode this disconnects and recursively deletes the whole common application
            // data folder, which holds TempFiles. Errors from the delete, such as files still in
            // use, are ignored. CloseImport is raised in both modes.
            if (m_Mode == ImportMode.PDA)
            {
                RemoteDisconnect();
                try
                {
                    Directory.Delete(Application.CommonAppDataPath, true);
                }
                catch
                {
                }
            }
            CloseImport();
        }
        void m_objRapi_RAPIDisconnected()
        {
            // The flag is set before RemoteDisconnect runs, so a repeated event does nothing until
            // a connect clears it. The warning is posted to the main form, both forms are hidden,
            // and any exception is ignored.
            if (m_DeviceDisconnected == false)
            {
                try
                {
                    m_DeviceDisconnected = true;
                    RemoteDisconnect();
                    DCWarningDelegate objDelegate = new DCWarningDelegate(ShowDCWarning);
                    m_objSourcePlugIn.Host.MainForm.BeginInvoke(objDelegate);
                    m_ProgressForm.Hide();
                    m_ImportForm.Hide();
                    
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Clearing the flag lets the next disconnect show its warning again.
        /// </summary>
        void m_objRapi_RAPIConnected()
        {
            m_DeviceDisconnected = false;


        }

        /// <summary>
        /// Runs on the import thread. Each checked site is found by name as a SITE in the temporary
        /// database, and its config, main event data and each logging-function child's logged data
        /// are written to the host database. A failing site shows its message and is not counted in
        /// the progress, and the loop moves on. The progress form is always closed at the end.
        /// </summary>
        private void ImportSelected()
        {
            try
            {
                ArrayList objSelectedSites = null;
                m_DataBase = m_objSourcePlugIn.Host.GetAppInfo().Database as DataBase;
                if (m_DataBase != null)
                {
                    objSelectedSites = GetSelectedSites();
                    m_ProgressForm.MaxItems = objSelectedSites.Count;
                    
                }

                foreach (PWObject objSelectedSite in objSelectedSites)
                {
                    try
                    {
                        PWObject objCurrentSite = m_tempDataBase.Manager.FindObject(objSelectedSite.Name, ObjectType.SITE, null, false);
                        if (objCurrentSite != null)
                        {

                            //read and add to source database
                            LoggerConfig objLoggerConfig = m_tempDataBase.GetConfigData(objCurrentSite, true);
                            EventData objMainEventData = m_tempDataBase.GetEventData(objCurrentSite, EventDataBlockTypes.MAIN);

                            ArrayList objLoggedFunctions = new ArrayList();
                            //recurse through the site here - to get the events
                            foreach (PWObject objLF in objCurrentSite.Children)
                            {
                                if (objLF.DataObjectType == ObjectType.LOGGINGFUNCTION)
                                {

                                    objLoggedFunctions.Add(m_tempDataBase.GetLoggedData(objLF));
                                }
                            }

                            if (objLoggerConfig != null)
                            {
                                // The second argument is true only for this one logger family
                                // string.
                                if (objLoggerConfig.LoggerFamily == "XiLog.WMR")
                                {
                                    m_DataBase.SetConfigData(objLoggerConfig, true);
                                }
                                else
                                {
                                    m_DataBase.SetConfigData(objLoggerConfig, false);
                                }
                            }

                            if (objMainEventData != null)
                            {
                                m_DataBase.AddEventData(objMainEventData);

                            }
                            foreach (LoggingFunction objLoggedFunction in objLoggedFunctions)
                            {

                                // Entries for which GetLoggedData returned null are skipped.
                                if (objLoggedFunction != null)
                                {

                                    m_DataBase.AddLoggingFunction(objLoggedFunction, false);

                                }
                            }

                        }
                        // Sites not found in the temporary database still advance the bar.
                        m_ProgressForm.Increment();
                    }
                    catch (Exception e)
                    {
                        ModelessMessageBox.Show(e.Message);
                    }

                }
            }
            catch ( Exception e)
            {
                ModelessMessageBox.Show(e.Message);
            }finally
            {
                m_ProgressForm.CloseEx();
                
            }
        }
        private delegate void ProgressSetMax(int MaxValue);
        private delegate void ProgressIncrement();

        /// <summary>
        /// returns the selected sites to import from the tree structure
        /// </summary>
        /// <returns></returns>
        private ArrayList GetSelectedSites()
        {
            // Returns the PWObjects of checked site nodes in list order, or an empty list when
            // none is checked.
            ArrayList objSelectedSites = new ArrayList();
            foreach (TreeNode objNode in m_SiteNodeList)
            {
                if (objNode.Checked)
                {
                    objSelectedSites.Add(objNode.Tag);
                }
            }
            return objSelectedSites;
        }
        /// <summary>
        /// In PDA mode the device files are copied again; in remote mode the folder is reopened and
        /// the tree rebuilt.
        /// </summary>
        private void m_ImportForm_UserRefresh()
        {
            if (m_Mode == ImportMode.PDA)
                InitialiseDataBase();
            else
                InitForRemote(m_RemoteDatabaseLocation);
        }

        /// <summary>
        /// The worker is started before the dialog opens. ShowDialogEx blocks the import form until
        /// ImportSelected closes the progress form, and the FormClosed handler then re-enables the
        /// controls.
        /// </summary>
        void m_ImportForm_UserImport()
        {
            m_ProgressForm = new ValmebexProgressForm();
            m_ProgressForm.Text = resourceManager.GetString("srImportingSites");
            m_ProgressForm.Caption = resourceManager.GetString("srImportingSitesCaption");
            System.Threading.Thread thread = new System.Threading.Thread(ImportSelected);
            thread.Name = " PDA Import Thread";
            thread.Start();
            m_ImportForm.DisableControls();
            m_ProgressForm.FormClosed += new FormClosedEventHandler(m_ProgressForm_FormClosed);
            m_ProgressForm.ShowDialogEx(m_ImportForm);
        }
        static ResourceManager resourceManager = new ResourceManager("MobileDevice.Language", Assembly.GetExecutingAssembly());

        private const string m_strAllExtensions = "*.*";
        
        private DataBase m_tempDataBase;
        RAPI m_objRapi;
        private TreeNode m_objRootNode;
        private PDAPWObject m_objRootObject;
        private IPlugBI m_objSourcePlugIn;

        private ImportForm m_ImportForm;
        /// <summary>
        /// A new instance replaces this one for each copy and import run, and the worker threads
        /// use whichever instance is current.
        /// </summary>
        ValmebexProgressForm m_ProgressForm = new ValmebexProgressForm();
        /// <summary>
        /// Only InitForRemote assigns this, so before that call it holds the enum's default value.
        /// </summary>
        private ImportMode m_Mode;
        private string m_strDataBaseLocation = "";
        ImportState m_State = ImportState.Hidden;
        /// <summary>
        /// The agg database that we will be importing to...
        /// </summary>
        private DalleRex.DataBaseLibrary.DataBase m_DataBase;
    }
}
