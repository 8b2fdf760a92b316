using System;
using System.IO;
using System.Linq;
using System.Data;
using System.Text;
using System.Diagnostics;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;

using DevExpress.XtraEditors;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;

using ISDA.Data.Common;

namespace Belveza.Parsers.Expressions.UI
{
    /// <summary>
    /// Expression editor
    /// </summary>
    public partial class FormExpressionEditor : DevExpress.XtraEditors.XtraForm
    {



        #region Private members

        /// <summary>
        /// The path of the active query file
        /// </summary>
        private string m_activeQueryFile = null;

        /// <summary>
        /// The connection to the current datasource
        /// </summary>
        private IDbConnection m_activeConnection = null;

        /// <summary>
        /// The reference to the current datasource
        /// </summary>
        private DataSource m_activeDataSource = null;

        /// <summary>
        /// The promoted property bag for expression variables. This will be created
        /// from the collection if there is one entry.
        /// </summary>
        private ExpressionPropertyBag m_propertyBag = null;

        /// <summary>
        /// The collection of propertyBags for expression variables. The first one is promoted
        /// to the propertyBag when not null
        /// </summary>
        private IList<ExpressionPropertyBag> m_propertyBags = null;

        /// <summary>
        /// The expression parser
        /// </summary>
        private ExpressionParser m_expressionParser = null;

        /// <summary>
        /// The expression dir
        /// </summary>
        private string m_expressionDir = null;

        /// <summary>
        /// The data sources dir
        /// </summary>
        private string m_dataSourcesDir = null;

        /// <summary>
        /// The property bag dir
        /// </summary>
        private string m_propertyBagsDir = null;

        /// <summary>
        /// The multiple property bag default bool
        /// </summary>
        private bool m_multiplePropertyBagsDefault = false;

        /// <summary>
        /// Static expressiongroups
        /// </summary>
        private static ExpressionGroupCollection m_expressionGroups = new ExpressionGroupCollection();

        /// <summary>
        /// The view mode
        /// </summary>
        private ExpressionEditorViewMode m_viewMode = ExpressionEditorViewMode.ExpressionEditor;

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the name of the active query file.
        /// </summary>
        /// <value>
        /// The name of the active query file.
        /// </value>
        public string ActiveQueryFile
        {
            get
            {
                return m_activeQueryFile;
            }
        }

        /// <summary>
        /// Gets the active connection.
        /// </summary>
        /// <value>
        /// The active connection.
        /// </value>
        public IDbConnection ActiveConnection
        {
            get
            {
                return m_activeConnection;
            }
        }

        /// <summary>
        /// Gets the active data source.
        /// </summary>
        /// <value>
        /// The active data source.
        /// </value>
        public DataSource ActiveDataSource
        {
            get
            {
                return m_activeDataSource;
            }
        }

        /// <summary>
        /// Gets or sets the multi property bags default.
        /// </summary>
        /// <value>
        /// The multi property bags default.
        /// </value>
        public bool MultiplePropertyBagsDefault
        {
            get
            {
                return m_multiplePropertyBagsDefault;
            }
            set
            {
                m_multiplePropertyBagsDefault = value;
            }
        }

        /// <summary>
        /// Gets or sets the view mode.
        /// </summary>
        /// <value>
        /// The view mode.
        /// </value>
        public ExpressionEditorViewMode ViewMode
        {
            get
            {
                return m_viewMode;
            }
            set
            {
                m_viewMode = value;
                RefreshViewMode();
            }
        }

        /// <summary>
        /// Refreshes the view mode.
        /// </summary>
        protected void RefreshViewMode()
        {
            // SQL mode shows the data view, hides the expression tree and enables Save only once a
            // query file is loaded; expression mode hides the data view instead. This runs on
            // every ViewMode set, so external provider assemblies are loaded each time SQL mode is
            // set.
            bool sql = m_viewMode == ExpressionEditorViewMode.SQLEditor;
            miExpressionItems.Caption = sql ? "Queries" : "Expressions";
            this.Text = sql ? "SQL query editor" : "Expression editor";
            if (sql) { if (dpDataView.Visibility == DockVisibility.Hidden) dpDataView.Show(); }
            else dpDataView.Hide();
            dpExpressions.Visibility = sql ? DockVisibility.Hidden : DockVisibility.Visible;
            if(sql) miSave.Enabled = !string.IsNullOrEmpty(m_activeQueryFile);
            if (sql) DBProviderTypeRegistry.LoadExternalAssemblies(null);

            //
            // Option to add or remove properties at run-time
            //
            // Outside SQL mode the variable set navigator offers no Append or Remove, so the
            // number of variable sets stays as it was given. Switching back to SQL mode turns
            // these buttons on again.
            dataNavigator1.Buttons.Remove.Visible = sql;
            dataNavigator1.Buttons.Append.Visible = sql;
        }

