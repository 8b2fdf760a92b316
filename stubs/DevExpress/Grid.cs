// Stand-in for DevExpress (a commercial suite no registry serves): the grid control and its grid view,
// columns (bound, unbound through CustomUnboundColumnData, button-edit), the cell editor handle
// (ActiveEditor) and the few data enums the form names. The grid is a System.Windows.Forms DataGridView
// in virtual mode.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.Data
{
    public enum UnboundColumnType { Bound, Integer, Decimal, DateTime, String, Boolean, Object }
    public enum SummaryItemType { Sum, Min, Max, Count, Average, Custom, None }
}

namespace DevExpress.XtraEditors
{
    /// <summary>The editor open on a grid cell; EditValue is written to the cell when the editor closes.</summary>
    public class BaseEdit
    {
        private readonly Func<object> m_get;
        private readonly Action<object> m_set;

        internal BaseEdit(Func<object> get, Action<object> set)
        {
            m_get = get;
            m_set = set;
        }

        public object EditValue { get => m_get(); set => m_set(value); }
    }

    /// <summary>The editor of a RepositoryItemButtonEdit column; its button raises ButtonClick.</summary>
    public class ButtonEdit : BaseEdit
    {
        internal ButtonEdit(RepositoryItemButtonEdit properties, Func<object> get, Action<object> set) : base(get, set)
        {
            Properties = properties;
        }

        public RepositoryItemButtonEdit Properties { get; }

        /// <summary>Presses the button (the first one when none is given), as a click on it does.</summary>
        public void PerformClick(EditorButton button = null)
        {
            Properties.RaiseButtonClick(this, button);
        }
    }

    public class ControlNavigator
    {
        public Padding Margin { get; set; }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemCollection : Collection<RepositoryItem>
    {
        public void AddRange(RepositoryItem[] items) { foreach (RepositoryItem item in items) { Add(item); } }
    }
}

namespace DevExpress.XtraGrid
{
    public class GridSummaryItem
    {
        public SummaryItemType SummaryType { get; set; }
        public string FieldName { get; set; }
        public string DisplayFormat { get; set; }
    }

    public class GridGroupSummaryItem : GridSummaryItem
    {
        /// <summary>
        /// showInGroupColumnFooter is ignored, and no group summary is ever computed or drawn in
        /// this stub, whereas DevExpress shows it in group rows or under that column in the group
        /// footer.
        /// </summary>
        public GridGroupSummaryItem(SummaryItemType summaryType, string fieldName, GridColumn showInGroupColumnFooter, string displayFormat)
        {
            SummaryType = summaryType;
            FieldName = fieldName;
            DisplayFormat = displayFormat;
        }
    }

    public class GridGroupSummaryItemCollection : Collection<GridSummaryItem>
    {
        public void AddRange(GridSummaryItem[] items) { foreach (GridSummaryItem item in items) { Add(item); } }
    }

    public class ViewRepositoryCollection : Collection<BaseView>
    {
        public void AddRange(BaseView[] views) { foreach (BaseView view in views) { Add(view); } }
    }

    /// <summary>Shows DataSource through its MainView, in a DataGridView.</summary>
    public class GridControl : Panel, ISupportInitialize
    {
        internal readonly DataGridView Grid = new DataGridView
        {
            Dock = DockStyle.Fill,
            AutoGenerateColumns = false,
            AllowUserToDeleteRows = false,
            MultiSelect = false,
            RowHeadersWidth = 24,
            BackgroundColor = SystemColors.Window,
        };
        private BaseView m_mainView;
        private object m_dataSource;
        private bool m_initializing;

        public GridControl()
        {
            Controls.Add(Grid);
        }

        public BaseView MainView
        {
            get => m_mainView;
            set
            {
                m_mainView = value;
                if (value != null) { value.GridControl = this; }
            }
        }

        public ViewRepositoryCollection ViewCollection { get; } = new ViewRepositoryCollection();
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        public ControlNavigator EmbeddedNavigator { get; } = new ControlNavigator();
        public object MenuManager { get; set; }

        /// <summary>A list (e.g. a BindingList) or a DataTable; a view without columns gets one per field.</summary>
        public object DataSource
        {
            get => m_dataSource;
            set
            {
                m_dataSource = value;
                if (!m_initializing) { (m_mainView as GridView)?.Bind(true); }
            }
        }

        public void BeginInit() { m_initializing = true; }

        public void EndInit()
        {
            m_initializing = false;
            (m_mainView as GridView)?.Bind(true);
        }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public class OptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
    }

