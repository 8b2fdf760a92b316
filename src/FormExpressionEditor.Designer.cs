namespace Belveza.Parsers.Expressions.UI
{
    partial class FormExpressionEditor
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormExpressionEditor));
            this.tvExpressions = new System.Windows.Forms.TreeView();
            this.txtEditor = new DevExpress.XtraEditors.MemoEdit();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.bar2 = new DevExpress.XtraBars.Bar();
            this.miSave = new DevExpress.XtraBars.BarButtonItem();
            this.miClose = new DevExpress.XtraBars.BarButtonItem();
            this.miTestExpression = new DevExpress.XtraBars.BarButtonItem();
            this.miExpressionItems = new DevExpress.XtraBars.BarSubItem();
            this.miDataSources = new DevExpress.XtraBars.BarSubItem();
            this.miNewQuery = new DevExpress.XtraBars.BarButtonItem();
            this.miToggleExpressionTree = new DevExpress.XtraBars.BarButtonItem();
            this.miParseExpression = new DevExpress.XtraBars.BarButtonItem();
            this.bar3 = new DevExpress.XtraBars.Bar();
            this.lblValue = new DevExpress.XtraBars.BarStaticItem();
            this.lblProblem = new DevExpress.XtraBars.BarStaticItem();
            this.lblDataSource = new DevExpress.XtraBars.BarStaticItem();
            this.lblItemCount = new DevExpress.XtraBars.BarStaticItem();
            this.lblTimePassed = new DevExpress.XtraBars.BarStaticItem();
            this.lblInfo = new DevExpress.XtraBars.BarStaticItem();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.dockManager1 = new DevExpress.XtraBars.Docking.DockManager(this.components);
            this.dpExpressions = new DevExpress.XtraBars.Docking.DockPanel();
            this.dockPanel2_Container = new DevExpress.XtraBars.Docking.ControlContainer();
            this.panelContainer1 = new DevExpress.XtraBars.Docking.DockPanel();
            this.dpPropertyBag = new DevExpress.XtraBars.Docking.DockPanel();
            this.dockPanel1_Container = new DevExpress.XtraBars.Docking.ControlContainer();
            this.gcPropertyBag = new DevExpress.XtraGrid.GridControl();
            this.gvPropertyBag = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gcolName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcolValue = new DevExpress.XtraGrid.Columns.GridColumn();
            this.txtEditObject = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.gcolType = new DevExpress.XtraGrid.Columns.GridColumn();
            this.dataNavigator1 = new DevExpress.XtraEditors.DataNavigator();
            this.dpDataView = new DevExpress.XtraBars.Docking.DockPanel();
            this.dockPanel3_Container = new DevExpress.XtraBars.Docking.ControlContainer();
            this.gcData = new DevExpress.XtraGrid.GridControl();
            this.gvData = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.repositoryItemButtonEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.tmrFocus = new System.Windows.Forms.Timer(this.components);
            this.tmrInit = new System.Windows.Forms.Timer(this.components);
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            ((System.ComponentModel.ISupportInitialize)(this.txtEditor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dockManager1)).BeginInit();
            this.dpExpressions.SuspendLayout();
            this.dockPanel2_Container.SuspendLayout();
            this.panelContainer1.SuspendLayout();
            this.dpPropertyBag.SuspendLayout();
            this.dockPanel1_Container.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gcPropertyBag)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvPropertyBag)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtEditObject)).BeginInit();
            this.dpDataView.SuspendLayout();
            this.dockPanel3_Container.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gcData)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvData)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEdit1)).BeginInit();
            this.SuspendLayout();
            // 
            // tvExpressions
            // 
            this.tvExpressions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvExpressions.Location = new System.Drawing.Point(0, 0);
            this.tvExpressions.Margin = new System.Windows.Forms.Padding(4);
            this.tvExpressions.Name = "tvExpressions";
            this.tvExpressions.Size = new System.Drawing.Size(193, 603);
            this.tvExpressions.TabIndex = 0;
            this.tvExpressions.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvExpressions_AfterSelect);
            this.tvExpressions.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tvExpressions_NodeMouseClick);
            this.tvExpressions.DoubleClick += new System.EventHandler(this.tvExpressions_DoubleClick);
            // 
            // txtEditor
            // 
            this.txtEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtEditor.Location = new System.Drawing.Point(200, 24);
            this.txtEditor.Margin = new System.Windows.Forms.Padding(4);
            this.txtEditor.Name = "txtEditor";
            this.txtEditor.Properties.Appearance.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtEditor.Properties.Appearance.Options.UseFont = true;
            this.txtEditor.Size = new System.Drawing.Size(851, 432);
            this.txtEditor.TabIndex = 7;
            // 
            // barManager1
            // 
            this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar2,
            this.bar3});
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.DockManager = this.dockManager1;
            this.barManager1.Form = this;
            this.barManager1.Images = this.imageList1;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.miSave,
            this.miClose,
            this.lblValue,
            this.lblProblem,
            this.miTestExpression,
            this.miExpressionItems,
            this.miDataSources,
            this.lblDataSource,
            this.lblItemCount,
            this.lblTimePassed,
            this.lblInfo,
            this.miNewQuery,
            this.miToggleExpressionTree,
            this.miParseExpression});
            this.barManager1.MainMenu = this.bar2;
            this.barManager1.MaxItemId = 16;
            this.barManager1.StatusBar = this.bar3;
            // 
            // bar2
            // 
            this.bar2.BarName = "Main menu";
            this.bar2.DockCol = 0;
            this.bar2.DockRow = 0;
            this.bar2.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar2.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.miSave),
            new DevExpress.XtraBars.LinkPersistInfo(this.miClose),
            new DevExpress.XtraBars.LinkPersistInfo(this.miTestExpression, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.miParseExpression),
            new DevExpress.XtraBars.LinkPersistInfo(this.miToggleExpressionTree),
            new DevExpress.XtraBars.LinkPersistInfo(this.miNewQuery),
            new DevExpress.XtraBars.LinkPersistInfo(this.miExpressionItems, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.miDataSources, true)});
            this.bar2.OptionsBar.MultiLine = true;
            this.bar2.OptionsBar.UseWholeRow = true;
            this.bar2.Text = "Main menu";
            // 
            // miSave
            // 
            this.miSave.Caption = "&Save";
            this.miSave.Id = 2;
            this.miSave.ImageOptions.ImageIndex = 1;
            this.miSave.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("miSave.ImageOptions.SvgImage")));
            this.miSave.Name = "miSave";
            this.miSave.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.miSave.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.miSave_ItemClick);
            // 
            // miClose
            // 
            this.miClose.Caption = "&Close";
            this.miClose.Id = 3;
            this.miClose.ImageOptions.ImageIndex = 0;
            this.miClose.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("miClose.ImageOptions.SvgImage")));
            this.miClose.Name = "miClose";
            this.miClose.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.miClose.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.miClose_ItemClick);
            // 
            // miTestExpression
            // 
            this.miTestExpression.Caption = "Test";
            this.miTestExpression.Id = 6;
            this.miTestExpression.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("miTestExpression.ImageOptions.SvgImage")));
            this.miTestExpression.Name = "miTestExpression";
            this.miTestExpression.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.miTestExpression.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.miTestExpression_ItemClick);
            // 
            // miExpressionItems
            // 
            this.miExpressionItems.Caption = "Expressions";
            this.miExpressionItems.Id = 7;
            this.miExpressionItems.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("miExpressionItems.ImageOptions.SvgImage")));
            this.miExpressionItems.Name = "miExpressionItems";
            this.miExpressionItems.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.miExpressionItems.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            // 
            // miDataSources
            // 
            this.miDataSources.Caption = "Data sources";
            this.miDataSources.Id = 8;
            this.miDataSources.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("miDataSources.ImageOptions.SvgImage")));
            this.miDataSources.Name = "miDataSources";
            this.miDataSources.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.miDataSources.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            // 
            // miNewQuery
            // 
            this.miNewQuery.Caption = "New query";
            this.miNewQuery.Id = 13;
            this.miNewQuery.Name = "miNewQuery";
            this.miNewQuery.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.miNewQuery.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            this.miNewQuery.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.miNewQuery_ItemClick);
            // 
            // miToggleExpressionTree
            // 
            this.miToggleExpressionTree.Caption = "Hide functions";
            this.miToggleExpressionTree.Id = 14;
            this.miToggleExpressionTree.Name = "miToggleExpressionTree";
            this.miToggleExpressionTree.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.miToggleExpressionTree.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.miToggleExpressionTree_ItemClick);
            // 
            // miParseExpression
            // 
            this.miParseExpression.Caption = "Parse";
            this.miParseExpression.Id = 15;
            this.miParseExpression.Name = "miParseExpression";
            this.miParseExpression.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.miParseExpression.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            this.miParseExpression.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.miParseExpression_ItemClick);
            // 
            // bar3
            // 
            this.bar3.BarName = "Status bar";
            this.bar3.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
            this.bar3.DockCol = 0;
            this.bar3.DockRow = 0;
            this.bar3.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
            this.bar3.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.lblValue),
            new DevExpress.XtraBars.LinkPersistInfo(this.lblProblem),
            new DevExpress.XtraBars.LinkPersistInfo(this.lblDataSource),
            new DevExpress.XtraBars.LinkPersistInfo(this.lblItemCount),
            new DevExpress.XtraBars.LinkPersistInfo(this.lblTimePassed),
            new DevExpress.XtraBars.LinkPersistInfo(this.lblInfo)});
            this.bar3.OptionsBar.AllowQuickCustomization = false;
            this.bar3.OptionsBar.DrawDragBorder = false;
            this.bar3.OptionsBar.UseWholeRow = true;
            this.bar3.Text = "Status bar";
            // 
            // lblValue
            // 
            this.lblValue.AutoSize = DevExpress.XtraBars.BarStaticItemSize.Spring;
            this.lblValue.Id = 4;
            this.lblValue.Name = "lblValue";
            this.lblValue.Size = new System.Drawing.Size(32, 0);
            this.lblValue.Width = 32;
            // 
            // lblProblem
            // 
            this.lblProblem.Caption = "Problem";
            this.lblProblem.Id = 5;
            this.lblProblem.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("lblProblem.ImageOptions.SvgImage")));
            this.lblProblem.Name = "lblProblem";
            this.lblProblem.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.lblProblem.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            this.lblProblem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.lblProblem_ItemClick);
            // 
            // lblDataSource
            // 
            this.lblDataSource.Caption = "# data source";
            this.lblDataSource.Id = 9;
            this.lblDataSource.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("lblDataSource.ImageOptions.SvgImage")));
            this.lblDataSource.Name = "lblDataSource";
            this.lblDataSource.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.lblDataSource.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            // 
            // lblItemCount
            // 
            this.lblItemCount.Caption = "# records";
            this.lblItemCount.Id = 10;
            this.lblItemCount.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("lblItemCount.ImageOptions.SvgImage")));
            this.lblItemCount.Name = "lblItemCount";
            this.lblItemCount.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.lblItemCount.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            // 
            // lblTimePassed
            // 
            this.lblTimePassed.Caption = "# time";
            this.lblTimePassed.Id = 11;
            this.lblTimePassed.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("lblTimePassed.ImageOptions.SvgImage")));
            this.lblTimePassed.Name = "lblTimePassed";
            this.lblTimePassed.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.lblTimePassed.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            // 
            // lblInfo
            // 
            this.lblInfo.Caption = "#info";
            this.lblInfo.Id = 12;
            this.lblInfo.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("lblInfo.ImageOptions.SvgImage")));
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.lblInfo.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            this.lblInfo.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.lblInfo_ItemClick);
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManager1;
            this.barDockControlTop.Margin = new System.Windows.Forms.Padding(4);
            this.barDockControlTop.Size = new System.Drawing.Size(1051, 24);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 656);
            this.barDockControlBottom.Manager = this.barManager1;
            this.barDockControlBottom.Margin = new System.Windows.Forms.Padding(4);
            this.barDockControlBottom.Size = new System.Drawing.Size(1051, 26);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 24);
            this.barDockControlLeft.Manager = this.barManager1;
            this.barDockControlLeft.Margin = new System.Windows.Forms.Padding(4);
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 632);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(1051, 24);
            this.barDockControlRight.Manager = this.barManager1;
            this.barDockControlRight.Margin = new System.Windows.Forms.Padding(4);
            this.barDockControlRight.Size = new System.Drawing.Size(0, 632);
            // 
            // dockManager1
            // 
            this.dockManager1.Form = this;
            this.dockManager1.MenuManager = this.barManager1;
            this.dockManager1.RootPanels.AddRange(new DevExpress.XtraBars.Docking.DockPanel[] {
            this.dpExpressions,
            this.panelContainer1});
            this.dockManager1.TopZIndexControls.AddRange(new string[] {
            "DevExpress.XtraBars.BarDockControl",
            "DevExpress.XtraBars.StandaloneBarDockControl",
            "System.Windows.Forms.StatusBar",
            "System.Windows.Forms.MenuStrip",
            "System.Windows.Forms.StatusStrip",
            "DevExpress.XtraBars.Ribbon.RibbonStatusBar",
            "DevExpress.XtraBars.Ribbon.RibbonControl",
            "DevExpress.XtraBars.Navigation.OfficeNavigationBar",
            "DevExpress.XtraBars.Navigation.TileNavPane"});
            // 
            // dpExpressions
            // 
            this.dpExpressions.Controls.Add(this.dockPanel2_Container);
            this.dpExpressions.Dock = DevExpress.XtraBars.Docking.DockingStyle.Left;
            this.dpExpressions.ID = new System.Guid("3aa4f25a-d101-4ace-a285-d2afa061a448");
            this.dpExpressions.Location = new System.Drawing.Point(0, 24);
            this.dpExpressions.Name = "dpExpressions";
            this.dpExpressions.OriginalSize = new System.Drawing.Size(200, 200);
            this.dpExpressions.Size = new System.Drawing.Size(200, 632);
            this.dpExpressions.Text = "Expressions";
            // 
            // dockPanel2_Container
            // 
            this.dockPanel2_Container.Controls.Add(this.tvExpressions);
            this.dockPanel2_Container.Location = new System.Drawing.Point(3, 26);
            this.dockPanel2_Container.Name = "dockPanel2_Container";
            this.dockPanel2_Container.Size = new System.Drawing.Size(193, 603);
            this.dockPanel2_Container.TabIndex = 0;
            // 
            // panelContainer1
            // 
            this.panelContainer1.ActiveChild = this.dpPropertyBag;
            this.panelContainer1.Controls.Add(this.dpPropertyBag);
            this.panelContainer1.Controls.Add(this.dpDataView);
            this.panelContainer1.Dock = DevExpress.XtraBars.Docking.DockingStyle.Bottom;
            this.panelContainer1.ID = new System.Guid("66e6b62e-3ea3-46a0-933c-5dd6e37b6f4b");
            this.panelContainer1.Location = new System.Drawing.Point(200, 456);
            this.panelContainer1.Name = "panelContainer1";
            this.panelContainer1.OriginalSize = new System.Drawing.Size(200, 200);
            this.panelContainer1.Size = new System.Drawing.Size(851, 200);
            this.panelContainer1.Tabbed = true;
            this.panelContainer1.Text = "panelContainer1";
            // 
            // dpPropertyBag
            // 
            this.dpPropertyBag.Controls.Add(this.dockPanel1_Container);
            this.dpPropertyBag.Dock = DevExpress.XtraBars.Docking.DockingStyle.Fill;
            this.dpPropertyBag.ID = new System.Guid("9eb65683-c8d4-4334-9fec-e88d92e778d6");
            this.dpPropertyBag.Location = new System.Drawing.Point(3, 27);
            this.dpPropertyBag.Name = "dpPropertyBag";
            this.dpPropertyBag.OriginalSize = new System.Drawing.Size(200, 200);
            this.dpPropertyBag.Size = new System.Drawing.Size(845, 144);
            this.dpPropertyBag.Text = "Property bag";
            // 
            // dockPanel1_Container
            // 
            this.dockPanel1_Container.Controls.Add(this.gcPropertyBag);
            this.dockPanel1_Container.Controls.Add(this.dataNavigator1);
            this.dockPanel1_Container.Location = new System.Drawing.Point(0, 0);
            this.dockPanel1_Container.Name = "dockPanel1_Container";
            this.dockPanel1_Container.Size = new System.Drawing.Size(845, 144);
            this.dockPanel1_Container.TabIndex = 0;
            // 
            // gcPropertyBag
            // 
            this.gcPropertyBag.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gcPropertyBag.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(2);
            this.gcPropertyBag.Location = new System.Drawing.Point(0, 0);
            this.gcPropertyBag.MainView = this.gvPropertyBag;
            this.gcPropertyBag.MenuManager = this.barManager1;
            this.gcPropertyBag.Name = "gcPropertyBag";
            this.gcPropertyBag.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.txtEditObject});
            this.gcPropertyBag.Size = new System.Drawing.Size(845, 120);
            this.gcPropertyBag.TabIndex = 0;
            this.gcPropertyBag.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvPropertyBag});
            // 
            // gvPropertyBag
            // 
            this.gvPropertyBag.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gcolName,
            this.gcolValue,
            this.gcolType});
            this.gvPropertyBag.GridControl = this.gcPropertyBag;
            this.gvPropertyBag.Name = "gvPropertyBag";
            this.gvPropertyBag.OptionsView.NewItemRowPosition = DevExpress.XtraGrid.Views.Grid.NewItemRowPosition.Bottom;
            this.gvPropertyBag.OptionsView.ShowGroupPanel = false;
            this.gvPropertyBag.CustomUnboundColumnData += new DevExpress.XtraGrid.Views.Base.CustomColumnDataEventHandler(this.gvPropertyBag_CustomUnboundColumnData);
            // 
            // gcolName
            // 
            this.gcolName.Caption = "Name";
            this.gcolName.FieldName = "Name";
            this.gcolName.Name = "gcolName";
            this.gcolName.Visible = true;
            this.gcolName.VisibleIndex = 0;
            this.gcolName.Width = 205;
            // 
            // gcolValue
            // 
            this.gcolValue.Caption = "Value";
            this.gcolValue.ColumnEdit = this.txtEditObject;
            this.gcolValue.FieldName = "Value";
            this.gcolValue.Name = "gcolValue";
            this.gcolValue.Visible = true;
            this.gcolValue.VisibleIndex = 1;
            this.gcolValue.Width = 445;
            // 
            // txtEditObject
            // 
            this.txtEditObject.AutoHeight = false;
            this.txtEditObject.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.txtEditObject.Name = "txtEditObject";
            this.txtEditObject.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.txtEditObject.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.txtEditObject_ButtonClick);
            // 
            // gcolType
            // 
            this.gcolType.Caption = "Type";
            this.gcolType.FieldName = "gcolType";
            this.gcolType.Name = "gcolType";
            this.gcolType.OptionsColumn.AllowEdit = false;
            this.gcolType.UnboundType = DevExpress.Data.UnboundColumnType.String;
            this.gcolType.Visible = true;
            this.gcolType.VisibleIndex = 2;
            this.gcolType.Width = 175;
            // 
            // dataNavigator1
            // 
            this.dataNavigator1.Buttons.CancelEdit.Visible = false;
            this.dataNavigator1.Buttons.EndEdit.Visible = false;
            this.dataNavigator1.Buttons.NextPage.Enabled = false;
            this.dataNavigator1.Buttons.NextPage.Visible = false;
            this.dataNavigator1.Buttons.PrevPage.Visible = false;
            this.dataNavigator1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.dataNavigator1.Location = new System.Drawing.Point(0, 120);
            this.dataNavigator1.Name = "dataNavigator1";
            this.dataNavigator1.Size = new System.Drawing.Size(845, 24);
            this.dataNavigator1.TabIndex = 1;
            this.dataNavigator1.Text = "dataNavigator1";
            this.dataNavigator1.TextLocation = DevExpress.XtraEditors.NavigatorButtonsTextLocation.End;
            this.dataNavigator1.Visible = false;
            this.dataNavigator1.PositionChanged += new System.EventHandler(this.dataNavigator1_PositionChanged);
            this.dataNavigator1.CursorChanged += new System.EventHandler(this.dataNavigator1_CursorChanged);
            // 
            // dpDataView
            // 
            this.dpDataView.Controls.Add(this.dockPanel3_Container);
            this.dpDataView.Dock = DevExpress.XtraBars.Docking.DockingStyle.Fill;
            this.dpDataView.ID = new System.Guid("8d45e771-2ab8-4aa3-8bbb-7a6c22c584ab");
            this.dpDataView.Location = new System.Drawing.Point(3, 27);
            this.dpDataView.Name = "dpDataView";
            this.dpDataView.OriginalSize = new System.Drawing.Size(200, 200);
            this.dpDataView.Size = new System.Drawing.Size(845, 144);
            this.dpDataView.Text = "Data-View";
            // 
            // dockPanel3_Container
            // 
            this.dockPanel3_Container.Controls.Add(this.gcData);
            this.dockPanel3_Container.Location = new System.Drawing.Point(0, 0);
            this.dockPanel3_Container.Name = "dockPanel3_Container";
            this.dockPanel3_Container.Size = new System.Drawing.Size(845, 144);
            this.dockPanel3_Container.TabIndex = 0;
            // 
            // gcData
            // 
            this.gcData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gcData.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(2);
            this.gcData.Location = new System.Drawing.Point(0, 0);
            this.gcData.MainView = this.gvData;
            this.gcData.MenuManager = this.barManager1;
            this.gcData.Name = "gcData";
            this.gcData.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemButtonEdit1});
            this.gcData.Size = new System.Drawing.Size(845, 144);
            this.gcData.TabIndex = 1;
            this.gcData.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvData});
            // 
            // gvData
            // 
            this.gvData.GridControl = this.gcData;
            this.gvData.GroupSummary.AddRange(new DevExpress.XtraGrid.GridSummaryItem[] {
            new DevExpress.XtraGrid.GridGroupSummaryItem(DevExpress.Data.SummaryItemType.Sum, "", null, "")});
            this.gvData.Name = "gvData";
            this.gvData.OptionsView.ColumnAutoWidth = false;
            this.gvData.OptionsView.NewItemRowPosition = DevExpress.XtraGrid.Views.Grid.NewItemRowPosition.Bottom;
            this.gvData.OptionsView.ShowGroupPanel = false;
            // 
            // repositoryItemButtonEdit1
            // 
            this.repositoryItemButtonEdit1.AutoHeight = false;
            this.repositoryItemButtonEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.repositoryItemButtonEdit1.Name = "repositoryItemButtonEdit1";
            this.repositoryItemButtonEdit1.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "door_in.png");
            this.imageList1.Images.SetKeyName(1, "disk.png");
            // 
            // tmrFocus
            // 
            this.tmrFocus.Enabled = true;
            this.tmrFocus.Interval = 20;
            this.tmrFocus.Tick += new System.EventHandler(this.tmrFocus_Tick);
            // 
            // tmrInit
            // 
            this.tmrInit.Enabled = true;
            this.tmrInit.Tick += new System.EventHandler(this.tmrInit_Tick);
            // 
            // FormExpressionEditor
            // 
            this.Appearance.Options.UseFont = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1051, 682);
            this.Controls.Add(this.txtEditor);
            this.Controls.Add(this.panelContainer1);
            this.Controls.Add(this.dpExpressions);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.IconOptions.ShowIcon = false;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormExpressionEditor";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Expression Editor";
            ((System.ComponentModel.ISupportInitialize)(this.txtEditor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dockManager1)).EndInit();
            this.dpExpressions.ResumeLayout(false);
            this.dockPanel2_Container.ResumeLayout(false);
            this.panelContainer1.ResumeLayout(false);
            this.dpPropertyBag.ResumeLayout(false);
            this.dockPanel1_Container.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gcPropertyBag)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvPropertyBag)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtEditObject)).EndInit();
            this.dpDataView.ResumeLayout(false);
            this.dockPanel3_Container.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gcData)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvData)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEdit1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TreeView tvExpressions;
        private DevExpress.XtraEditors.MemoEdit txtEditor;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.Bar bar2;
        private DevExpress.XtraBars.Bar bar3;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarButtonItem miSave;
        private DevExpress.XtraBars.BarButtonItem miClose;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Timer tmrFocus;
        private DevExpress.XtraBars.BarStaticItem lblValue;
        private DevExpress.XtraBars.BarButtonItem miTestExpression;
        private DevExpress.XtraBars.Docking.DockManager dockManager1;
        private DevExpress.XtraBars.Docking.DockPanel dpPropertyBag;
        private DevExpress.XtraBars.Docking.ControlContainer dockPanel1_Container;
        private DevExpress.XtraBars.Docking.DockPanel dpExpressions;
        private DevExpress.XtraBars.Docking.ControlContainer dockPanel2_Container;
        private DevExpress.XtraBars.Docking.DockPanel dpDataView;
        private DevExpress.XtraBars.Docking.ControlContainer dockPanel3_Container;
        private DevExpress.XtraGrid.GridControl gcPropertyBag;
        private DevExpress.XtraGrid.Views.Grid.GridView gvPropertyBag;
        private DevExpress.XtraGrid.Columns.GridColumn gcolName;
        private DevExpress.XtraGrid.Columns.GridColumn gcolValue;
        private DevExpress.XtraEditors.DataNavigator dataNavigator1;
        private DevExpress.XtraGrid.Columns.GridColumn gcolType;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit txtEditObject;
        private System.Windows.Forms.Timer tmrInit;
        protected DevExpress.XtraBars.BarStaticItem lblProblem;
        private DevExpress.XtraBars.BarSubItem miExpressionItems;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        private DevExpress.XtraBars.BarSubItem miDataSources;
        private DevExpress.XtraBars.Docking.DockPanel panelContainer1;
        private DevExpress.XtraBars.BarStaticItem lblDataSource;
        private DevExpress.XtraGrid.GridControl gcData;
        private DevExpress.XtraGrid.Views.Grid.GridView gvData;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit repositoryItemButtonEdit1;
        private DevExpress.XtraBars.BarStaticItem lblItemCount;
        private DevExpress.XtraBars.BarStaticItem lblTimePassed;
        protected DevExpress.XtraBars.BarStaticItem lblInfo;
        private DevExpress.XtraBars.BarButtonItem miNewQuery;
        private DevExpress.XtraBars.BarButtonItem miToggleExpressionTree;
        private DevExpress.XtraBars.BarButtonItem miParseExpression;
    }
}