        /// <summary>
        /// Gets or sets the data sources dir.
        /// </summary>
        /// <value>
        /// The data sources dir.
        /// </value>
        [Browsable(false)]
        public string DataSourcesDir
        {
            get
            {
                return m_dataSourcesDir;
            }
            set
            {
                m_dataSourcesDir = value;
                // The menu is hidden first and shown only when the folder exists, so an empty,
                // null or missing path leaves the data source menu hidden.
                miDataSources.Visibility = BarItemVisibility.Never;

                if (!string.IsNullOrEmpty(value))
                {
                    if (Directory.Exists(value))
                    {
                        miDataSources.Visibility = BarItemVisibility.Always;
                        miExpressionItems.Caption = "Queries";
                        // Setting the list also replaces the menu entries, because the
                        // DataSourceList setter clears existing links before adding.
                        this.DataSourceList = DataSource.FromDir(value, "*.*");
                    }
                }
            }
        }

        /// <summary>
        /// Sets the data source list.
        /// </summary>
        /// <value>
        /// The data source list.
        /// </value>
        [Browsable(false)]
        public DataSourceList DataSourceList
        {
            set
            {
                // A null list only hides the menu; the old entries stay in place and reappear if
                // the menu is shown again.
                if (value != null)
                {
                    miDataSources.Visibility = BarItemVisibility.Always;

                    // Entries are rebuilt from scratch so that setting the list twice does not
                    // duplicate menu items.
                    if (miDataSources.ItemLinks.Count > 0) miDataSources.ItemLinks.Clear();

                    foreach (DataSource ds in value)
                    {
                        BarCheckItem item = new BarCheckItem();
                        // The caption drops any extension from the data source's string form, so
                        // two sources that differ only by extension show the same caption.
                        item.Caption = Path.GetFileNameWithoutExtension(ds.ToString());
                        item.Tag = ds;
                        item.ItemClick += new ItemClickEventHandler(Item_ItemClick);
                        miDataSources.AddItem(item);
                    }
                }
                else
                {
                    miDataSources.Visibility = BarItemVisibility.Never;
                }
            }
        }