    public class GridColumn
    {
        public string Caption { get; set; }
        public string FieldName { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Visible and VisibleIndex are independent here and a column shows only when Visible is
        /// true; in DevExpress setting VisibleIndex to zero or more makes the column visible and
        /// setting Visible to false sets VisibleIndex to -1.
        /// </summary>
        public bool Visible { get; set; }
        public int VisibleIndex { get; set; } = -1;
        public int Width { get; set; } = 75;
        public RepositoryItem ColumnEdit { get; set; }
        public UnboundColumnType UnboundType { get; set; }
        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
    }

    /// <summary>The columns of a view; a change shows at once.</summary>
    public class GridColumnCollection : Collection<GridColumn>
    {
        private readonly GridView m_view;
        internal GridColumnCollection(GridView view) { m_view = view; }

        public void AddRange(GridColumn[] columns)
        {
            foreach (GridColumn column in columns) { Items.Add(column); }
            m_view.Bind(false);
        }

        protected override void InsertItem(int index, GridColumn item) { base.InsertItem(index, item); m_view.Bind(false); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); m_view.Bind(false); }
        protected override void SetItem(int index, GridColumn item) { base.SetItem(index, item); m_view.Bind(false); }
        protected override void ClearItems() { base.ClearItems(); m_view.Bind(false); }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public class CustomColumnDataEventArgs : EventArgs
    {
        internal CustomColumnDataEventArgs(GridColumn column, int listSourceRowIndex, object row, bool isGetData, object value)
        {
            Column = column;
            ListSourceRowIndex = listSourceRowIndex;
            Row = row;
            IsGetData = isGetData;
            Value = value;
        }

        public GridColumn Column { get; }
        public int ListSourceRowIndex { get; }
        public object Row { get; }
        public bool IsGetData { get; }
        public bool IsSetData => !IsGetData;
        public object Value { get; set; }
    }

    public delegate void CustomColumnDataEventHandler(object sender, CustomColumnDataEventArgs e);

    public class BaseView : Component, ISupportInitialize
    {
        private GridControl m_gridControl;
        internal bool Initializing;

        public string Name { get; set; }

        public GridControl GridControl
        {
            get => m_gridControl;
            set
            {
                if (value != m_gridControl)
                {
                    m_gridControl = value;
                    OnGridControlChanged();
                }
            }
        }

        public void BeginInit() { Initializing = true; }

        public void EndInit()
        {
            Initializing = false;
            OnGridControlChanged();
        }

        internal virtual void OnGridControlChanged() { }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public enum NewItemRowPosition { None, Top, Bottom }

    public class GridOptionsView
    {
        public bool ColumnAutoWidth { get; set; } = true;
        public NewItemRowPosition NewItemRowPosition { get; set; }
        /// <summary>
        /// The group panel is never shown in this stub, whatever this value, while DevExpress shows
        /// it by default.
        /// </summary>
        public bool ShowGroupPanel { get; set; } = true;
    }

    /// <summary>
    /// Shows the data source's rows in the grid control's DataGridView, which runs in virtual mode: the
    /// view reads and writes the row objects itself. With a NewItemRowPosition the last row is an empty
    /// row whose first value adds an item to the list. To edit a cell from code: set FocusedRowHandle and
    /// FocusedColumn, call ShowEditor(), then use ActiveEditor (a ButtonEdit for a button-edit column,
    /// whose PerformClick presses the button).
    /// </summary>
    public class GridView : BaseView
    {
        private const int ButtonWidth = 22;
        private DataGridView m_grid;
        private IList m_list;
        private PropertyDescriptorCollection m_properties;
        private BaseEdit m_editor;
        private DataGridViewCell m_editorCell;
        private object m_editValue;
        private bool m_editValueSet;
        private Button m_editorButton;
        private bool m_binding;

        public GridView()
        {
            Columns = new GridColumnCollection(this);
        }

        public GridColumnCollection Columns { get; }
        public GridGroupSummaryItemCollection GroupSummary { get; } = new GridGroupSummaryItemCollection();
        public GridOptionsView OptionsView { get; } = new GridOptionsView();
        public event CustomColumnDataEventHandler CustomUnboundColumnData;

        public bool IsEditing => m_grid != null && m_grid.IsCurrentCellInEditMode;

