// Stand-in for DevExpress XtraGrid (not served by NuGet): a GridControl showing a read-only
// DataGridView of its data source, with a GridView that owns focus, cell values, in-place editors,
// new rows, row validation and the navigator; written from the module's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid
{
    #region Designer collections

    public class GridLevelNode
    {
        /// <summary>
        /// Only stored here: this stub shows no detail view for a relation, unlike XtraGrid, where
        /// a level node links a detail view to the master-detail relation of that name.
        /// </summary>
        public string RelationName { get; set; }
    }

    public class GridLevelNodeCollection : Collection<GridLevelNode>
    {
        public void AddRange(GridLevelNode[] nodes) { foreach (var n in nodes) Add(n); }
    }

    public class GridLevelTree
    {
        public GridLevelNodeCollection Nodes { get; } = new GridLevelNodeCollection();
    }

    public class ViewRepositoryCollection : Collection<BaseView>
    {
        public void AddRange(BaseView[] views) { foreach (var v in views) Add(v); }
    }

    #endregion

    /// <summary>The Append (+) and Remove (-) buttons under the grid.</summary>
    public class ControlNavigator
    {
        readonly GridControl m_Owner;
        bool m_Visible = true;

        internal ControlNavigator(GridControl owner)
        {
            m_Owner = owner;
            AppendButton.Click += (s, e) => (owner.MainView as GridView)?.AddNewRow();
            RemoveButton.Click += (s, e) => { var v = owner.MainView as GridView; v?.DeleteRow(v.FocusedRowHandle); };
            Panel.Controls.Add(AppendButton);
            Panel.Controls.Add(RemoveButton);
        }

        internal FlowLayoutPanel Panel { get; } = new FlowLayoutPanel { Name = "navigator", Dock = DockStyle.Bottom, Height = 26 };
        /// <summary>
        /// Only Append and Remove exist in this stub; XtraGrid's embedded navigator also has move,
        /// edit, end-edit and cancel-edit buttons, which are reached through its Buttons collection
        /// rather than as properties of the navigator.
        /// </summary>
        public Button AppendButton { get; } = new Button { Name = "btnAppend", Text = "+", Size = new Size(26, 22) };
        public Button RemoveButton { get; } = new Button { Name = "btnRemove", Text = "-", Size = new Size(26, 22) };
        public bool Visible { get => m_Visible; set { m_Visible = value; m_Owner.UpdateNavigator(); } }
    }

    /// <summary>The grid: its MainView shows DataSource in a read-only DataGridView.</summary>
    public class GridControl : Control, ISupportInitialize
    {
        public const int InvalidRowHandle = int.MinValue;
        internal readonly GridSurface Surface = new GridSurface { Name = "gridSurface" };
        object m_DataSource;
        BaseView m_MainView;
        bool m_UseNavigator, m_Loaded;

        public GridControl()
        {
            Size = new Size(400, 200);
            EmbeddedNavigator = new ControlNavigator(this);
            Controls.Add(Surface);
            Controls.Add(EmbeddedNavigator.Panel);
            UpdateNavigator();
        }

        public event EventHandler Load;
        public ControlNavigator EmbeddedNavigator { get; }
        public ViewRepositoryCollection ViewCollection { get; } = new ViewRepositoryCollection();
        public GridLevelTree LevelTree { get; } = new GridLevelTree();
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        public IDXMenuManager MenuManager { get; set; }

        public object DataSource
        {
            get => m_DataSource;
            set { m_DataSource = value; m_MainView?.OnDataSourceChanged(); }
        }

        public BaseView MainView
        {
            get => m_MainView;
            set
            {
                if (m_MainView == value) return;
                m_MainView = value;
                if (value == null) return;
                if (value.GridControl != this) value.GridControl = this; else value.Attach();
            }
        }

        public bool UseEmbeddedNavigator { get => m_UseNavigator; set { m_UseNavigator = value; UpdateNavigator(); } }

        public void BeginUpdate() { m_MainView?.BeginUpdate(); }
        public void EndUpdate() { m_MainView?.EndUpdate(); }
        public void BeginInit() { }
        public void EndInit() { }

        internal void UpdateNavigator() { EmbeddedNavigator.Panel.Visible = m_UseNavigator && EmbeddedNavigator.Visible; }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            if (m_Loaded) return;
            m_Loaded = true;
            Load?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>The DataGridView inside a GridControl; it reports to the view what the user does.</summary>
    internal class GridSurface : DataGridView
    {
        internal GridView View;
        bool m_Mouse;

        public GridSurface()
        {
            Dock = DockStyle.Fill;
            ReadOnly = true;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            AllowUserToResizeRows = false;
            AutoGenerateColumns = false;
            MultiSelect = false;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            EditMode = DataGridViewEditMode.EditProgrammatically;
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            RowHeadersWidth = 24;
            BackgroundColor = SystemColors.Window;
            DataError += (s, e) => e.ThrowException = false;
        }

        internal bool IsUserAction => m_Mouse || ContainsFocus;

        protected override void OnMouseDown(MouseEventArgs e)
        {
            m_Mouse = true;
            try { base.OnMouseDown(e); } finally { m_Mouse = false; }
        }
        protected override void OnCurrentCellChanged(EventArgs e) { base.OnCurrentCellChanged(e); View?.SurfaceCurrentChanged(); }
        protected override void OnCellClick(DataGridViewCellEventArgs e) { base.OnCellClick(e); if (e.RowIndex >= 0) View?.SurfaceCellClick(e.RowIndex, e.ColumnIndex); }
        protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e) { base.OnCellFormatting(e); View?.SurfaceFormat(e); }
        protected override void OnScroll(ScrollEventArgs e) { base.OnScroll(e); View?.PlaceEditor(); }
        protected override void OnColumnWidthChanged(DataGridViewColumnEventArgs e) { base.OnColumnWidthChanged(e); View?.PlaceEditor(); }
        protected override void OnBindingContextChanged(EventArgs e) { Guard(() => base.OnBindingContextChanged(e)); }
        protected override void OnHandleCreated(EventArgs e) { Guard(() => base.OnHandleCreated(e)); }

        void Guard(Action action) { if (View == null) action(); else View.Sync(action); }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public class OptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
        public bool ReadOnly { get; set; }
        public DefaultBoolean AllowSort { get; set; }
        public bool ShowInCustomizationForm { get; set; } = true;
        public bool ShowInExpressionEditor { get; set; } = true;
    }

    /// <summary>A column: shown while Visible, ordered by VisibleIndex, bound by FieldName.</summary>
    public class GridColumn
    {
        int m_VisibleIndex = -1, m_Width = 75;
        string m_FieldName = "", m_Caption = "";

        public string Name { get; set; }
        public RepositoryItem ColumnEdit { get; set; }
        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
        public GridView View { get; internal set; }

        public string FieldName { get => m_FieldName; set { m_FieldName = value ?? ""; View?.OnColumnChanged(); } }
        public string Caption { get => m_Caption; set { m_Caption = value ?? ""; View?.OnColumnChanged(); } }
        public int Width { get => m_Width; set { m_Width = value; View?.OnColumnChanged(); } }
        public int VisibleIndex { get => m_VisibleIndex; set { m_VisibleIndex = Math.Max(-1, value); View?.OnColumnChanged(); } }
        public bool Visible
        {
            get => m_VisibleIndex >= 0;
            set
            {
                if (value == Visible) return;
                VisibleIndex = value ? View?.Columns.Count(c => c.Visible) ?? 0 : -1;
            }
        }

        internal string HeaderText => m_Caption.Length > 0 ? m_Caption : m_FieldName;
        public override string ToString() => HeaderText;
    }

    public class GridColumnCollection : Collection<GridColumn>
    {
        readonly GridView m_View;
        internal GridColumnCollection(GridView view) { m_View = view; }

        public GridColumn this[string fieldName] => ColumnByFieldName(fieldName);
        public GridColumn ColumnByFieldName(string fieldName) => this.FirstOrDefault(c => c.FieldName == fieldName);
        public void AddRange(GridColumn[] columns) { foreach (var c in columns) Add(c); }

        protected override void InsertItem(int index, GridColumn column) { column.View = m_View; base.InsertItem(index, column); m_View.OnColumnChanged(); }
        protected override void RemoveItem(int index) { this[index].View = null; base.RemoveItem(index); m_View.OnColumnChanged(); }
        protected override void ClearItems() { foreach (var c in this) c.View = null; base.ClearItems(); m_View.OnColumnChanged(); }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);
    /// <summary>
    /// Carries no data in this stub; in XtraGrid these arguments expose the previous and the new
    /// focused row handles.
    /// </summary>
    public class FocusedRowChangedEventArgs : EventArgs
    {
    }

    public delegate void ValidateRowEventHandler(object sender, ValidateRowEventArgs e);
    public class ValidateRowEventArgs : EventArgs
    {
        public ValidateRowEventArgs(object row) { Row = row; }
        public object Row { get; }
        public bool Valid { get; set; } = true;
        public string ErrorText { get; set; } = "";
    }

    /// <summary>A view of a grid: update batching, layout options and its grid.</summary>
    public class BaseView : Component, ISupportInitialize
    {
        GridControl m_Grid;
        protected int m_UpdateCount;

        public string Name { get; set; }
        public OptionsLayoutBase OptionsLayout { get; } = new OptionsLayoutBase();

        public GridControl GridControl
        {
            get => m_Grid;
            set
            {
                if (m_Grid == value) return;
                m_Grid = value;
                if (value == null) return;
                if (value.MainView == null) value.MainView = this; else if (value.MainView == this) Attach();
            }
        }

        /// <summary>Calls are counted; the view redraws and raises its deferred events at the last EndUpdate.</summary>
        public void BeginUpdate() { m_UpdateCount++; }
        public void EndUpdate() { if (m_UpdateCount > 0 && --m_UpdateCount == 0) OnEndUpdate(); }
        public void BeginInit() { BeginUpdate(); }
        public void EndInit() { EndUpdate(); }

        internal virtual void Attach() { }
        protected internal virtual void OnDataSourceChanged() { }
        protected virtual void OnEndUpdate() { }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public delegate void InitNewRowEventHandler(object sender, InitNewRowEventArgs e);
    public class InitNewRowEventArgs : EventArgs
    {
        public InitNewRowEventArgs(int rowHandle) { RowHandle = rowHandle; }
        public int RowHandle { get; }
    }

    #region Designer options

    public class GridOptionsView
    {
        /// <summary>
        /// Only stored: this stub has no group panel and never groups rows, while XtraGrid shows
        /// the group panel by default and lets the user group by dragging column headers there.
        /// </summary>
        public bool ShowGroupPanel { get; set; } = true;
    }

    public class GridOptionsCustomization
    {
        public bool AllowGroup { get; set; } = true;
    }

    public class GridOptionsBehavior
    {
        public bool Editable { get; set; } = true;
        public bool ReadOnly { get; set; }
    }

    #endregion

    /// <summary>
    /// Rows of the grid's data source by handle (list index). Owns the focused row, cell values,
    /// the in-place editor of the focused cell, appended rows and row validation.
    /// </summary>
    public class GridView : BaseView
    {
        const int Invalid = GridControl.InvalidRowHandle;
        IList m_List;
        int m_Focused = Invalid, m_Announced = Invalid, m_Syncing;
        bool m_RebindPending, m_ColumnsDirty;
        GridColumn m_FocusedColumn;
        // the row being edited: validated when it is left; a refused new row is removed,
        // a refused existing row gets its snapshot back
        int m_EditRow = Invalid;
        bool m_EditIsNew;
        Dictionary<string, object> m_Snapshot;
        BaseEdit m_Editor;
        GridColumn m_EditorColumn;
        int m_EditorRow = Invalid;

        public GridView() { Columns = new GridColumnCollection(this); }

        #region Public interface

        public GridColumnCollection Columns { get; }
        public GridOptionsView OptionsView { get; } = new GridOptionsView();
        public GridOptionsCustomization OptionsCustomization { get; } = new GridOptionsCustomization();
        public GridOptionsBehavior OptionsBehavior { get; } = new GridOptionsBehavior();

        public event FocusedRowChangedEventHandler FocusedRowChanged;
        public event ValidateRowEventHandler ValidateRow;
        public event InitNewRowEventHandler InitNewRow;

        public int RowCount => m_List?.Count ?? 0;
        /// <summary>
        /// Handles here are plain indexes into the bound list, so only 0 to RowCount-1 are valid;
        /// in XtraGrid, handles follow the view's sorted and grouped order and are not list
        /// indexes, and group rows get negative handles.
        /// </summary>
        public bool IsValidRowHandle(int rowHandle) => rowHandle >= 0 && rowHandle < RowCount;

        /// <summary>The focused row, or Int32.MinValue; setting an invalid handle clears the focus.</summary>
        public int FocusedRowHandle
        {
            get => IsValidRowHandle(m_Focused) ? m_Focused : Invalid;
            set => FocusRow(value);
        }

        public GridColumn FocusedColumn
        {
            get => m_FocusedColumn ?? Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).FirstOrDefault();
            set { if (m_Editor != null && value != m_EditorColumn) CloseEditor(); m_FocusedColumn = value; PushFocus(); }
        }

        public object GetRow(int rowHandle) => IsValidRowHandle(rowHandle) ? m_List[rowHandle] : null;

        public object GetRowCellValue(int rowHandle, GridColumn column) => GetRowCellValue(rowHandle, column?.FieldName);
        public object GetRowCellValue(int rowHandle, string fieldName)
        {
            object row = GetRow(rowHandle);
            return row == null || string.IsNullOrEmpty(fieldName) ? null : TypeDescriptor.GetProperties(row)[fieldName]?.GetValue(row);
        }
        public object GetFocusedRowCellValue(GridColumn column) => GetRowCellValue(FocusedRowHandle, column);

        public string GetRowCellDisplayText(int rowHandle, GridColumn column)
        {
            object v = GetRowCellValue(rowHandle, column);
            return column?.ColumnEdit is RepositoryItemTextEdit te ? te.GetDisplayText(v) : v == null || v is DBNull ? "" : v.ToString();
        }

        public void SetRowCellValue(int rowHandle, GridColumn column, object value) => SetRowCellValue(rowHandle, column?.FieldName, value);
        public void SetFocusedRowCellValue(GridColumn column, object value) => SetRowCellValue(FocusedRowHandle, column, value);

        /// <summary>Writes a cell into the row object (property or DataRow field); the focused row becomes edited.</summary>
        public void SetRowCellValue(int rowHandle, string fieldName, object value)
        {
            if (!IsValidRowHandle(rowHandle) || string.IsNullOrEmpty(fieldName)) return;
            if (rowHandle == FocusedRowHandle && m_EditRow != rowHandle) BeginEditRow(rowHandle);
            if (!WriteCell(rowHandle, fieldName, value)) return;
            if (m_Editor != null && rowHandle == m_EditorRow && m_EditorColumn.FieldName == fieldName)
                m_Editor.EditValue = Plain(GetRowCellValue(rowHandle, fieldName));
            RefreshRow(rowHandle);
        }

        /// <summary>The first row from startRowHandle whose cell equals value (by string when types differ).</summary>
        public int LocateByValue(int startRowHandle, GridColumn column, object value) => LocateByValue(startRowHandle, column?.FieldName, value);
        public int LocateByValue(int startRowHandle, string fieldName, object value)
        {
            for (int h = Math.Max(0, startRowHandle); h < RowCount; h++)
                if (SameValue(GetRowCellValue(h, fieldName), value)) return h;
            return Invalid;
        }

        /// <summary>Reads the data source again and redraws, keeping the focused handle.</summary>
        public void RefreshData()
        {
            m_List = ListOf(GridControl?.DataSource);
            if (m_UpdateCount > 0) m_RebindPending = true; else Rebind();
        }

        public void RefreshRow(int rowHandle)
        {
            var s = Surface;
            if (s != null && rowHandle >= 0 && rowHandle < s.RowCount) s.InvalidateRow(rowHandle);
        }

        /// <summary>Appends a row to the list, focuses it and raises InitNewRow; it is validated when left.</summary>
        public void AddNewRow()
        {
            // The appended row gets an ordinary list index as its handle here; in XtraGrid, a row
            // added this way is the new item row, with the handle GridControl.NewItemRowHandle,
            // until it is committed.
            CloseEditor();
            ValidateEditRow();
            if (m_List == null || m_List.IsReadOnly || m_List.IsFixedSize) return;
            int h = -1;
            Sync(() =>
            {
                if (m_List is IBindingList bl)
                {
                    if (!bl.AllowNew) return;
                    object item = bl.AddNew();
                    if (!(item is DataRowView)) (bl as ICancelAddNew)?.EndNew(bl.IndexOf(item));
                    h = bl.IndexOf(item);
                }
                else
                {
                    object item;
                    try { item = Activator.CreateInstance(ListBindingHelper.GetListItemType(m_List)); } catch (Exception) { return; }
                    h = m_List.Add(item);
                    ResetSurface();
                }
                if (h >= 0) m_Focused = h;
            });
            if (h < 0) return;
            m_EditRow = h;
            m_EditIsNew = true;
            m_Snapshot = null;
            InitNewRow?.Invoke(this, new InitNewRowEventArgs(h));
            RefreshRow(h);
            Announce(false);
        }

        /// <summary>Removes the row from the list; the focus stays on the same handle (clamped).</summary>
        public void DeleteRow(int rowHandle)
        {
            if (!IsValidRowHandle(rowHandle)) return;
            bool focused = rowHandle == FocusedRowHandle;
            RemoveRow(rowHandle);
            Announce(focused);
        }

        /// <summary>Closes the editor and validates the edited row; false if the row was refused.</summary>
        public bool UpdateCurrentRow()
        {
            CloseEditor();
            return ValidateEditRow();
        }

        #endregion

        #region In-place editor

        public BaseEdit ActiveEditor => m_Editor;

        /// <summary>Opens the editor of the focused cell: the column's ComboBoxEdit, ButtonEdit or a TextEdit.</summary>
        public void ShowEditor()
        {
            int h = FocusedRowHandle;
            GridColumn col = FocusedColumn;
            if (m_Editor != null)
            {
                if (m_EditorRow == h && m_EditorColumn == col) return;
                CloseEditor();
            }
            if (h < 0 || col == null || GridControl == null || !CanEdit(col)) return;
            RepositoryItem ri = col.ColumnEdit;
            BaseEdit ed = ri is RepositoryItemComboBox cb ? new ComboBoxEdit(cb)
                : ri is RepositoryItemButtonEdit be ? new ButtonEdit(be)
                : ri is RepositoryItemMemoEdit me ? new MemoEdit(me)
                : ri is RepositoryItemTextEdit te ? new TextEdit(te) : new TextEdit();
            ed.EditValue = Plain(GetRowCellValue(h, col));
            Rectangle r = CellBounds(h, col);
            ed.Bounds = r.IsEmpty ? new Rectangle(Surface?.Location ?? Point.Empty, new Size(Math.Max(col.Width, 60), 22)) : r;
            ed.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Enter) { CloseEditor(); e.Handled = true; }
                else if (e.KeyCode == Keys.Escape) { HideEditor(); e.Handled = true; }
            };
            m_Editor = ed;
            m_EditorRow = h;
            m_EditorColumn = col;
            GridControl.Controls.Add(ed);
            ed.BringToFront();
            ed.Focus();
        }

        /// <summary>Writes the editor's value into its cell; the editor stays open.</summary>
        public bool PostEditor()
        {
            // This stub raises no editor validation before writing the value, so it always reports
            // success, while XtraGrid's PostEditor can return false when the value is refused.
            if (m_Editor == null) return true;
            object v = m_Editor.EditValue;
            if (!Equals(v, Plain(GetRowCellValue(m_EditorRow, m_EditorColumn)))) SetRowCellValue(m_EditorRow, m_EditorColumn, v);
            return true;
        }

        public void CloseEditor()
        {
            PostEditor();
            HideEditor();
        }

        /// <summary>Closes the editor without posting its value.</summary>
        public void HideEditor()
        {
            BaseEdit ed = m_Editor;
            if (ed == null) return;
            m_Editor = null;
            m_EditorColumn = null;
            m_EditorRow = Invalid;
            ed.Visible = false;
            // disposed later: this may run inside one of the editor's own events
            if (GridControl != null && GridControl.IsHandleCreated) GridControl.BeginInvoke(new MethodInvoker(ed.Dispose)); else ed.Dispose();
        }

        bool CanEdit(GridColumn col) => OptionsBehavior.Editable && !OptionsBehavior.ReadOnly && col.OptionsColumn.AllowEdit && !col.OptionsColumn.ReadOnly;

        /// <summary>The cell's rectangle in the grid control, empty when the cell is not on screen.</summary>
        Rectangle CellBounds(int h, GridColumn col)
        {
            var s = Surface;
            var dc = s?.Columns.Cast<DataGridViewColumn>().FirstOrDefault(c => c.Tag == col);
            if (dc == null || h >= s.RowCount || !s.IsHandleCreated) return Rectangle.Empty;
            Rectangle r = s.GetCellDisplayRectangle(dc.Index, h, false);
            if (r.Width <= 0 || r.Height <= 0) return Rectangle.Empty;
            r.Offset(s.Location);
            return r;
        }

        /// <summary>Keeps the editor over its cell when the grid scrolls or its columns resize.</summary>
        internal void PlaceEditor()
        {
            if (m_Editor == null) return;
            Rectangle r = CellBounds(m_EditorRow, m_EditorColumn);
            m_Editor.Visible = !r.IsEmpty;
            if (!r.IsEmpty) m_Editor.Bounds = r;
        }

        #endregion

        #region Binding and focus

        GridSurface Surface => GridControl?.MainView == this ? GridControl.Surface : null;

        internal override void Attach()
        {
            GridControl.Surface.View = this;
            m_ColumnsDirty = true;
            OnDataSourceChanged();
        }

        protected internal override void OnDataSourceChanged()
        {
            m_List = ListOf(GridControl?.DataSource);
            if (m_UpdateCount > 0) m_RebindPending = true; else Rebind();
        }

        protected override void OnEndUpdate()
        {
            if (m_RebindPending) Rebind();
            else if (m_ColumnsDirty) BuildColumns();
            Announce(false);
        }

        internal void OnColumnChanged()
        {
            m_ColumnsDirty = true;
            if (m_UpdateCount == 0) BuildColumns();
        }

        static IList ListOf(object dataSource)
        {
            object list = dataSource == null ? null : ListBindingHelper.GetList(dataSource);
            return list as IList ?? (list as IEnumerable)?.Cast<object>().ToList();
        }

        void Rebind()
        {
            m_RebindPending = false;
            HideEditor();
            ClearEditState();
            if (Columns.Count == 0 && m_List != null)
            {
                m_UpdateCount++;
                foreach (PropertyDescriptor p in ListBindingHelper.GetListItemProperties(m_List))
                    Columns.Add(new GridColumn { FieldName = p.Name, Caption = p.DisplayName, Name = "col" + p.Name, VisibleIndex = Columns.Count });
                m_UpdateCount--;
            }
            if (RowCount > 0) m_Focused = m_Focused < 0 ? 0 : Math.Min(m_Focused, RowCount - 1);
            var s = Surface;
            if (s != null) Sync(() => { s.DataSource = null; BuildSurfaceColumns(s); s.DataSource = m_List; });
            Announce(false);
        }

        void BuildColumns()
        {
            var s = Surface;
            if (s != null) Sync(() => BuildSurfaceColumns(s));
        }

        void BuildSurfaceColumns(GridSurface s)
        {
            m_ColumnsDirty = false;
            s.Columns.Clear();
            foreach (var c in Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex))
                s.Columns.Add(new DataGridViewTextBoxColumn
                {
                    Name = c.Name ?? "", HeaderText = c.HeaderText, DataPropertyName = c.FieldName, Tag = c,
                    FillWeight = Math.Max(1, Math.Min(c.Width, 1000)), SortMode = DataGridViewColumnSortMode.NotSortable
                });
        }

        void ResetSurface()
        {
            var s = Surface;
            if (s == null) return;
            s.DataSource = null;
            s.DataSource = m_List;
        }

        /// <summary>Runs an action on the surface without taking its focus moves as the user's, then shows the view's focus.</summary>
        internal void Sync(Action action)
        {
            m_Syncing++;
            try { action(); } finally { m_Syncing--; }
            PushFocus();
        }

        /// <summary>Makes the surface's current cell the focused row and column.</summary>
        void PushFocus()
        {
            var s = Surface;
            if (s == null || m_Syncing > 0 || s.RowCount != RowCount || s.ColumnCount == 0) return;
            m_Syncing++;
            try
            {
                if (IsValidRowHandle(m_Focused))
                {
                    var dc = s.Columns.Cast<DataGridViewColumn>().FirstOrDefault(c => c.Tag == FocusedColumn) ?? s.Columns[0];
                    var cell = s.Rows[m_Focused].Cells[dc.Index];
                    if (s.CurrentCell != cell) s.CurrentCell = cell;
                }
                else if (s.CurrentCell != null) s.CurrentCell = null;
            }
            catch (InvalidOperationException) { }
            finally { m_Syncing--; }
        }

        void FocusRow(int h)
        {
            if (!IsValidRowHandle(h)) h = Invalid;
            if (m_Editor != null && h != m_EditorRow) CloseEditor();
            if (m_EditRow != Invalid && m_EditRow != h)
            {
                int edited = m_EditRow, count = RowCount;
                ValidateEditRow();
                if (RowCount < count && h > edited) h--;
            }
            m_Focused = h;
            PushFocus();
            Announce(false);
        }

        /// <summary>Raises FocusedRowChanged if the focused handle differs from the one last announced.</summary>
        void Announce(bool force)
        {
            if (m_UpdateCount > 0) return;
            int h = FocusedRowHandle;
            if (h == m_Announced && !force) return;
            m_Announced = h;
            FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs());
        }

        internal void SurfaceCurrentChanged()
        {
            var s = Surface;
            if (m_Syncing > 0 || s == null || !s.IsHandleCreated) return;
            if (s.IsUserAction)
                s.BeginInvoke(new MethodInvoker(() =>
                {
                    var c = s.CurrentCell;
                    if (c == null) return;
                    m_FocusedColumn = s.Columns[c.ColumnIndex].Tag as GridColumn ?? m_FocusedColumn;
                    FocusRow(c.RowIndex);
                }));
            else
                s.BeginInvoke(new MethodInvoker(PushFocus));
        }

        internal void SurfaceCellClick(int row, int column)
        {
            var s = Surface;
            if (s == null || !s.IsHandleCreated) return;
            s.BeginInvoke(new MethodInvoker(() =>
            {
                if (column >= 0 && column < s.ColumnCount) m_FocusedColumn = s.Columns[column].Tag as GridColumn ?? m_FocusedColumn;
                if (row != FocusedRowHandle) FocusRow(row);
                if (row == FocusedRowHandle && m_FocusedColumn != null && CanEdit(m_FocusedColumn)) ShowEditor();
            }));
        }

        internal void SurfaceFormat(DataGridViewCellFormattingEventArgs e)
        {
            var s = Surface;
            if (s == null || e.ColumnIndex < 0 || !(s.Columns[e.ColumnIndex].Tag is GridColumn col)) return;
            if (col.ColumnEdit is RepositoryItemTextEdit te)
            {
                e.Value = te.GetDisplayText(e.Value);
                e.FormattingApplied = true;
            }
        }

        #endregion

        #region Row editing

        void BeginEditRow(int h)
        {
            if (m_EditRow != Invalid) ValidateEditRow();
            m_EditRow = h;
            m_EditIsNew = false;
            m_Snapshot = new Dictionary<string, object>();
            foreach (var c in Columns.Where(c => c.FieldName.Length > 0))
                m_Snapshot[c.FieldName] = GetRowCellValue(h, c.FieldName);
        }

        void ClearEditState()
        {
            m_EditRow = Invalid;
            m_EditIsNew = false;
            m_Snapshot = null;
        }

        /// <summary>Raises ValidateRow for the edited row; a refused row is reported and removed (new) or restored.</summary>
        bool ValidateEditRow()
        {
            if (m_EditRow == Invalid) return true;
            int h = m_EditRow;
            bool isNew = m_EditIsNew;
            var snapshot = m_Snapshot;
            var e = new ValidateRowEventArgs(GetRow(h));
            ValidateRow?.Invoke(this, e);
            ClearEditState();
            if (e.Valid)
            {
                try { (e.Row as DataRowView)?.EndEdit(); } catch (Exception) { }
                return true;
            }
            string text = !string.IsNullOrEmpty(e.ErrorText) ? e.ErrorText : "The row is not valid.";
            XtraMessageBox.Show(text, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            // A refused row is removed or restored here, and focus is free to move on; in
            // XtraGrid, by default the focus stays on a row that fails validation until the user
            // corrects it or cancels the edit.
            if (isNew) RemoveRow(h);
            else if (snapshot != null)
            {
                foreach (var kv in snapshot) WriteCell(h, kv.Key, kv.Value);
                RefreshRow(h);
            }
            return false;
        }

        void RemoveRow(int h)
        {
            object row = GetRow(h);
            if (row == null) return;
            HideEditor();
            if (m_EditRow == h) ClearEditState(); else if (m_EditRow > h) m_EditRow--;
            Sync(() =>
            {
                if (row is DataRowView drv) { if (drv.IsNew) drv.CancelEdit(); else drv.Delete(); }
                else m_List.RemoveAt(h);
                if (!(m_List is IBindingList)) ResetSurface();
                if (h < m_Focused || m_Focused >= RowCount) m_Focused--;
                if (RowCount == 0) m_Focused = Invalid;
            });
        }

        bool WriteCell(int h, string fieldName, object value)
        {
            object row = GetRow(h);
            PropertyDescriptor p = row == null ? null : TypeDescriptor.GetProperties(row)[fieldName];
            if (p == null || p.IsReadOnly) return false;
            try
            {
                if (row is DataRowView drv)
                {
                    drv[fieldName] = Coerce(value, p.PropertyType) ?? DBNull.Value;
                    if (!drv.IsNew) drv.EndEdit();
                }
                else p.SetValue(row, Coerce(value, p.PropertyType));
                return true;
            }
            catch (Exception) { return false; }
        }

        static object Coerce(object value, Type type)
        {
            if (value is DBNull) value = null;
            Type t = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null) return type.IsValueType && t == type ? Activator.CreateInstance(type) : null;
            if (t.IsInstanceOfType(value)) return value;
            if (t == typeof(string)) return value.ToString();
            TypeConverter tc = TypeDescriptor.GetConverter(t);
            if (tc.CanConvertFrom(value.GetType())) return tc.ConvertFrom(null, CultureInfo.CurrentCulture, value);
            return Convert.ChangeType(value, t, CultureInfo.CurrentCulture);
        }

        static object Plain(object value) => value is DBNull ? null : value;

        static bool SameValue(object a, object b)
        {
            a = Plain(a);
            b = Plain(b);
            if (Equals(a, b)) return true;
            if (a == null || b == null || a.GetType() == b.GetType()) return false;
            return string.Equals(a.ToString(), b.ToString(), StringComparison.OrdinalIgnoreCase);
        }

        #endregion
    }
}