        /// <summary>
        /// Gets or sets the expression dir.
        /// </summary>
        /// <value>
        /// The expression dir.
        /// </value>
        [Browsable(false)]
        public string ExpressionDir
        {
            get
            {
                return m_expressionDir;
            }
            set
            {
                m_expressionDir = value;
                // Existing entries are cleared first, so setting the folder twice lists each file
                // once.
                miExpressionItems.Visibility = BarItemVisibility.Never;
                if (miExpressionItems.ItemLinks.Count > 0) miExpressionItems.ItemLinks.Clear();

                //
                // Load expressions from file system, one file per expression
                //
                try
                {
                    bool itemManual = false;

                    if (!string.IsNullOrEmpty(value))
                    {
                        if (Directory.Exists(value))
                        {
                            // Every file in the folder becomes an entry, whatever its extension,
                            // except the .propertyBag files when variable sets are stored in this
                            // same folder.
                            FileInfo[] afi = new DirectoryInfo(value).GetFiles();
                            // Entries are sorted by file name so the menu order does not depend on
                            // the order the file system returns.
                            foreach (FileInfo fi in from i in afi where !string.Equals(i.Extension, ".propertyBag", StringComparison.OrdinalIgnoreCase) orderby i.Name select i)
                            {
                                itemManual = true;

                                BarCheckItem item = new BarCheckItem();
                                item.Caption = Path.GetFileNameWithoutExtension(fi.Name);
                                item.Tag = fi;
                                item.ItemClick += new ItemClickEventHandler(Item_ItemClick);
                                miExpressionItems.AddItem(item);
                            }
                        }
                    }

                    // The menu becomes visible only if at least one file was found; an empty
                    // folder keeps it hidden.
                    if (itemManual)
                    {
                        miExpressionItems.Visibility = BarItemVisibility.Always;
                    }
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Gets or sets the property bags dir.
        /// </summary>
        /// <value>
        /// The property bags dir.
        /// </value>
        public string PropertyBagsDir
        {
            get
            {
                return m_propertyBagsDir;
            }
            set
            {
                m_propertyBagsDir = value;

                if (!string.IsNullOrEmpty(value))
                {
                    // The folder is created up front so that saving variable sets later has
                    // somewhere to write.
                    if (!Directory.Exists(value)) Directory.CreateDirectory(value);
                }
            }
        }

        /// <summary>
        /// Handles the ItemClick event of the Item control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ItemClickEventArgs"/> instance containing the event data.</param>
        private void Item_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Menu entries carry their payload in Tag: a FileInfo marks a query file, a DataSource
            // marks a data source.
            BarCheckItem item = e.Item as BarCheckItem;

            if (item != null)
            {
                //
                // Expression?
                //
                if (item.Tag is FileInfo)
                {
                    FileInfo fi = (FileInfo)item.Tag;
                    // If the file was deleted since the menu was built, nothing is loaded and the
                    // entry is not checked, but the other entries in the same menu are still
                    // unchecked below.
                    if (fi.Exists)
                    {
                        //
                        // Property bags
                        //
                        string propertyBagPath = m_propertyBagsDir;
                        string propertyBagName = Path.GetFileNameWithoutExtension(fi.Name);
                        if (string.IsNullOrEmpty(propertyBagPath)) propertyBagPath = m_expressionDir;
                        string propertyBagFile = Path.Combine(propertyBagPath, propertyBagName + ".propertyBag");

                        try
                        {
                            // A missing file is turned into an exception, so that a missing file
                            // and a file that fails to load both end in the same fallback.
                            if (File.Exists(propertyBagFile))
                            {
                                //
                                // Use found property bags
                                //                            
                                PropertyBags = ExpressionPropertyBagCollection.FromFile(propertyBagFile);
                            }
                            else
                            {
                                //
                                // Use default property bag
                                //                            
                                throw new FileNotFoundException("Cannot find file: " + propertyBagFile);
                            }
                        }
                        catch (Exception exc)
                        {
                            //
                            // Default
                            //
                            // A file that exists but fails to load is reported, and its fallback
                            // is a BindingList, which Save does not write, so the file is kept.
                            bool unreadable = File.Exists(propertyBagFile);
                            if (unreadable) XtraMessageBox.Show("Error loading property bag file: " + exc.Message, "PROBLEM", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            PropertyBags = unreadable ? (IList<ExpressionPropertyBag>)new BindingList<ExpressionPropertyBag>() : new ExpressionPropertyBagCollection();
                            // The fallback holds one empty variable set, so the navigator always
                            // has a current set to show.
                            PropertyBags.Add(new ExpressionPropertyBag());
                        }

                        //
                        // Load expression
                        //
                        txtEditor.Text = File.ReadAllText(fi.FullName, Encoding.UTF8);

                        item.Checked = true;

                        // Save writes back to this path, so it must be set before Save is enabled.
                        m_activeQueryFile = fi.FullName;
                        lblValue.Caption = m_activeQueryFile;
                        miSave.Enabled = true;  //just set to true
                    }
                }

                //
                // Datasource?
                //
                else if (item.Tag is DataSource)
                {
                    DataSource ds = (DataSource)item.Tag;
                    // The entry is checked only if the connection succeeded; on failure the status
                    // bar shows the problem instead.
                    item.Checked = ConnectToDataSource(ds);
                }

                // The menu acts as a single choice: every other check item under the same submenu
                // is unchecked. This assumes the clicked link belongs to a BarSubItem.
                BarItemLink bl = e.Link;
                BarSubItem bsi = bl.OwnerItem as BarSubItem;
                foreach (BarItemLink il in bsi.ItemLinks)
                {
                    if (il.Item is BarCheckItem)
                    {
                        if (!il.Item.Equals(item)) ((BarCheckItem)il.Item).Checked = false;
                    }
                }
            }
        }

        /// <summary>
        /// Connects to the data source.
        /// </summary>
        /// <param name="ds">The ds.</param>
        /// <returns></returns>
        protected bool ConnectToDataSource(DataSource ds)
        {
            // All errors are caught here, so callers see only true or false, and the exception is
            // kept for the status bar.
            bool successful = false;

            try
            {
                // The previous connection is disposed before a new one is built, so at most one
                // connection is held. If Build then fails, there is no connection and no active
                // data source.
                if (m_activeConnection != null)
                {
                    m_activeConnection.Dispose();
                    m_activeConnection = null;
                    m_activeDataSource = null;
                }

                m_activeConnection = ConnectionBuilder.Build(ds, false);
                m_activeDataSource = ds;
                successful = true;

                lblProblem.Visibility = BarItemVisibility.Never;
                lblDataSource.Visibility = BarItemVisibility.Always;
                lblDataSource.Caption = ds.ToString();
            }
            catch (Exception exc)
            {
                lblProblem.Visibility = BarItemVisibility.Always;
                lblDataSource.Visibility = BarItemVisibility.Never;
                // The exception is kept in Tag so that clicking the problem label can show its
                // message.
                lblProblem.Tag = exc;
            }

            return successful;
        }

        /// <summary>
        /// Gets or sets the expression groups.
        /// </summary>
        /// <value>
        /// The expression groups.
        /// </value>
        public static ExpressionGroupCollection ExpressionGroups
        {
            get
            {
                return m_expressionGroups;
            }
            set
            {
                m_expressionGroups = value;
            }
        }

        /// <summary>
        /// Gets or sets the expression parser.
        /// </summary>
        /// <value>
        /// The expression parser.
        /// </value>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ExpressionParser ExpressionParser
        {
            get
            {
                return m_expressionParser;
            }
            set
            {
                m_expressionParser = value;
            }
        }

        /// <summary>
        /// Gets or sets the property bag.
        /// </summary>
        /// <value>
        /// The property bag.
        /// </value>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ExpressionPropertyBag PropertyBag
        {
            get
            {
                return m_propertyBag;
            }
            set
            {
                m_propertyBag = value;

                if (value != null)
                {
                    // The grid binds straight to the set's Properties, so edits in the grid change
                    // that set without any copy.
                    gcPropertyBag.DataSource = m_propertyBag.Properties;
                    gcPropertyBag.Enabled = true;
                }
                else
                {
                    gcPropertyBag.DataSource = null;
                    gcPropertyBag.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Gets or sets the property bag list.
        /// </summary>
        /// <value>
        /// The property bag.
        /// </value>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IList<ExpressionPropertyBag> PropertyBags
        {
            get
            {
                return m_propertyBags;
            }
            set
            {
                m_propertyBags = value;

                if (value != null)
                {
                    dataNavigator1.Visible = true;
                    // Binding the navigator does not always raise PositionChanged, so the handler
                    // is called by hand to promote the current set into PropertyBag.
                    dataNavigator1.DataSource = value;

                    dataNavigator1_PositionChanged(dataNavigator1, new EventArgs());
                }
                else
                {
                    dataNavigator1.Visible = false;
                    dataNavigator1.DataSource = null;
                }
            }
        }

        #endregion

        #region Ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="FormExpressionEditor"/> class.
        /// </summary>
        public FormExpressionEditor(ExpressionEditorViewMode viewMode = ExpressionEditorViewMode.ExpressionEditor, bool multiplePropertyBagsDefault = false)
        {
            InitializeComponent();

            // The fields are assigned directly rather than through ViewMode, so RefreshViewMode
            // runs only once, at the end.
            m_viewMode = viewMode;
            m_multiplePropertyBagsDefault = multiplePropertyBagsDefault;

            //
            // Init property bags
            //

            if (!m_multiplePropertyBagsDefault)
                PropertyBag = new ExpressionPropertyBag();
            else
            {
                PropertyBags = new BindingList<ExpressionPropertyBag>();
                PropertyBags.Add(new ExpressionPropertyBag());
            }

            RefreshViewMode();
        }

        /// <summary>
        /// Initializes the treeview and variable list.
        /// </summary>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // The tree is filled when the form is shown rather than in the constructor, so
            // ExpressionGroups, the parser or overrides set after construction are taken into
            // account.
            FillTreeView();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets or sets the expression text.
        /// </summary>
        /// <value>
        /// The expression text.
        /// </value>
        public string ExpressionText
        {
            get
            {
                return txtEditor.Text;
            }
            set
            {
                string s = value;
                if (!string.IsNullOrEmpty(s))
                {
                    //
                    // Normalize single LF or CR line endings to CR LF
                    //

                    if (s.Contains("\n") && !s.Contains("\r\n"))
                    {
                        s = s.Replace("\n", "\r\n");
                    }
                    else if (s.Contains("\r") && !s.Contains("\r\n"))
                    {
                        s = s.Replace("\r", "\r\n");
                    }
                }
                txtEditor.Text = s;
            }
        }

        #endregion

        /// <summary>
        /// Called before the tree view is filled; set <paramref name="cancel"/> to skip filling.
        /// </summary>
        /// <param name="cancel">The cancel.</param>
        protected virtual void OnBeforeFillTreeView(ref bool cancel)
        {
        }

        /// <summary>
        /// Fills the tree view.
        /// </summary>
        protected void FillTreeView()
        {
            bool cancel = false;
            // Derived forms can set cancel to true to leave the tree empty. addExpressionGroup
            // then cannot be used, because it expects a root node at index 0.
            OnBeforeFillTreeView(ref cancel);
            if (cancel) return;

            //
            // Fill treeview on left panel with
            // - expressions groups
            // - functions
            //
            TreeNode tn = tvExpressions.Nodes.Add("Expression Explorer");

            //
            // Functions
            //
            TreeNode tnFunctions = tn.Nodes.Add("Functions");

            // The parser is created lazily here if none was given, so the function list always
            // comes from some parser.
            ExpressionParser parser = GetExpressionParser();
            string[] functionGroupNames = parser.Functions.GetGroupNames();
            foreach (string initialFunctionGroup in functionGroupNames)
            {
                TreeNode tnFunctionGroup = tnFunctions.Nodes.Add(initialFunctionGroup);
                string[] initialFunctionNames = parser.Functions.GetFunctionNames(initialFunctionGroup);

                for (int i = 0; i < initialFunctionNames.Length; i++)
                {
                    TreeNode tnFunction = new TreeNode(initialFunctionNames[i]);
                    // The node keeps the function object itself, so a double click can insert its
                    // signature text.
                    tnFunction.Tag = parser.Functions[initialFunctionNames[i]];
                    tnFunctionGroup.Nodes.Add(tnFunction);
                }
            }

            //
            // Expression groups
            //

            foreach (ExpressionGroup group in m_expressionGroups)
            {
                addExpressionGroup(group);
            }

            tn.Expand();
            tnFunctions.Expand();
        }

        /// <summary>
        /// Adds the expression group.
        /// </summary>
        /// <param name="group">The group.</param>
        protected void addExpressionGroup(ExpressionGroup group)
        {
            // This assumes FillTreeView has already created the root node at index 0.
            TreeNode rootNode = tvExpressions.Nodes[0];
            TreeNode groupNode = null;

            //
            // Initial group found?
            //
            foreach (TreeNode tn in rootNode.Nodes)
            {
                // Groups match by caption with a culture-aware comparison. A group whose caption
                // equals an existing top node, including "Functions", has its children replaced
                // instead of getting a second node.
                if (tn.Text.CompareTo(group.Caption) == 0)
                {
                    groupNode = tn;
                    groupNode.Nodes.Clear();
                    break;
                }
            }

            //
            // Add group
            //
            if (groupNode == null) groupNode = rootNode.Nodes.Add(group.Caption);

            //
            // Add initial items
            //
            foreach (ExpressionItem expressionItem in group.Items)
            {
                TreeNode itemNode = new TreeNode(expressionItem.Caption);
                itemNode.ToolTipText = expressionItem.ToString();
                itemNode.Tag = expressionItem;

                groupNode.Nodes.Add(itemNode);

                addSubItems(expressionItem, itemNode);
            }
        }

        /// <summary>
        /// Adds the sub items.
        /// </summary>
        /// <param name="parentItem">The parent item.</param>
        /// <param name="parentNode">The parent node.</param>
        private void addSubItems(ExpressionItem parentItem, TreeNode parentNode)
        {
            // This recurses through any depth of sub items; it assumes the item tree has no
            // cycles.
            foreach (ExpressionItem expressionItem in parentItem.SubItems)
            {
                TreeNode itemNode = new TreeNode(expressionItem.Caption);
                itemNode.ToolTipText = expressionItem.ToString();
                itemNode.Tag = expressionItem;

                parentNode.Nodes.Add(itemNode);

                addSubItems(expressionItem, itemNode);
            }
        }

        /// <summary>
        /// Handles the DoubleClick event of the tvExpressions control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void tvExpressions_DoubleClick(object sender, EventArgs e)
        {
            TreeNode tn = ((TreeView)sender).SelectedNode;
            if (tn == null) return;

            string s = string.Empty;

            if (tn.Tag is ExpressionFunction)
            {
                ExpressionFunction fnc = tn.Tag as ExpressionFunction;
                s = fnc.ToString();
            }
            else if (tn.Tag is ExpressionItem)
            {
                s = ((ExpressionItem)tn.Tag).Caption;
            }

            // Nodes without a function or item Tag, such as group nodes, insert nothing.
            if (s != string.Empty)
            {
                // Text is always added at the end, not at the caret, and the caret is then moved
                // after it.
                txtEditor.Text += s;
                txtEditor.SelectionStart = txtEditor.Text.Length;
                txtEditor.Select();
            }
        }

        /// <summary>
        /// Handles the NodeMouseClick event of the tvExpressions control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="TreeNodeMouseClickEventArgs"/> instance containing the event data.</param>
        private void tvExpressions_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
        }

        /// <summary>
        /// Handles the ItemClick event of the miSave control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ItemClickEventArgs"/> instance containing the event data.</param>
        private void miSave_ItemClick(object sender, ItemClickEventArgs e)
        {
            // In SQL mode Save writes files and keeps the form open; in expression mode it closes
            // the dialog with OK, and nothing is written.
            if (m_viewMode == ExpressionEditorViewMode.SQLEditor)
            {
                if (!string.IsNullOrEmpty(m_activeQueryFile))
                {
                    try
                    {
                        //
                        // Property bags
                        //
                        string propertyBagPath = m_propertyBagsDir;
                        string propertyBagName = Path.GetFileNameWithoutExtension(m_activeQueryFile);
                        if (string.IsNullOrEmpty(propertyBagPath)) propertyBagPath = m_expressionDir;
                        // This creates the query folder or the variable set folder so the variable
                        // set file can be written. If both folder paths are empty, this call
                        // throws and nothing is saved.
                        if (!Directory.Exists(propertyBagPath)) Directory.CreateDirectory(propertyBagPath);
                        string propertyBagFile = Path.Combine(propertyBagPath, propertyBagName + ".propertyBag");


                        // The query text is written before the variable sets, so a failure while
                        // saving variables still leaves the query saved.
                        File.WriteAllText(m_activeQueryFile, txtEditor.Text, Encoding.UTF8);

                        //1. Exit editing
                        if (gvPropertyBag.IsEditing) gvPropertyBag.CloseEditor();

                        //2. Save properties
                        if (PropertyBags is ExpressionPropertyBagCollection)
                        {
                            ((ExpressionPropertyBagCollection)PropertyBags).Save(propertyBagFile);
                        }
                    }
                    catch (Exception exc)
                    {
                        XtraMessageBox.Show(
                            "Error saving query file: " + exc.Message,
                            "PROBLEM", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
            else
            {
                DialogResult = DialogResult.OK;
                // The form is hidden, not closed, so the caller can still read ExpressionText and
                // the result after the dialog returns.
                this.Hide();
            }
        }

        /// <summary>
        /// Handles the ItemClick event of the miClose control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ItemClickEventArgs"/> instance containing the event data.</param>
        private void miClose_ItemClick(object sender, ItemClickEventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            this.Hide();
        }

        /// <summary>
        /// Handles the Tick event of the tmrFocus control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void tmrFocus_Tick(object sender, EventArgs e)
        {
            // This is a one-shot timer: after its first 20 ms tick it stops, and moves focus to
            // the editor once the form is up.
            tmrFocus.Enabled = false;
            txtEditor.Focus();
        }

        /// <summary>
        /// Handles the AfterSelect event of the tvExpressions control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.TreeViewEventArgs" /> instance containing the event data.</param>
        private void tvExpressions_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (e.Node.Tag is ExpressionFunction)
            {
                lblValue.Caption = ((ExpressionFunction)e.Node.Tag).ToString();
            }
            else if (e.Node.Tag is ExpressionItem)
            {
                lblValue.Caption = ((ExpressionItem)e.Node.Tag).ToString();
            }
            else
            {
                lblValue.Caption = string.Empty;
            }
        }

        /// <summary>
        /// TEST action
        /// </summary>
        protected virtual void OnTestButtonClick()
        {
            if (m_viewMode == ExpressionEditorViewMode.SQLEditor) TestSQL();
            else TestExpression();
        }

        /// <summary>
        /// Gets the expression parser.
        /// </summary>
        /// <returns></returns>
        protected ExpressionParser GetExpressionParser()
        {
            if (m_expressionParser == null)
            {
                m_expressionParser = new ExpressionParser();
            }

            return m_expressionParser;
        }

        /// <summary>
        /// Gets the expression dictionary.
        /// </summary>
        /// <returns></returns>
        protected ExpressionDictionary GetExpressionDictionary()
        {
            ExpressionDictionary expressionDictionary = new ExpressionDictionary();

            // An open cell edit is committed first, so the value being typed is used in the test.
            if (gcPropertyBag.Visible)
            {
                if (gvPropertyBag.IsEditing)
                {
                    gvPropertyBag.CloseEditor();
                    gvPropertyBag.UpdateCurrentRow();
                }
            }

            // A non-empty current variable set takes precedence. Only when it is null or empty are
            // the sample values of the expression groups used. Duplicate names keep the last
            // value.
            if ((PropertyBag != null) && (PropertyBag.Properties.Count > 0))
            {
                foreach (ExpressionProperty variable in PropertyBag.Properties)
                {
                    if (expressionDictionary.ContainsKey(variable.Name))
                        expressionDictionary[variable.Name] = variable.Value;
                    else
                        expressionDictionary.Add(variable.Name, variable.Value);
                }
            }
            else
            {


                //
                // Populate with expression data first
                //
                foreach (ExpressionGroup group in m_expressionGroups)
                {
                    // Only top-level items give sample values; sub items are not included.
                    foreach (ExpressionItem variable in group.Items)
                    {
                        if (expressionDictionary.ContainsKey(variable.Caption))
                            expressionDictionary[variable.Caption] = variable.SampleValue;
                        else
                            expressionDictionary.Add(variable.Caption, variable.SampleValue);
                    }
                }


            }

            return expressionDictionary;
        }

        /// <summary>
        /// Test on the local database.
        /// </summary>
        protected void TestSQL()
        {
            ExpressionDictionary expressionDictionary = GetExpressionDictionary();
            lblItemCount.Visibility = BarItemVisibility.Never;
            lblTimePassed.Visibility = BarItemVisibility.Never;

            if (string.IsNullOrEmpty(txtEditor.Text))
            {
                XtraMessageBox.Show("No SQL has been entered", "PROBLEM", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                // With no source chosen yet, the first source in the menu is connected
                // automatically. If that fails, the test stops silently because the problem label
                // already shows the error.
                if (m_activeDataSource == null)
                {
                    if (miDataSources.ItemLinks.Count > 0)
                    {
                        BarCheckItem ci = miDataSources.ItemLinks[0].Item as BarCheckItem;
                        DataSource ds = miDataSources.ItemLinks[0].Item.Tag as DataSource;
                        if (ds != null)
                        {
                            if (!ConnectToDataSource(ds)) return;
                        }

                        // This assumes the first menu entry is a BarCheckItem.
                        ci.Checked = true;
                    }
                }

                if (m_activeDataSource != null)
                {
                    Stopwatch stopWatch = new Stopwatch();
                    stopWatch.Start();

                    // The stopwatch is started before variables are replaced, so the time shown
                    // includes substitution as well as the query.
                    string sqlExpression = ExpressionParser.ReplaceVariables(txtEditor.Text, expressionDictionary);

                    try
                    {
                        System.Data.DataTable dt = m_activeConnection.GetDataTable(sqlExpression, false);
                        // Old columns are cleared so that the grid builds columns from the new
                        // result's schema.
                        gvData.Columns.Clear();
                        gcData.DataSource = dt;
                        dpDataView.Show();

                        stopWatch.Stop();
                        lblItemCount.Caption = dt.Rows.Count.ToString() + " record(s)";
                        // The time is rounded to milliseconds, e.g. 1.23456 s shows as "1.235
                        // secs".
                        lblTimePassed.Caption = Math.Round(stopWatch.Elapsed.TotalSeconds, 3).ToString() + " secs";

                        lblItemCount.Visibility = BarItemVisibility.Always;
                        lblTimePassed.Visibility = BarItemVisibility.Always;
                    }
                    catch (Exception exc)
                    {
                        // On error the variable set panel is brought forward so the user can check
                        // the values used.
                        dpPropertyBag.Show();
                        XtraMessageBox.Show("Error running SQL: " + exc.Message,
                            "PROBLEM", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
                else
                {
                    XtraMessageBox.Show("No connection to a data source",
                        "PROBLEM", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary>
        /// Check and test expression.
        /// </summary>
        protected void TestExpression()
        {
            ExpressionParser parser = GetExpressionParser();

            ExpressionDictionary expressionDictionary = GetExpressionDictionary();

            try
            {
                string[] errorMsgs = null;
                string[] outputFileAppendMsgs = null;

                // The expression is checked before it is evaluated. Only when the check fails are
                // errorMsgs listed; the output file messages are not shown.
                if (ExpressionParser.CheckExpression(txtEditor.Text, ref errorMsgs, ref outputFileAppendMsgs))
                {
                    object outValue = parser.Eval(txtEditor.Text, expressionDictionary);

                    string s = null;
                    // A null result is shown with a marker instead of an empty string, so it can
                    // be told apart from "".
                    if (outValue == null) s = "<NullValue>";
                    else s = Convert.ToString(outValue) + " (" + outValue.GetType().Name + ")";

                    XtraMessageBox.Show(string.Format("Expression is ok: {0}", s),
                        "INFO", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    XtraMessageBox.Show(string.Format("Error while checking expression:\r\n{0}", string.Join("\r\n", errorMsgs)),
                        "PROBLEM", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception exc)
            {
                XtraMessageBox.Show(string.Format("Error while parsing expression: {0}", exc.Message),
                    "PROBLEM", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Handles the ItemClick event of the lblProblem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ItemClickEventArgs"/> instance containing the event data.</param>
        private void lblProblem_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (lblProblem.Tag != null)
            {
                XtraMessageBox.Show("Error while accessing data service:\r\n\r\n" + ((Exception)lblProblem.Tag).Message,
                    "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }

        /// <summary>
        /// Handles the ItemClick event of the miTestExpression control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ItemClickEventArgs"/> instance containing the event data.</param>
        private void miTestExpression_ItemClick(object sender, ItemClickEventArgs e)
        {
            OnTestButtonClick();
        }

        /// <summary>
        /// Handles the CursorChanged event of the dataNavigator1 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void dataNavigator1_CursorChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Handles the PositionChanged event of the dataNavigator1 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void dataNavigator1_PositionChanged(object sender, EventArgs e)
        {
            if (PropertyBags != null)
            {
                // Positions outside the list, such as -1 on an empty list, keep the previous set
                // promoted.
                if (dataNavigator1.Position >= 0 && dataNavigator1.Position < PropertyBags.Count)
                    PropertyBag = PropertyBags[dataNavigator1.Position];
            }
        }

        /// <summary>
        /// Handles the CustomUnboundColumnData event of the gvPropertyBag control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="DevExpress.XtraGrid.Views.Base.CustomColumnDataEventArgs" /> instance containing the event data.</param>
        private void gvPropertyBag_CustomUnboundColumnData(object sender, DevExpress.XtraGrid.Views.Base.CustomColumnDataEventArgs e)
        {
            // This fills the read-only Type column. For strings it also shows the length, e.g.
            // "abc" shows "System.String (3)".
            ExpressionProperty ep = (ExpressionProperty)e.Row;

            if (e.IsGetData)
            {
                if (ep.Value == null) e.Value = "<Null>";
                else
                {
                    e.Value = ep.Value.GetType().FullName;
                    if (ep.Value is string)
                    {
                        e.Value += " (" + ((string)ep.Value).Length.ToString() + ")";
                    }
                }
            }
        }

        /// <summary>
        /// Handles the ButtonClick event of the txtEditObject control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="DevExpress.XtraEditors.Controls.ButtonPressedEventArgs" /> instance containing the event data.</param>
        private void txtEditObject_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            object o = gvPropertyBag.ActiveEditor.EditValue;

            using (var form = new FormObjectInput())
            {
                form.Value = o;

                if (form.ShowDialog() == DialogResult.OK)
                {
                    // The value is written only when the dialog ends with OK; cancelling leaves
                    // the cell as it was.
                    gvPropertyBag.ActiveEditor.EditValue = form.Value;
                }
            }
        }

        /// <summary>
        /// Handles the Tick event of the tmrInit control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void tmrInit_Tick(object sender, EventArgs e)
        {
            // This is a one-shot timer: OnInit runs once, after the message loop has started, so
            // overrides can do work after construction.
            tmrInit.Enabled = false;
            OnInit();
        }

        /// <summary>
        ///OnInit callback
        /// </summary>
        protected virtual void OnInit()
        {

        }

        /// <summary>
        /// OnInfo button click callback
        /// </summary>
        protected virtual void OnInfoButtonClick()
        {

        }

        /// <summary>
        /// Handles the ItemClick event of the lblInfo control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ItemClickEventArgs"/> instance containing the event data.</param>
        private void lblInfo_ItemClick(object sender, ItemClickEventArgs e)
        {
            OnInfoButtonClick();
        }

        /// <summary>
        /// Expression editor view mode
        /// </summary>
        public enum ExpressionEditorViewMode
        {
            /// <summary>
            /// Expression editor
            /// </summary>
            ExpressionEditor,

            /// <summary>
            /// Sql editor (query mode)
            /// </summary>
            SQLEditor
        }
    }


}