        /// <summary>The editor of the cell being edited, or null when no cell is edited.</summary>
        public BaseEdit ActiveEditor
        {
            get
            {
                if (!IsEditing)
                {
                    return null;
                }
                if (m_editor == null || m_editorCell != m_grid.CurrentCell)
                {
                    m_editorCell = m_grid.CurrentCell;
                    m_editValueSet = false;
                    m_editor = ColumnAt(m_editorCell.ColumnIndex)?.ColumnEdit is RepositoryItemButtonEdit buttons
                        ? new ButtonEdit(buttons, GetEditValue, SetEditValue)
                        : new BaseEdit(GetEditValue, SetEditValue);
                }
                return m_editor;
            }
        }

        /// <summary>The row of the current cell (-1 when there is none); setting it moves the current cell.</summary>
        public int FocusedRowHandle
        {
            // Row handles here are DataGridView row indices, so the new-item row's handle is
            // RowCount; DevExpress gives that row a special negative handle
            // (GridControl.NewItemRowHandle) and gives group rows negative handles too.
            get => m_grid?.CurrentCell?.RowIndex ?? -1;
            set => m_grid.CurrentCell = m_grid[m_grid.CurrentCell?.ColumnIndex ?? 0, value];
        }

        public GridColumn FocusedColumn
        {
            get => m_grid?.CurrentCell == null ? null : ColumnAt(m_grid.CurrentCell.ColumnIndex);
            set => m_grid.CurrentCell = m_grid[GridIndex(value), Math.Max(0, m_grid.CurrentCell?.RowIndex ?? 0)];
        }

        /// <summary>The number of data rows (the new-item row is not counted).</summary>
        public int RowCount => m_list?.Count ?? 0;

        /// <summary>The value of a column in a row, unbound columns included.</summary>
        public object GetRowCellValue(int rowHandle, GridColumn column)
        {
            if (column == null || rowHandle < 0 || rowHandle >= RowCount)
            {
                return null;
            }
            object row = m_list[rowHandle];
            if (column.UnboundType != UnboundColumnType.Bound)
            {
                CustomColumnDataEventArgs args = new CustomColumnDataEventArgs(column, rowHandle, row, true, null);
                CustomUnboundColumnData?.Invoke(this, args);
                return args.Value;
            }
            return m_properties.Find(column.FieldName, true)?.GetValue(row);
        }

        /// <summary>Opens the editor on the current cell.</summary>
        public void ShowEditor()
        {
            m_grid?.BeginEdit(true);
        }

        /// <summary>Closes the editor, writing its value into the row.</summary>
        public void CloseEditor()
        {
            if (!IsEditing)
            {
                return;
            }
            bool set = m_editValueSet;
            object value = m_editValue;
            DataGridViewCell cell = m_grid.CurrentCell;
            m_grid.EndEdit();
            if (set && cell.RowIndex < RowCount && !Equals(GetRowCellValue(cell.RowIndex, ColumnAt(cell.ColumnIndex)), value))
            {
                SetValue(cell.RowIndex, cell.ColumnIndex, value);
            }
        }

        /// <summary>Closes the editor; values are written to the row objects as soon as an editor closes.</summary>
        public void UpdateCurrentRow()
        {
            CloseEditor();
        }

        internal override void OnGridControlChanged()
        {
            if (GridControl != null && m_grid != GridControl.Grid)
            {
                m_grid = GridControl.Grid;
                m_grid.VirtualMode = true;
                m_grid.AllowUserToAddRows = false;
                m_grid.CellValueNeeded += (s, e) => e.Value = GetRowCellValue(e.RowIndex, ColumnAt(e.ColumnIndex));
                m_grid.CellValuePushed += OnCellValuePushed;
                m_grid.CellFormatting += OnCellFormatting;
                m_grid.CellEndEdit += (s, e) => { m_editor = null; m_editorCell = null; m_editValueSet = false; PlaceEditorButton(false); };
                m_grid.EditingControlShowing += OnEditingControlShowing;
                m_grid.Scroll += (s, e) => PlaceEditorButton(IsEditing && m_editorButton?.Visible == true);
                m_grid.ColumnWidthChanged += (s, e) => PlaceEditorButton(IsEditing && m_editorButton?.Visible == true);
                m_grid.CellPainting += OnCellPainting;
                m_grid.CellMouseClick += OnCellMouseClick;
                m_grid.DataError += (s, e) => e.ThrowException = false;
            }
            Bind(true);
        }

