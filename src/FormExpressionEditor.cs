/*
 * A dialog for editing text that is either evaluated as an expression by ExpressionParser or
 * treated as SQL, whose variables are replaced and run against a connection built from a
 * DataSource. The view mode sets captions, panels and menu items through RefreshViewMode and the
 * Update*Visibility helpers. Query files and data sources are listed as check items in two
 * submenus, and both submenus use Item_ItemClick. That handler either loads a query together with
 * its ".propertyBag" file or opens a connection. The current property bag supplies variable values
 * through GetExpressionDictionary. When a list of bags is set, the data navigator position decides
 * which bag is current.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using DevExpress.Data;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Base;
using ISDA.Data.Common;
using System.Data;


namespace Belveza.Parsers.Expressions.UI
{
    public partial class FormExpressionEditor : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Selects between evaluating expressions and editing or running SQL. Setting it through
        /// ViewMode applies the change to the UI right away.
        /// </summary>
        public enum ExpressionEditorViewMode
        {
            ExpressionEditor,
            SQLEditor
        }


        #region fields
        /// <summary>
        /// Static, so every instance of the form shares it. FillTreeView turns each group into tree
        /// nodes. GetExpressionDictionary reads their sample values when the current bag has no
        /// properties.
        /// </summary>
        private static ExpressionGroupCollection m_expressionGroups = new ExpressionGroupCollection();

        /// <summary>
        /// Full path of the query that was loaded or created, or null before either happens. miSave
        /// asks for a new query name while it is null.
        /// </summary>
        private string m_activeQueryFile = null;

        /// <summary>
        /// Owned by the form: ConnectToDataSource disposes the previous connection before it builds
        /// the next one.
        /// </summary>
        private IDbConnection m_activeConnection;

        /// <summary>
        /// Assigned only after ConnectionBuilder.Build succeeds, and cleared with the connection it
        /// belongs to. TestSQL treats null as "not connected yet" and tries the first listed data
        /// source.
        /// </summary>
        private DataSource m_activeDataSource;

        /// <summary>
        /// The bag whose Properties are bound to the property grid and turned into variable values
        /// for Test and Parse.
        /// </summary>
        private ExpressionPropertyBag m_propertyBag;

        /// <summary>
        /// The list behind the data navigator. The navigator position selects which entry becomes
        /// PropertyBag.
        /// </summary>
        private IList<ExpressionPropertyBag> m_propertyBags;

        private ExpressionParser m_expressionParser;

        private string m_expressionDir = null;
        private string m_dataSourcesDir = null;
        /// <summary>
        /// When this is empty, Item_ItemClick and miSave use m_expressionDir for the ".propertyBag"
        /// file.
        /// </summary>
        private string m_propertyBagsDir = null; // by default, property bags are stored together with the query files (in the same dir)
        /// <summary>
        /// After construction, only CreateNewQuery reads this, to choose between a one-entry bag
        /// collection and a single bag.
        /// </summary>
        private bool m_multiplePropertyBagsDefault = false; // whether this form is initialized with multiple property bags, one per query file, typically
        private ExpressionEditorViewMode m_viewMode;
        /// <summary>
        /// CreateNewQuery appends this when the name lacks it, ignoring case. For example, "orders"
        /// becomes "orders.sql", while "Orders.SQL" is kept as typed.
        /// </summary>
        private const string SqlQueryExtension = ".sql";

        /// <summary>
        /// Set by the user through miToggleExpressionTree. It only has a visible effect in
        /// expression mode.
        /// </summary>
        private bool m_expressionTreeVisible = true;
        #endregion

        public string ActiveQueryFile
        {
            get { return m_activeQueryFile; }
        }

        public IDbConnection ActiveConnection
        {
            get { return m_activeConnection; }
        }

        public DataSource ActiveDataSource
        {
            get { return m_activeDataSource; }
        }

        /// <summary>
        /// The setter only stores the flag. Bags that already exist are left as they are, and only
        /// later CreateNewQuery calls follow the new value.
        /// </summary>
        public bool MultiplePropertyBagsDefault
        {
            get => m_multiplePropertyBagsDefault;
            set => m_multiplePropertyBagsDefault = value;
        }


        /// <summary>
        /// Assigning the mode immediately re-applies captions, panels and menu visibility.
        /// </summary>
        public ExpressionEditorViewMode ViewMode
        {
            get => m_viewMode;
            set
            {
                m_viewMode = value;
                this.RefreshViewMode();
            }
        }

        public FormExpressionEditor(ExpressionEditorViewMode viewMode = ExpressionEditorViewMode.ExpressionEditor, bool multiplePropertyBagsDefault = false)
        {
            this.InitializeComponent();
            // The handler checks the mode on every change, so it does nothing in expression mode.
            // In SQL mode, Save stays enabled while there is text or an active file, so an emptied
            // editor can still be written over an existing query.
            this.txtEditor.TextChanged += (object sender, EventArgs e) =>
                                          {
                                              if (m_viewMode == ExpressionEditorViewMode.SQLEditor)
                                              {
                                                  this.miSave.Enabled = !string.IsNullOrWhiteSpace(this.txtEditor.Text) || !string.IsNullOrEmpty(m_activeQueryFile);
                                              }
                                          };
            // The fields are set directly instead of through ViewMode, so RefreshViewMode runs
            // once at the end, after the bags are in place.
            this.m_viewMode = viewMode;
            this.m_multiplePropertyBagsDefault = multiplePropertyBagsDefault;

            if (!m_multiplePropertyBagsDefault)
            {
                // In single-bag mode the grid is bound directly. The navigator stays hidden, as
                // the designer left it.
                this.PropertyBag = new ExpressionPropertyBag();
            }
            else
            {
                // The list is assigned while it is still empty, so the setter's position check
                // selects nothing. The bag is then added to the already-bound list.
                PropertyBags = new BindingList<ExpressionPropertyBag>();
                PropertyBags.Add(new ExpressionPropertyBag());
            }
            this.RefreshViewMode();
        }


        /// <summary>
        /// Creates the parser on first use and reuses it afterwards. A parser assigned through the
        /// ExpressionParser property is used instead, and assigning null makes the next call create
        /// a fresh one.
        /// </summary>
        protected ExpressionParser GetExpressionParser()
        {
            return this.m_expressionParser ?? (this.m_expressionParser = new ExpressionParser());
        }

        /// <summary>
        /// Called from the constructor and the ViewMode setter. It applies the mode to window and
        /// menu captions, the data panel, Save's enabled state and the three visibility helpers.
        /// </summary>
        protected void RefreshViewMode()
        {
            bool isSQLEditor = m_viewMode == ExpressionEditorViewMode.SQLEditor;

            this.miExpressionItems.Caption = isSQLEditor ? "Queries" : "Expressions";
            this.Text = isSQLEditor ? "SQL query editor" : "Expression editor";

            if (isSQLEditor)
            { // Data view should be visible
                if (this.dpDataView.Visibility == DockVisibility.Hidden)
                {
                    this.dpDataView.Show();
                }
            }
            else { this.dpDataView.Hide(); }
            if (isSQLEditor)
            { // Save should be enabled
                this.miSave.Enabled = !string.IsNullOrWhiteSpace(this.txtEditor.Text) || !string.IsNullOrEmpty(this.m_activeQueryFile);
            }
            if (isSQLEditor)
            { // We need assemblies for ADO Providers
                // Runs each time SQL mode is applied, so provider assemblies are loaded before any
                // connection can be built.
                DBProviderTypeRegistry.LoadExternalAssemblies();
            }

            // Cannot remove/insert rows in data navigator, for now ...
            // Only expression mode hides these buttons. Switching back to SQL mode shows them
            // again.
            this.dataNavigator1.Buttons.Remove.Visible = isSQLEditor;
            this.dataNavigator1.Buttons.Append.Visible = isSQLEditor;

            // All three helpers read m_viewMode, so they must run after it has been assigned.
            this.UpdateNewQueryVisibility();
            this.UpdateParseVisibility();
            this.UpdateExpressionTreeVisibility();
        }

        /// <summary>
        /// Menu visibility is reset to Never first, so a null, empty or missing directory hides the
        /// data-source menu. An existing directory also renames the query menu to "Queries"
        /// whatever the view mode is.
        /// </summary>
        [Browsable(false)]
        public string DataSourcesDir
        {
            get => m_dataSourcesDir;
            set
            {
                m_dataSourcesDir = value;
                this.miDataSources.Visibility = BarItemVisibility.Never;
                if (!string.IsNullOrEmpty(value))
                {
                    if (System.IO.Directory.Exists(value))
                    {
                        this.miDataSources.Visibility = BarItemVisibility.Always;
                        this.miExpressionItems.Caption = "Queries";
                        this.DataSourceList = DataSource.FromDir(value, "*.*");
                    }
                }
            }
        }

        [Browsable(false)]
        public DataSourceList DataSourceList
        {
            // Set-only. Null hides the submenu. Existing links are cleared first, so assigning
            // again replaces the entries instead of adding to them.
            set
            {
                if (value != null)
                {
                    this.miDataSources.Visibility = BarItemVisibility.Always;
                    if (this.miDataSources.ItemLinks.Count > 0)
                    {
                        this.miDataSources.ItemLinks.Clear();
                    }
                    foreach (DataSource item in value)
                    {
                        BarCheckItem barItem = new BarCheckItem();
                        // The caption is the data source's ToString without its folder and
                        // extension. For example, "conn\prod.xml" is shown as "prod".
                        barItem.Caption = System.IO.Path.GetFileNameWithoutExtension(item.ToString());
                        // The Tag holds the DataSource, which lets Item_ItemClick tell these
                        // entries apart from query files, whose Tag is a FileInfo.
                        barItem.Tag = item;
                        barItem.ItemClick += this.Item_ItemClick;
                        this.miDataSources.AddItem(barItem);
                    }
                }
                else
                {
                    this.miDataSources.Visibility = BarItemVisibility.Never;
                }
            }
        }

        [Browsable(false)]
        public string ExpressionDir
        {
            get => m_expressionDir;
            // Rebuilds the query submenu with nothing checked and updates whether New query is
            // offered.
            set
            {
                m_expressionDir = value;
                this.RefreshExpressionItems();
                this.UpdateNewQueryVisibility();
            }
        }

        /// <summary>
        /// A non-empty value is created on disk if it does not exist. Null or empty makes bag files
        /// go into the query directory instead.
        /// </summary>
        public string PropertyBagsDir
        {
            get => m_propertyBagsDir;
            set
            {
                m_propertyBagsDir = value;
                if (!string.IsNullOrEmpty(value))
                {
                    if (!System.IO.Directory.Exists(value))
                    {
                        System.IO.Directory.CreateDirectory(value);
                    }
                }
            }
        }

        /// <summary>
        /// Handles clicks from both submenus. The type of the item's Tag decides whether a query is
        /// loaded or a connection is opened.
        /// </summary>
        private void Item_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (e.Item is BarCheckItem item)
            {
                if (item.Tag is System.IO.FileInfo file)
                {
                    if (file.Exists)
                    {
                        string propertyBagsDir = this.m_propertyBagsDir;
                        string noExtFilename = System.IO.Path.GetFileNameWithoutExtension(file.Name);
                        if (string.IsNullOrEmpty(propertyBagsDir))
                        {
                            propertyBagsDir = this.m_expressionDir;
                        }
                        // For example, query "C:\q\orders.sql" with no bag directory set gives
                        // "C:\q\orders.propertyBag".
                        string propertyBagFilename = System.IO.Path.Combine(propertyBagsDir, noExtFilename + ".propertyBag");
                        try
                        {
                            // A missing bag file is raised as an exception on purpose, so that it
                            // goes through the same fallback as an unreadable file.
                            if (System.IO.File.Exists(propertyBagFilename))
                            {
                                this.PropertyBags = ExpressionPropertyBagCollection.FromFile(propertyBagFilename);
                            }
                            else
                            {
                                throw new System.IO.FileNotFoundException("Cannot find file: " + propertyBagFilename);
                            }
                        }
                        catch (Exception err)
                        {
                            // After any load failure, the navigator gets a new list with one empty
                            // bag to edit. A bag file that exists but cannot be read is reported,
                            // and its list is a BindingList, which Save does not write, so the
                            // file is kept.
                            bool unreadable = System.IO.File.Exists(propertyBagFilename);
                            if (unreadable)
                            {
                                XtraMessageBox.Show("Error loading property bag file: " + err.Message, "PROBLEM", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                            this.PropertyBags = unreadable ? (IList<ExpressionPropertyBag>)new BindingList<ExpressionPropertyBag>() : new ExpressionPropertyBagCollection();
                            PropertyBags.Add(new ExpressionPropertyBag());
                        }
                        // The text is read as UTF-8. Replacing it fires TextChanged, which
                        // re-evaluates Save in SQL mode.
                        this.txtEditor.Text = System.IO.File.ReadAllText(file.FullName, System.Text.Encoding.UTF8);
                        item.Checked = true;
                        this.m_activeQueryFile = file.FullName;
                        this.lblValue.Caption = this.m_activeQueryFile;
                        this.miSave.Enabled = true;
                    }
                }
                else if (item.Tag is DataSource ds)
                {
                    // The check mark shows whether the connection succeeded. On failure the
                    // exception is kept on lblProblem instead.
                    item.Checked = this.ConnectToDataSource(ds);
                }
                // Only siblings in the clicked submenu are unchecked, so one query and one data
                // source can both stay checked.
                foreach (BarItemLink innerItem in (e.Link.OwnerItem as BarSubItem).ItemLinks)
                {
                    if (innerItem.Item is BarCheckItem && !innerItem.Item.Equals(item)) { (innerItem.Item as BarCheckItem).Checked = false; }
                }
            }
        }

        /// <summary>
        /// Lists every file in the query directory except ".propertyBag" files, sorted by name.
        /// selectedQueryFile checks the entry whose full path matches it, ignoring case. The
        /// submenu becomes visible only after the loop has added at least one file, so an exception
        /// while listing leaves it hidden.
        /// </summary>
        private void RefreshExpressionItems(string selectedQueryFile = null)
        {
            this.miExpressionItems.Visibility = BarItemVisibility.Never;
            if (this.miExpressionItems.ItemLinks.Count > 0)
            {
                this.miExpressionItems.ItemLinks.Clear();
            }
            try
            {
                bool addedOne = false;
                if (!string.IsNullOrEmpty(this.m_expressionDir))
                {
                    if (System.IO.Directory.Exists(this.m_expressionDir))
                    {
                        // No extension filter is applied here, so any file that is not a bag file
                        // appears as a query, not only ".sql" files.
                        foreach (System.IO.FileInfo file in new System.IO.DirectoryInfo(this.m_expressionDir).GetFiles()
                                                                                                             .Where(i => !string.Equals(i.Extension, ".propertyBag", StringComparison.OrdinalIgnoreCase))
                                                                                                             .OrderBy(i => i.Name))
                        {
                            addedOne = true;
                            BarCheckItem item = new BarCheckItem();
                            item.Caption = System.IO.Path.GetFileNameWithoutExtension(file.Name);
                            item.Tag = file;
                            item.Checked = !string.IsNullOrEmpty(selectedQueryFile) && string.Equals(file.FullName, selectedQueryFile, StringComparison.OrdinalIgnoreCase);
                            item.ItemClick += this.Item_ItemClick;
                            this.miExpressionItems.AddItem(item);
                        }
                    }
                }
                if (addedOne)
                {
                    this.miExpressionItems.Visibility = BarItemVisibility.Always;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Uses the same directory test that CreateNewQuery repeats before it asks for a name.
        /// </summary>
        private void UpdateNewQueryVisibility()
        {
            bool isSQLEditor = this.m_viewMode == ExpressionEditorViewMode.SQLEditor;
            bool hasExpressionDir = !string.IsNullOrWhiteSpace(this.m_expressionDir) && System.IO.Directory.Exists(this.m_expressionDir);
            this.miNewQuery.Visibility = isSQLEditor && hasExpressionDir ? BarItemVisibility.Always : BarItemVisibility.Never;
        }


        private void UpdateParseVisibility()
        {
            // Parse only shows the substituted SQL, so it is offered only in SQL mode.
            this.miParseExpression.Visibility = this.m_viewMode == ExpressionEditorViewMode.SQLEditor ? BarItemVisibility.Always : BarItemVisibility.Never;
        }

        private void UpdateExpressionTreeVisibility()
        {
            bool isExpressionEditor = this.m_viewMode == ExpressionEditorViewMode.ExpressionEditor;
            this.miToggleExpressionTree.Visibility = isExpressionEditor ? BarItemVisibility.Always : BarItemVisibility.Never;
            // The tree panel shows only in expression mode while the user has not hidden it. The
            // caption follows the flag even while the toggle itself is hidden.
            this.dpExpressions.Visibility = isExpressionEditor && this.m_expressionTreeVisible ? DockVisibility.Visible : DockVisibility.Hidden;
            this.miToggleExpressionTree.Caption = this.m_expressionTreeVisible ? "Hide functions" : "Show functions";
        }

        /// <summary>
        /// Returns true only after ConnectionBuilder.Build returns. The old connection and its
        /// data source are let go before the new one is built, so when Build throws, no data
        /// source is active, and the exception is stored in lblProblem.Tag for
        /// lblProblem_ItemClick.
        /// </summary>
        protected bool ConnectToDataSource(DataSource ds)
        {
            bool connected = false;
            try
            {
                if (m_activeConnection != null)
                {
                    m_activeConnection.Dispose();
                    this.m_activeConnection = null;
                    this.m_activeDataSource = null;
                }
                this.m_activeConnection = ConnectionBuilder.Build(ds);
                this.m_activeDataSource = ds;
                connected = true; // success
                this.lblProblem.Visibility = BarItemVisibility.Never;
                this.lblDataSource.Visibility = BarItemVisibility.Always;
                this.lblDataSource.Caption = ds.ToString();
            }
            catch (Exception e)
            {
                this.lblProblem.Visibility = BarItemVisibility.Always;
                this.lblDataSource.Visibility = BarItemVisibility.Never;
                this.lblProblem.Tag = e;
            }
            return connected;
        }

        /// <summary>
        /// Static and shared by every form instance. A replacement shows up in the next
        /// FillTreeView and GetExpressionDictionary of any instance.
        /// </summary>
        public static ExpressionGroupCollection ExpressionGroups
        {
            get => m_expressionGroups;
            set => m_expressionGroups = value;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ExpressionParser ExpressionParser
        {
            // Returns the stored field, which is null until GetExpressionParser has run or a
            // parser has been assigned.
            get => m_expressionParser;
            set => m_expressionParser = value;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ExpressionPropertyBag PropertyBag
        {
            get => m_propertyBag;
            // A non-null bag binds its Properties to the grid and enables it. Null unbinds the
            // grid and disables it.
            set
            {
                m_propertyBag = value;
                if (value != null)
                {
                    this.gcPropertyBag.DataSource = this.m_propertyBag.Properties;
                    this.gcPropertyBag.Enabled = true;
                }
                else
                {
                    this.gcPropertyBag.DataSource = null;
                    this.gcPropertyBag.Enabled = false;
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IList<ExpressionPropertyBag> PropertyBags
        {
            get => m_propertyBags;
            // A non-null list shows the navigator and immediately makes the entry at the current
            // position the PropertyBag. Null hides the navigator but leaves PropertyBag as it was.
            set
            {
                this.m_propertyBags = value;
                if (value != null)
                {
                    this.dataNavigator1.Visible = true;
                    this.dataNavigator1.DataSource = value;
                    this.dataNavigator1_PositionChanged(this.dataNavigator1, new EventArgs());
                }
                else
                {
                    this.dataNavigator1.Visible = false;
                    this.dataNavigator1.DataSource = null;
                }
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // The tree is built when the form is shown, so groups and a parser assigned before
            // showing are included.
            this.FillTreeView();
        }

        /// <summary>
        /// The setter converts line endings to CRLF for the memo. For example, "a\nb" and "a\rb"
        /// both become "a\r\nb". Text that already contains any "\r\n" is left untouched. The
        /// getter returns the text as it stands.
        /// </summary>
        public string ExpressionText
        {
            get => this.txtEditor.Text;
            set
            {
                string toParse = value;
                if (!string.IsNullOrEmpty(toParse))
                {
                    if (toParse.Contains('\n') && !toParse.Contains("\r\n"))
                    {
                        toParse = toParse.Replace("\n", "\r\n");
                    }
                    else if (toParse.Contains('\r') && !toParse.Contains("\r\n"))
                    {
                        toParse = toParse.Replace("\r", "\r\n");
                    }
                }
                this.txtEditor.Text = toParse;
            }
        }

        /// <summary>
        /// Overrides can set cancel to true, which makes FillTreeView return before it clears the
        /// tree, so any existing nodes stay.
        /// </summary>
        protected virtual void OnBeforeFillTreeView(ref bool cancel)
        {
        }

        /// <summary>
        /// Rebuilds the tree from scratch. It creates a root, then a "Functions" node with one
        /// child per parser group and a leaf per function, then one node per expression group
        /// beside "Functions".
        /// </summary>
        protected void FillTreeView()
        {
            bool cancel = false;
            this.OnBeforeFillTreeView(ref cancel);
            if (cancel)
            {
                return;
            }
            this.tvExpressions.Nodes.Clear();
            TreeNode node = this.tvExpressions.Nodes.Add("Expression Explorer");
            TreeNode nodeFunctions = node.Nodes.Add("Functions");
            ExpressionParser expParser = this.GetExpressionParser();
            string[] grps = expParser.Functions.GetGroupNames();
            foreach (string grp in grps)
            {
                TreeNode grpNode = nodeFunctions.Nodes.Add(grp);
                string[] funcs = expParser.Functions.GetFunctionNames(grp);
                for (int i = 0; i < funcs.Length; i++)
                {
                    TreeNode fcNode = new TreeNode(funcs[i]);
                    // The function object on the Tag is what double-click inserts and what
                    // AfterSelect shows in the status bar.
                    fcNode.Tag = expParser.Functions[funcs[i]];
                    grpNode.Nodes.Add(fcNode);
                }
            }
            foreach (ExpressionGroup group in m_expressionGroups)
            {
                this.addExpressionGroup(group);
            }
            node.Expand();
            nodeFunctions.Expand();
        }

        /// <summary>
        /// Requires FillTreeView to have created the root at index 0. A root child with the same
        /// caption is reused and emptied, so adding a group again replaces its items. Because
        /// "Functions" is among those children, a group with that caption replaces the function
        /// list.
        /// </summary>
        protected void addExpressionGroup(ExpressionGroup group)
        {
            TreeNode rootNode = this.tvExpressions.Nodes[0];
            TreeNode groupNode = null;
            foreach (TreeNode node in rootNode.Nodes)
            {
                if (node.Text.CompareTo(group.Caption) == 0)
                {
                    groupNode = node;
                    groupNode.Nodes.Clear();
                    break;
                }
            }
            if (groupNode == null)
            {
                groupNode = rootNode.Nodes.Add(group.Caption);
            }
            foreach (ExpressionItem item in group.Items)
            {
                TreeNode infoNode = new TreeNode(item.Caption);
                infoNode.ToolTipText = item.ToString();
                infoNode.Tag = item;
                groupNode.Nodes.Add(infoNode);
                this.addSubItems(item, infoNode);
            }
        }

        /// <summary>
        /// Recurses once per level of SubItems, so the tree depth matches the item nesting.
        /// </summary>
        private void addSubItems(ExpressionItem parentItem, TreeNode parentNode)
        {
            foreach (ExpressionItem item in parentItem.SubItems)
            {
                TreeNode infoNode = new TreeNode(item.Caption);
                infoNode.ToolTipText = item.ToString();
                infoNode.Tag = item;
                parentNode.Nodes.Add(infoNode);
                this.addSubItems(item, infoNode);
            }
        }

        /// <summary>
        /// Appends at the end of the text, not at the caret, then moves the caret to the end. A
        /// function inserts its ToString and an item inserts its Caption. Group and root nodes
        /// insert nothing.
        /// </summary>
        private void tvExpressions_DoubleClick(object sender, EventArgs e)
        {
            TreeView tree = (TreeView)sender;
            TreeNode node = tree.SelectedNode;
            if (node == null)
            {
                return;
            }
            string text = string.Empty;
            if (node.Tag is ExpressionFunction)
            {
                text = (node.Tag as ExpressionFunction).ToString();
            }
            else if (node.Tag is ExpressionItem)
            {
                text = (node.Tag as ExpressionItem).Caption;
            }
            if (text != string.Empty)
            {
                this.txtEditor.Text += text;
                this.txtEditor.SelectionStart = this.txtEditor.Text.Length;
                this.txtEditor.Select();
            }
        }

        private void tvExpressions_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
        }

        /// <summary>
        /// In SQL mode, if no file is active yet, it asks for a name through CreateNewQuery,
        /// keeping the current text. It then writes the query text and the bag collection. In
        /// expression mode it accepts the dialog.
        /// </summary>
        private void miSave_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (this.m_viewMode == ExpressionEditorViewMode.SQLEditor)
            {
                if (string.IsNullOrEmpty(this.m_activeQueryFile))
                {
                    if (!this.CreateNewQuery(clearEditor: false))
                    {
                        return;
                    }
                }
                // Checked again because CreateNewQuery sets m_activeQueryFile only on success.
                if (!string.IsNullOrEmpty(this.m_activeQueryFile))
                {
                    try
                    {
                        string propertyBagsDir = this.m_propertyBagsDir;
                        string noExtFilename = System.IO.Path.GetFileNameWithoutExtension(this.m_activeQueryFile);
                        if (string.IsNullOrEmpty(propertyBagsDir))
                        {
                            propertyBagsDir = this.m_expressionDir;
                        }
                        if (!System.IO.Directory.Exists(propertyBagsDir))
                        {
                            System.IO.Directory.CreateDirectory(propertyBagsDir);
                        }
                        string propertyBagFilename = System.IO.Path.Combine(propertyBagsDir, noExtFilename + ".propertyBag");
                        System.IO.File.WriteAllText(this.m_activeQueryFile, this.txtEditor.Text, System.Text.Encoding.UTF8);
                        // The pending grid edit is committed first, so the value being typed is
                        // included in the saved bags.
                        if (this.gvPropertyBag.IsEditing)
                        {
                            this.gvPropertyBag.CloseEditor();
                        }
                        // Bags are written only when the list is an
                        // ExpressionPropertyBagCollection. A single bag, or a BindingList made by
                        // the constructor or for an unreadable bag file, is not written.
                        if (this.PropertyBags is ExpressionPropertyBagCollection col)
                        {
                            col.Save(propertyBagFilename);
                        }
                    }
                    catch (Exception err)
                    {
                        XtraMessageBox.Show("Error saving query file: " + err.Message, "PROBLEM", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
            else
            {
                // Hides the form instead of closing it, so the form and its ExpressionText stay
                // available with DialogResult OK.
                this.DialogResult = DialogResult.OK;
                this.Hide();
            }
        }

        private void miClose_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Hide();
        }

        private void tmrFocus_Tick(object sender, EventArgs e)
        {
            // The designer enables this 20 ms timer at startup. Disabling it on the first tick
            // moves focus to the editor only once.
            this.tmrFocus.Enabled = false;
            this.txtEditor.Focus();
        }

        /// <summary>
        /// Shows the selected function or item in the status bar and clears it for other nodes.
        /// </summary>
        private void tvExpressions_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (e.Node.Tag is ExpressionFunction)
            {
                this.lblValue.Caption = (e.Node.Tag as ExpressionFunction).ToString();
            }
            else if (e.Node.Tag is ExpressionItem)
            {
                this.lblValue.Caption = (e.Node.Tag as ExpressionItem).ToString();
            }
            else
            {
                this.lblValue.Caption = string.Empty;
            }
        }

        /// <summary>
        /// Virtual, so a subclass can replace what Test does. By default it runs TestSQL or
        /// TestExpression depending on the mode.
        /// </summary>
        protected virtual void OnTestButtonClick()
        {
            if (this.m_viewMode == ExpressionEditorViewMode.SQLEditor)
            {
                this.TestSQL();
            }
            else
            {
                this.TestExpression();
            }
        }

        /// <summary>
        /// Commits a pending grid edit only while the grid is visible. Values come from the current
        /// bag when it has at least one property. Otherwise they come from the sample values of the
        /// top-level items of all shared groups, ignoring sub-items. A later duplicate name
        /// overwrites an earlier one; for example, "x"=1 followed by "x"=2 gives x=2.
        /// </summary>
        protected ExpressionDictionary GetExpressionDictionary()
        {
            ExpressionDictionary dict = new ExpressionDictionary();
            if (this.gcPropertyBag.Visible)
            { // close pending edit
                if (this.gvPropertyBag.IsEditing) { this.gvPropertyBag.CloseEditor(); this.gvPropertyBag.UpdateCurrentRow(); }
            }
            if (this.PropertyBag != null && this.PropertyBag.Properties.Count > 0)
            {
                foreach (ExpressionProperty prop in this.PropertyBag.Properties)
                {
                    if (dict.ContainsKey(prop.Name))
                    {
                        dict[prop.Name] = prop.Value;
                    }
                    else
                    {
                        dict.Add(prop.Name, prop.Value);
                    }
                }
            }
            else
            {
                foreach (ExpressionGroup group in m_expressionGroups)
                {
                    foreach (ExpressionItem item in group.Items)
                    {
                        if (dict.ContainsKey(item.Caption))
                        {
                            dict[item.Caption] = item.SampleValue;
                        }
                        else
                        {
                            dict.Add(item.Caption, item.SampleValue);
                        }
                    }
                }
            }
            return dict;
        }

        protected void TestSQL()
        {
            ExpressionDictionary dict = this.GetExpressionDictionary();
            // The statistics are hidden before anything else, so a failed or cancelled run shows
            // none from an earlier run.
            this.lblItemCount.Visibility = BarItemVisibility.Never;
            this.lblTimePassed.Visibility = BarItemVisibility.Never;
            if (string.IsNullOrEmpty(this.txtEditor.Text))
            {
                XtraMessageBox.Show("No SQL has been entered", "PROBLEM", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (this.m_activeDataSource == null)
            { // attempt to connect using first connection
                // Without a chosen data source, the first entry in the menu is tried, and the
                // method stops if that connection fails.
                if (this.miDataSources.ItemLinks.Count > 0)
                {
                    BarCheckItem item = this.miDataSources.ItemLinks[0].Item as BarCheckItem;
                    DataSource ds = this.miDataSources.ItemLinks[0].Item.Tag as DataSource;
                    // When the first entry's Tag is not a DataSource, no connection is attempted
                    // and the method falls through to the "No connection" message.
                    if (ds != null && !this.ConnectToDataSource(ds)) { return; } // no use in continuing
                    item.Checked = true;
                }
            }

            if (this.m_activeDataSource != null)
            { // attempt to execute this query
                Stopwatch sw = new Stopwatch();
                // Timing starts before variable replacement, so the measured time covers
                // replacement, the query and binding the grid.
                sw.Start();
                string parsedQuery = ExpressionParser.ReplaceVariables(this.txtEditor.Text, dict);
                try
                {
                    DataTable t = this.m_activeConnection.GetDataTable(parsedQuery, requirePrimaryKeys: false);
                    // The columns are cleared so that the view builds them from the new table
                    // instead of keeping the previous query's columns.
                    this.gvData.Columns.Clear();
                    this.gcData.DataSource = t;
                    this.dpDataView.Show();
                    sw.Stop();
                    this.lblItemCount.Caption = t.Rows.Count + " record(s)"; this.lblItemCount.Visibility = BarItemVisibility.Always;
                    // The time is rounded to milliseconds. For example, 1.23456 s is shown as
                    // "1.235 secs".
                    this.lblTimePassed.Caption = Math.Round(sw.Elapsed.TotalSeconds, 3) + " secs"; this.lblTimePassed.Visibility = BarItemVisibility.Always;
                }
                catch (Exception err)
                {
                    // On failure the property bag panel is brought forward before the message is
                    // shown.
                    this.dpPropertyBag.Show();
                    XtraMessageBox.Show("Error running SQL: " + err.Message, "PROBLEM", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            else
            {
                XtraMessageBox.Show("No connection to a data source", "PROBLEM", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Uses the same dictionary and replacement as TestSQL but only displays the resulting
        /// text, without needing a connection.
        /// </summary>
        protected void ParseSQL()
        {
            if (string.IsNullOrWhiteSpace(this.txtEditor.Text))
            {
                XtraMessageBox.Show("No SQL has been entered", "PROBLEM", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            try
            {
                ExpressionDictionary dict = this.GetExpressionDictionary();
                XtraMessageBox.Show(ExpressionParser.ReplaceVariables(this.txtEditor.Text, dict), "Parsed query", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception err)
            {
                XtraMessageBox.Show("Error while parsing SQL: " + err.Message, "PROBLEM", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        protected void TestExpression()
        {
            ExpressionParser expParser = this.GetExpressionParser();
            ExpressionDictionary dict = this.GetExpressionDictionary();
            try
            {
                string[] missingParameters = null;
                string[] missingFunctions = null;
                // The static check runs before Eval. When it fails, only the missing parameter
                // names are listed in the message.
                if (ExpressionParser.CheckExpression(this.txtEditor.Text, out missingParameters, out missingFunctions))
                {
                    object result = expParser.Eval(this.txtEditor.Text, dict);
                    string resultString = null;
                    if (result == null)
                    {
                        resultString = "<NullValue>";
                    }
                    else
                    {
                        // Shows the value together with its runtime type name. For example, an
                        // integer 3 appears as "3 (Int32)".
                        resultString = Convert.ToString(result) + " (" + result.GetType().Name + ")";
                    }
                    XtraMessageBox.Show(string.Format("Expression is ok: {0}", resultString), "INFO", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    XtraMessageBox.Show(string.Format("Error while checking expression:\r\n{0}", String.Join("\r\n", missingParameters)), "PROBLEM", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception err)
            {
                XtraMessageBox.Show(string.Format("Error while parsing expression: {0}", err.Message), "PROBLEM", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Shows the exception that ConnectToDataSource stored on the label's Tag.
        /// </summary>
        private void lblProblem_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (this.lblProblem.Tag != null)
            {
                XtraMessageBox.Show("Error while accessing data service:\r\n\r\n" + (this.lblProblem.Tag as Exception).Message, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        private void miTestExpression_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.OnTestButtonClick();
        }

        private void dataNavigator1_CursorChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Only a position inside the list changes PropertyBag. Any other position, such as -1 for
        /// an empty list, keeps the previous bag bound.
        /// </summary>
        private void dataNavigator1_PositionChanged(object sender, EventArgs e)
        {
            if (this.PropertyBags != null)
            {
                if (this.dataNavigator1.Position >= 0 && this.dataNavigator1.Position < PropertyBags.Count)
                {
                    this.PropertyBag = PropertyBags[this.dataNavigator1.Position];
                }
            }
        }

        /// <summary>
        /// Fills the unbound Type column from each row's value. Null shows "&lt;Null&gt;", other
        /// values show the type's full name, and strings also show their length. For example, "abc"
        /// shows "System.String (3)".
        /// </summary>
        private void gvPropertyBag_CustomUnboundColumnData(object sender, CustomColumnDataEventArgs e)
        {
            ExpressionProperty prop = e.Row as ExpressionProperty;
            if (e.IsGetData)
            {
                if (prop.Value == null)
                {
                    e.Value = "<Null>";
                    return;
                }
                e.Value = prop.Value.GetType().FullName;
                if (prop.Value is string)
                {
                    e.Value = e.Value?.ToString() + " (" + (prop.Value as string).Length.ToString() + ")";
                }
            }
        }

        /// <summary>
        /// Opens FormObjectInput with the cell's current value. Only an OK result writes the edited
        /// value back into the active cell editor.
        /// </summary>
        private void txtEditObject_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            object val = this.gvPropertyBag.ActiveEditor.EditValue;
            using (FormObjectInput detailForm = new FormObjectInput())
            {
                detailForm.Value = val;
                if (detailForm.ShowDialog() == DialogResult.OK)
                {
                    this.gvPropertyBag.ActiveEditor.EditValue = detailForm.Value;
                }
            }
        }

        private void tmrInit_Tick(object sender, EventArgs e)
        {
            // The designer enables this timer with its default interval. It disables itself, so
            // OnInit runs once after the form starts processing messages.
            this.tmrInit.Enabled = false;
            this.OnInit();
        }

        /// <summary>
        /// Empty by default. Overrides run once, shortly after the form starts.
        /// </summary>
        protected virtual void OnInit()
        {
        }

        protected virtual void OnInfoButtonClick()
        {
        }

        private void lblInfo_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.OnInfoButtonClick();
        }

        private void miToggleExpressionTree_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Flips the user's choice, then re-applies the panel visibility and the button
            // caption.
            this.m_expressionTreeVisible = !this.m_expressionTreeVisible;
            this.UpdateExpressionTreeVisibility();
        }

        private void miParseExpression_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.ParseSQL();
        }

        private void miNewQuery_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.CreateNewQuery(clearEditor: true);
        }

        /// <summary>
        /// Returns false on every rejection so that miSave stops: no directory, a cancelled input
        /// box (null), a blank name, invalid characters, or an existing file. For example, "
        /// Orders " becomes "Orders.sql" in the query directory. An existing file is never
        /// overwritten.
        /// </summary>
        private bool CreateNewQuery(bool clearEditor)
        {
            if (string.IsNullOrWhiteSpace(this.m_expressionDir) || !System.IO.Directory.Exists(this.m_expressionDir))
            {
                XtraMessageBox.Show("No query directory has been specified.", "PROBLEM", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            string queryName = XtraInputBox.Show("Enter the new query name.", "New query", string.Empty);
            if (queryName == null)
            {
                return false;
            }
            queryName = queryName.Trim();
            if (string.IsNullOrWhiteSpace(queryName))
            {
                XtraMessageBox.Show("Please enter a query name.", "PROBLEM", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            if (queryName.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0)
            {
                XtraMessageBox.Show("The query name contains invalid file name characters.", "PROBLEM", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            if (!queryName.EndsWith(SqlQueryExtension, StringComparison.OrdinalIgnoreCase))
            {
                queryName += SqlQueryExtension;
            }

            string targetPath = System.IO.Path.Combine(this.m_expressionDir, queryName);
            if (System.IO.File.Exists(targetPath))
            {
                XtraMessageBox.Show("A query with this name already exists. Creation was cancelled.", "INFO", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }

            try
            {
                // The file is written before any form state changes, so a failed write leaves the
                // previous active query and bags in place.
                System.IO.File.WriteAllText(targetPath, clearEditor ? string.Empty : this.txtEditor.Text, System.Text.Encoding.UTF8);
                if (clearEditor)
                {
                    this.txtEditor.Text = string.Empty;
                }
                this.m_activeQueryFile = targetPath;
                this.lblValue.Caption = this.m_activeQueryFile;
                this.miSave.Enabled = true;
                // Any previous bag values are discarded. The new query starts with one empty bag,
                // in a collection when the flag chose one or a loaded query's bags are bound, else
                // as a single bag.
                if (this.m_multiplePropertyBagsDefault || this.PropertyBags != null)
                {
                    ExpressionPropertyBagCollection col = new ExpressionPropertyBagCollection();
                    col.Add(new ExpressionPropertyBag());
                    this.PropertyBags = col;
                }
                else
                {
                    this.PropertyBag = new ExpressionPropertyBag();
                }
                // The submenu is rebuilt with the new file checked.
                this.RefreshExpressionItems(targetPath);
                return true;
            }
            catch (Exception err)
            {
                XtraMessageBox.Show("Error creating query file: " + err.Message, "PROBLEM", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
        }
    }
}
