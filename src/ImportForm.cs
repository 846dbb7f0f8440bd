/*
 * Shows the import tree with check boxes and reports refresh, import and close actions to its
 * owner through events. A user check is pushed down to descendants, and an uncheck also clears
 * every ancestor. The import button is enabled only while a checked site exists in the list held
 * in Tag. Collapsing is always cancelled, and EnableControls and DisableControls can be called
 * from any thread.
 */
using System;
namespace DalleRex.MobileDevice
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Collections.Generic;
    using DalleRex.CommonLib;
    using DalleRex.CommonData;
    using DalleRex.PlugIn;

    /// <summary>
    /// The import areas and selection of regions/sites
    /// </summary>
	public class ImportForm : System.Windows.Forms.Form, IPlugInForm
	{
		#region Designer Code
		// Required designer variable.
		private bool m_SiteSelected = false;
		private System.ComponentModel.IContainer components;
		private TreeView m_TreeView;
		private Button buttonImport;
		private Button buttonRefresh;
		private Button buttonClose;

		public ImportForm()
		{
			InitializeComponent();
		}

        public TreeView TreeView
        {
            get { return m_TreeView; }
            set { m_TreeView = value; }
        }

        public delegate void ClosedFormDelegate();
        public event ClosedFormDelegate UserClosedForm;
        public delegate void RefreshDelegate();
        public event RefreshDelegate UserRefresh;
        public delegate void ImportDelegate();
        public event ImportDelegate UserImport;

        private ImageList m_Icons;

        private void m_TreeView_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
        {
            // Every collapse is cancelled, so the fully expanded tree built by the owner stays
            // open.
            e.Cancel = true;
        }

        private void m_TreeView_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // Checked values set from code arrive with an Unknown action and are ignored here, so
            // the cascading below does not re-enter this handler.
            if  (
                    e.Action == TreeViewAction.ByMouse ||
                    e.Action == TreeViewAction.ByKeyboard
                )
            {
                TreeNode objSelectedNode = e.Node;
                foreach (TreeNode objChildNode in objSelectedNode.Nodes)
                {
                    // Direct children take the clicked node's state, and RecurseTreeAndCheck
                    // carries it further down through groups and subgroups.
                    objChildNode.Checked = objSelectedNode.Checked;
                    RecurseTreeAndCheck(objChildNode);
                }
                if (objSelectedNode.Checked == false)
                {
                    RecurseParentsAndUncheck(objSelectedNode);
                }

                // Tag must already hold the site list, and every site node's Tag must be a
                // PWObject, or this loop throws.
                List<TreeNode> objSiteNodeList = this.Tag as List<TreeNode>;
                foreach (TreeNode objSiteNode in objSiteNodeList)
                {
                    if (objSiteNode.Checked && (objSiteNode.Tag as PWObject).DataObjectType == ObjectType.SITE)
                    {
                            m_SiteSelected = true;
                    }
                }
                if (m_SiteSelected == true)
                    buttonImport.Enabled = true;
                else
                    buttonImport.Enabled = false;
                m_SiteSelected = false;

            }
        }

        /// <summary>
        /// The walk stops at the tree's root node or at a node with no parent.
        /// </summary>
        private void RecurseParentsAndUncheck(TreeNode a_Node)
        {
            if (a_Node != a_Node.TreeView.Nodes[0])
            {
                if (a_Node.Parent != null)
                {
                    a_Node.Parent.Checked = false;
                    RecurseParentsAndUncheck(a_Node.Parent);
                }
            }
        }
        /// <summary>
        /// Passes a_Node's state to its children only when a_Node is a group or subgroup. A checked
        /// site records itself in m_SiteSelected. Each node reached must carry a PWObject in its
        /// Tag.
        /// </summary>
        private void RecurseTreeAndCheck(TreeNode a_Node)
        {
            foreach (TreeNode objNode in a_Node.Nodes)
            { 
                PWObject objParentObject = (PWObject)a_Node.Tag;
                if(
                        (objParentObject.DataObjectType == ObjectType.GROUP) ||
						(objParentObject.DataObjectType == ObjectType.SUBGROUP)
                   )
                {
                    objNode.Checked = a_Node.Checked;
                    RecurseTreeAndCheck(objNode);
                }
            }

            PWObject objSiteNode = a_Node.Tag as PWObject;
            if (objSiteNode.DataObjectType == ObjectType.SITE)
            {
                if (a_Node.Checked == true)
                    m_SiteSelected = true;   
            }
        	
        }

      

        private void buttonClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void buttonImport_Click(object sender, EventArgs e)
        {
            if (UserImport != null)
            {
                UserImport();
            }
          
        }

        private void buttonRefresh_Click(object sender, EventArgs e)
        {
            if (UserRefresh != null)
            {
                UserRefresh();
            }
            // The rebuilt tree has no checked nodes, so import stays disabled until the user
            // checks a site.
            buttonImport.Enabled = false;
        }
        private void ImportForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            
        }
		
        /// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportForm));
			this.m_TreeView = new System.Windows.Forms.TreeView();
			this.m_Icons = new System.Windows.Forms.ImageList(this.components);
			this.buttonImport = new System.Windows.Forms.Button();
			this.buttonRefresh = new System.Windows.Forms.Button();
			this.buttonClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_TreeView
			// 
			this.m_TreeView.AccessibleDescription = null;
			this.m_TreeView.AccessibleName = null;
			resources.ApplyResources(this.m_TreeView, "m_TreeView");
			this.m_TreeView.BackgroundImage = null;
			this.m_TreeView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_TreeView.CheckBoxes = true;
			this.m_TreeView.Font = null;
			this.m_TreeView.ImageList = this.m_Icons;
			this.m_TreeView.Name = "m_TreeView";
			this.m_TreeView.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.m_TreeView_AfterCheck);
			this.m_TreeView.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.m_TreeView_BeforeCollapse);
			// 
			// m_Icons
			// 
			this.m_Icons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_Icons.ImageStream")));
			this.m_Icons.TransparentColor = System.Drawing.Color.Transparent;
			this.m_Icons.Images.SetKeyName(0, "MobileDevice.ico");
			this.m_Icons.Images.SetKeyName(1, "Group16 x 16.ico");
			this.m_Icons.Images.SetKeyName(2, "SubGroup16x16.ico");
			this.m_Icons.Images.SetKeyName(3, "Site.ico");
			this.m_Icons.Images.SetKeyName(4, "DerivedSite.ico");
			// 
			// buttonImport
			// 
			this.buttonImport.AccessibleDescription = null;
			this.buttonImport.AccessibleName = null;
			resources.ApplyResources(this.buttonImport, "buttonImport");
			this.buttonImport.BackColor = System.Drawing.Color.Transparent;
			this.buttonImport.BackgroundImage = null;
			this.buttonImport.Font = null;
			this.buttonImport.Name = "buttonImport";
			this.buttonImport.UseVisualStyleBackColor = false;
			this.buttonImport.Click += new System.EventHandler(this.buttonImport_Click);
			// 
			// buttonRefresh
			// 
			this.buttonRefresh.AccessibleDescription = null;
			this.buttonRefresh.AccessibleName = null;
			resources.ApplyResources(this.buttonRefresh, "buttonRefresh");
			this.buttonRefresh.BackColor = System.Drawing.Color.Transparent;
			this.buttonRefresh.BackgroundImage = null;
			this.buttonRefresh.Font = null;
			this.buttonRefresh.Name = "buttonRefresh";
			this.buttonRefresh.UseVisualStyleBackColor = false;
			this.buttonRefresh.Click += new System.EventHandler(this.buttonRefresh_Click);
			// 
			// buttonClose
			// 
			this.buttonClose.AccessibleDescription = null;
			this.buttonClose.AccessibleName = null;
			resources.ApplyResources(this.buttonClose, "buttonClose");
			this.buttonClose.BackColor = System.Drawing.Color.Transparent;
			this.buttonClose.BackgroundImage = null;
			this.buttonClose.Font = null;
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.UseVisualStyleBackColor = false;
			this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
			// 
			// ImportForm
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.Controls.Add(this.buttonClose);
			this.Controls.Add(this.buttonRefresh);
			this.Controls.Add(this.buttonImport);
			this.Controls.Add(this.m_TreeView);
			this.DoubleBuffered = true;
			this.Font = null;
			this.Name = "ImportForm";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ImportForm_FormClosing);
			this.ResumeLayout(false);

		}
		#endregion

		#endregion

        private delegate void ControlsDelegate();
        /// <summary>
        /// When called from a worker thread, the call is posted back to the UI thread and this
        /// method runs again there.
        /// </summary>
        public void EnableControls()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new ControlsDelegate(EnableControls));
                return;
            }
            this.Enabled = true;
        }
        public void DisableControls()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new ControlsDelegate(DisableControls));
                return;
            }
            this.Enabled = false;
        }
	}
}