        /// <summary>Makes the DataGridView's columns from the shown GridColumns and shows the data source's rows.</summary>
        internal void Bind(bool populate)
        {
            if (m_grid == null || Initializing || m_binding)
            {
                return;
            }
            m_binding = true;
            try
            {
                object source = GridControl.DataSource;
                if (m_list is IBindingList old)
                {
                    old.ListChanged -= OnListChanged;
                }
                m_list = source == null ? null : ListBindingHelper.GetList(source) as IList;
                m_properties = source == null ? null : ListBindingHelper.GetListItemProperties(source);
                if (m_list is IBindingList list)
                {
                    list.ListChanged += OnListChanged;
                }
                if (populate && Columns.Count == 0 && m_properties != null)
                {
                    int index = 0;
                    foreach (PropertyDescriptor property in m_properties)
                    {
                        Columns.Add(new GridColumn { Caption = property.DisplayName, FieldName = property.Name, Name = "col" + property.Name, Visible = true, VisibleIndex = index++ });
                    }
                }
                m_grid.CancelEdit();
                m_grid.Rows.Clear();
                m_grid.Columns.Clear();
                foreach (GridColumn column in Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex))
                {
                    PropertyDescriptor property = m_properties?.Find(column.FieldName, true);
                    // Columns can't be sorted here, and unbound columns are read-only, so
                    // CustomUnboundColumnData is never raised with IsSetData; in DevExpress a
                    // header click sorts by default and an editable unbound column passes its
                    // edited value through that event.
                    m_grid.Columns.Add(new DataGridViewTextBoxColumn
                    {
                        Name = column.Name ?? column.FieldName,
                        HeaderText = string.IsNullOrEmpty(column.Caption) ? column.FieldName : column.Caption,
                        ReadOnly = column.UnboundType != UnboundColumnType.Bound || !column.OptionsColumn.AllowEdit || property == null || property.IsReadOnly,
                        Width = Math.Max(20, column.Width),
                        FillWeight = Math.Max(1, column.Width),
                        SortMode = DataGridViewColumnSortMode.NotSortable,
                        Tag = column,
                    });
                }
                m_grid.AutoSizeColumnsMode = OptionsView.ColumnAutoWidth ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None;
                UpdateRowCount();
            }
            finally
            {
                m_binding = false;
            }
        }

        /// <summary>
        /// Top and Bottom both put the new-item row after the data rows in this stub, whereas
        /// DevExpress shows it above them for Top.
        /// </summary>
        private bool HasNewItemRow => OptionsView.NewItemRowPosition != NewItemRowPosition.None && m_list is IBindingList list && list.AllowNew && !list.IsReadOnly;

        private void UpdateRowCount()
        {
            if (m_grid.Columns.Count > 0)
            {
                int count = RowCount + (HasNewItemRow ? 1 : 0);
                if (m_grid.RowCount != count)
                {
                    m_grid.RowCount = count;
                }
            }
            m_grid.Invalidate();
        }

        private void OnListChanged(object sender, ListChangedEventArgs e)
        {
            UpdateRowCount();
        }

        private GridColumn ColumnAt(int index)
        {
            return index >= 0 && index < m_grid.Columns.Count ? m_grid.Columns[index].Tag as GridColumn : null;
        }

        private int GridIndex(GridColumn column)
        {
            foreach (DataGridViewColumn gridColumn in m_grid.Columns)
            {
                if (gridColumn.Tag == column) { return gridColumn.Index; }
            }
            return -1;
        }

        /// <summary>Writes a cell's value; a value in the new-item row first adds an item to the list.</summary>
        private void SetValue(int row, int columnIndex, object value)
        {
            PropertyDescriptor property = m_properties?.Find(ColumnAt(columnIndex)?.FieldName ?? string.Empty, true);
            if (property == null || property.IsReadOnly)
            {
                return;
            }
            try
            {
                if (value is string text && property.PropertyType != typeof(string) && property.PropertyType != typeof(object))
                {
                    value = text.Length == 0 ? (object)DBNull.Value : property.Converter.ConvertFromString(text);
                }
                bool added = row >= RowCount;
                object item = added ? ((IBindingList)m_list).AddNew() : m_list[row];
                property.SetValue(item, value);
                (item as IEditableObject)?.EndEdit();
                if (added)
                {
                    (m_list as ICancelAddNew)?.EndNew(m_list.IndexOf(item));
                }
            }
            catch (Exception)
            {
                // A value the property does not take is dropped, as a failed edit is.
            }
        }

        private object GetEditValue()
        {
            if (m_editValueSet)
            {
                return m_editValue;
            }
            if (m_grid.EditingControl is IDataGridViewEditingControl control && control.EditingControlValueChanged)
            {
                return control.EditingControlFormattedValue;
            }
            return GetRowCellValue(m_grid.CurrentCell.RowIndex, ColumnAt(m_grid.CurrentCell.ColumnIndex));
        }

        private void SetEditValue(object value)
        {
            m_editValue = value;
            m_editValueSet = true;
            if (m_grid.EditingControl != null)
            {
                m_grid.EditingControl.Text = Convert.ToString(value);
            }
            m_grid.NotifyCurrentCellDirty(true);
        }

        private void OnCellValuePushed(object sender, DataGridViewCellValueEventArgs e)
        {
            // A value set through ActiveEditor.EditValue goes in as it is, keeping its type, instead
            // of the editor's text.
            bool typed = m_editValueSet && m_editorCell != null && e.RowIndex == m_editorCell.RowIndex && e.ColumnIndex == m_editorCell.ColumnIndex;
            SetValue(e.RowIndex, e.ColumnIndex, typed ? m_editValue : e.Value);
        }

        private void OnCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.Value != null && !(e.Value is DBNull))
            {
                e.Value = e.Value.ToString();
                e.FormattingApplied = true;
            }
        }

        private void OnEditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            RepositoryItemButtonEdit buttons = ColumnAt(m_grid.CurrentCell.ColumnIndex)?.ColumnEdit as RepositoryItemButtonEdit;
            if (e.Control is TextBox text)
            {
                text.ReadOnly = buttons != null && buttons.TextEditStyle != TextEditStyles.Standard;
            }
            if (buttons != null && (m_editorButton == null || m_editorButton.IsDisposed))
            {
                m_editorButton = new Button { Name = "btnEdit", Cursor = Cursors.Default };
                // Drawn here: a button as low as a row has no room for its own text margins.
                m_editorButton.Paint += (s, a) => TextRenderer.DrawText(a.Graphics, "...", m_grid.Font, m_editorButton.ClientRectangle, SystemColors.ControlText);
                m_editorButton.Click += (s, a) => (ActiveEditor as ButtonEdit)?.PerformClick();
                m_grid.Controls.Add(m_editorButton);
            }
            PlaceEditorButton(buttons != null);
        }

        /// <summary>The editor's button lies over the right end of the cell being edited.</summary>
        private void PlaceEditorButton(bool show)
        {
            if (m_editorButton != null && !m_editorButton.IsDisposed)
            {
                m_editorButton.Visible = show;
                if (show && m_grid.CurrentCell != null)
                {
                    m_editorButton.Bounds = ButtonBounds(m_grid.GetCellDisplayRectangle(m_grid.CurrentCell.ColumnIndex, m_grid.CurrentCell.RowIndex, false));
                    m_editorButton.BringToFront();
                }
            }
        }

        private static Rectangle ButtonBounds(Rectangle cell)
        {
            return new Rectangle(cell.Right - ButtonWidth - 1, cell.Top + 1, ButtonWidth, cell.Height - 3);
        }

        private bool IsButtonCell(int column, int row)
        {
            return row >= 0 && row < RowCount && ColumnAt(column)?.ColumnEdit is RepositoryItemButtonEdit;
        }

        private void OnCellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Button cells show their button also while no editor is open on them; the new-item row
            // is marked with a star.
            bool newItemRow = e.ColumnIndex < 0 && e.RowIndex >= 0 && e.RowIndex == RowCount;
            if (newItemRow || IsButtonCell(e.ColumnIndex, e.RowIndex))
            {
                e.Paint(e.ClipBounds, DataGridViewPaintParts.All);
                Rectangle bounds = newItemRow ? e.CellBounds : ButtonBounds(e.CellBounds);
                if (!newItemRow)
                {
                    ControlPaint.DrawButton(e.Graphics, bounds, ButtonState.Normal);
                }
                TextRenderer.DrawText(e.Graphics, newItemRow ? "*" : "...", e.CellStyle.Font, bounds, SystemColors.ControlText);
                e.Handled = true;
            }
        }

        private void OnCellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (IsButtonCell(e.ColumnIndex, e.RowIndex) && !IsEditing && e.X >= m_grid.Columns[e.ColumnIndex].Width - ButtonWidth - 1)
            {
                m_grid.CurrentCell = m_grid[e.ColumnIndex, e.RowIndex];
                ShowEditor();
                (ActiveEditor as ButtonEdit)?.PerformClick();
            }
        }
    }
}
