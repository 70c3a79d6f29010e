// Stand-in for the host program's libraries (ILVSLib, ILStandardLIB): helper functions, layouts and
// resource strings that the module calls. Written from the module's calls; the real host is not
// available.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using ILStandardLIB;

namespace ILVSLib
{
    /// <summary>
    /// Converts loose values: ToInt falls back to the default on null, DBNull or a failed
    /// conversion, and GetGuid gives Guid.Empty for anything unparsable. Layouts are kept as
    /// key=value lines in a per-user file under the application data folder, named from the key and
    /// the control's name. Saving and restoring share VisitLayout, which walks the control tree
    /// over form size, splitter positions and each column's width, visibility and visible index; a
    /// stored #Version unlike the form's FrmLayoutVersion stops a restore. RsrcMngr returns the key
    /// itself when no text is stored for it.
    /// </summary>
    public static class ilLIB
    {
        /// <summary>The host's main window: owner of the module's forms and dialogs.</summary>
        public static Form MainForm { get; set; }

        #region Values
        public static int ToInt(this object value, int defValue)
        {
            if (value == null || value == DBNull.Value) return defValue;
            try { return Convert.ToInt32(value); }
            catch (Exception) { return defValue; }
        }

        public static bool IsGuid(object value)
        {
            Guid g;
            return value is Guid || (value is string && Guid.TryParse((string)value, out g));
        }

        public static Guid GetGuid(object value)
        {
            Guid g;
            if (value is Guid) return (Guid)value;
            return value != null && Guid.TryParse(value.ToString(), out g) ? g : Guid.Empty;
        }
        #endregion

        #region Controls
        public static bool InDesignMode(Control ctrl)
        {
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime) return true;
            for (Control c = ctrl; c != null; c = c.Parent)
                if (c.Site != null && c.Site.DesignMode) return true;
            return false;
        }

        public static void SetColumnVisibility(TreeListColumn column, bool visible)
        {
            column.Visible = visible;
        }

        public static void SetColumnVisibility(GridColumn column, bool visible)
        {
            column.Visible = visible;
        }

        /// <summary>Rejects the validated row when its value in the column is empty.</summary>
        public static bool IsColumnValueNonEmpty(GridColumn column, string rsrcKey, ValidateRowEventArgs e)
        {
            PropertyDescriptor prop = e.Row == null ? null : TypeDescriptor.GetProperties(e.Row)[column.FieldName];
            object value = prop == null ? null : prop.GetValue(e.Row);
            if (value != null && value != DBNull.Value && value.ToString().Trim() != "") return true;
            e.Valid = false;
            e.ErrorText = ilStandardLIB.RsrcMngr.GetStrRsrc(rsrcKey);
            return false;
        }

        public static void SetNumRegEx(Control ctrl, string mask, object options)
        {
        }

        /// <summary>Shows a modal form over the main window when that is on screen.</summary>
        internal static DialogResult ShowModal(Form frm)
        {
            Form owner = MainForm;
            return owner != null && owner.Visible && !owner.IsDisposed ? frm.ShowDialog(owner) : frm.ShowDialog();
        }
        #endregion

        #region Messages
        public static void HandleExceptions(Exception exc, bool showMessage, bool log)
        {
            if (log) Console.Error.WriteLine(exc);
            if (showMessage)
                XtraMessageBox.Show(exc.Message, ilStandardLIB.RsrcMngr.GetStrRsrc("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>Throws for a state that should not happen.</summary>
        public static void ThrowExceptionSNH(string message)
        {
            throw new InvalidOperationException(message);
        }

        public static DialogResult MsgBoxRsrc(string rsrcKey)
        {
            return XtraMessageBox.Show(ilStandardLIB.RsrcMngr.GetStrRsrc(rsrcKey), ilStandardLIB.RsrcMngr.GetStrRsrc("Message"),
                MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        #endregion

        #region Layouts
        /// <summary>
        /// Restores what SaveControlLayout stored for this key and control: the form's size, splitter
        /// positions and the width, visibility and order of the grid and tree columns found inside
        /// (matched by field name; no column is created). False when nothing was stored.
        /// </summary>
        public static bool RestoreControlLayout(Control ctrl, string key)
        {
            string file = LayoutFile(ctrl, key);
            if (!File.Exists(file)) return false;
            Dictionary<string, string> layout = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines(file))
            {
                int i = line.IndexOf('=');
                if (i > 0) layout[line.Substring(0, i)] = line.Substring(i + 1);
            }
            string version;
            if (layout.TryGetValue("#Version", out version) && version != LayoutVersion(ctrl)) return false;
            ApplyLayout(ctrl, layout);
            return true;
        }

        public static void SaveControlLayout(Control ctrl, string key)
        {
            SaveControlLayout(ctrl, key, null);
        }

        public static void SaveControlLayout(Control ctrl, string key, object options)
        {
            Dictionary<string, string> layout = GetLayout(ctrl);
            layout["#Version"] = LayoutVersion(ctrl);
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in layout) lines.Add(pair.Key + "=" + pair.Value);
            string file = LayoutFile(ctrl, key);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllLines(file, lines);
        }

        /// <summary>Replaces the tree's columns by those stored in the stream.</summary>
        public static void RestoreTreeListLayout(TreeList treeList, Stream stream)
        {
            treeList.RestoreLayoutFromStream(stream);
        }

        internal static Dictionary<string, string> GetLayout(Control ctrl)
        {
            Dictionary<string, string> layout = new Dictionary<string, string>();
            VisitLayout(ctrl, layout, false);
            return layout;
        }

        internal static void ApplyLayout(Control ctrl, Dictionary<string, string> layout)
        {
            VisitLayout(ctrl, layout, true);
        }

        static string LayoutFile(Control ctrl, string key)
        {
            string name = (key + "_" + ctrl.Name).Replace('\\', '_').Replace('/', '_');
            foreach (char c in Path.GetInvalidFileNameChars()) name = name.Replace(c, '_');
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "HostStandIn", "Layouts", name + ".layout");
        }

        static string LayoutVersion(Control ctrl)
        {
            return ctrl is ilForm ? ((ilForm)ctrl).FrmLayoutVersion ?? "" : "";
        }

        /// <summary>Reads (restore false) or writes (restore true) the layout values of a control tree.</summary>
        static void VisitLayout(Control ctrl, Dictionary<string, string> layout, bool restore)
        {
            Form form = ctrl as Form;
            if (form != null && form.WindowState == FormWindowState.Normal)
            {
                Value(layout, restore, "Form.Width", () => form.Width, v => form.Width = v);
                Value(layout, restore, "Form.Height", () => form.Height, v => form.Height = v);
            }
            SplitContainerControl split = ctrl as SplitContainerControl;
            if (split != null)
                Value(layout, restore, split.Name + ".SplitterPosition", () => split.SplitterPosition, v => split.SplitterPosition = v);
            if (ctrl is TreeList)
                foreach (TreeListColumn col in ((TreeList)ctrl).Columns)
                    Column(layout, restore, ctrl.Name + "." + col.FieldName, () => col.Width, v => col.Width = v,
                        () => col.Visible, v => col.Visible = v, () => col.VisibleIndex, v => col.VisibleIndex = v);
            GridView view = ctrl is GridControl ? ((GridControl)ctrl).MainView as GridView : null;
            if (view != null)
                foreach (GridColumn col in view.Columns)
                    Column(layout, restore, ctrl.Name + "." + col.FieldName, () => col.Width, v => col.Width = v,
                        () => col.Visible, v => col.Visible = v, () => col.VisibleIndex, v => col.VisibleIndex = v);
            foreach (Control child in ctrl.Controls)
                VisitLayout(child, layout, restore);
        }

        static void Column(Dictionary<string, string> layout, bool restore, string key, Func<int> getWidth, Action<int> setWidth,
            Func<bool> getVisible, Action<bool> setVisible, Func<int> getIndex, Action<int> setIndex)
        {
            Value(layout, restore, key + ".Width", getWidth, setWidth);
            Value(layout, restore, key + ".Visible", () => getVisible() ? 1 : 0, v => setVisible(v != 0));
            if (!restore || getVisible())
                Value(layout, restore, key + ".VisibleIndex", getIndex, setIndex);
        }

        static void Value(Dictionary<string, string> layout, bool restore, string key, Func<int> get, Action<int> set)
        {
            string text;
            int value;
            if (!restore) layout[key] = get().ToString();
            else if (layout.TryGetValue(key, out text) && int.TryParse(text, out value)) set(value);
        }
        #endregion
    }

    public static class ilUIUtils
    {
        public static void AssignDataSource(this TreeList treeList, object dataSource)
        {
            treeList.DataSource = dataSource;
        }

        public static void AssignDataSource(this GridControl grid, object dataSource)
        {
            grid.DataSource = dataSource;
        }

        /// <summary>Lets each ilUserControl in the control tree release what it holds before it goes.</summary>
        public static void CallBeforeDestruction(Control ctrl)
        {
            if (ctrl == null) return;
            foreach (Control child in ctrl.Controls) CallBeforeDestruction(child);
            if (ctrl is ilUserControl) ((ilUserControl)ctrl).BeforeDestruction();
        }
    }
}

namespace ILStandardLIB
{
    public static class ilStandardLIB
    {
        /// <summary>Prefix of the auxiliary names that panels give their controls.</summary>
        public const string CtrlAuxNamePrefix = "ilAux_";

        /// <summary>The host's resources: English strings and (blank) images.</summary>
        public static class RsrcMngr
        {
            static readonly Dictionary<string, string> m_Strings = new Dictionary<string, string>
            {
                { "DeleteMeasurement", "Delete the selected measurement?" },
                { "ConfirmDelete", "Confirm delete" },
                { "ErrorInExpression", "The expression has an error." },
                { "EmptyFunction", "The expression must not be empty." },
                { "ResetLayout", "Reset layout" },
                { "Error", "Error" },
                { "Message", "Message" },
                { "Open", "Open" },
                { "Properties", "Properties" },
                { "ExpandAll", "Expand all" },
                { "CollapseAll", "Collapse all" },
                { "Test", "Test" },
                { "IfcOpen", "Open" },
                { "IfcEdit", "Edit" },
                { "IfcAdd", "Add" },
                { "IfcDelete", "Delete" },
                { "TreeDelegate", "Select model" },
                { "TreeEdit", "Edit" },
                { "TreeAdd", "Add" },
                { "TreeDelete", "Delete" },
                { "SelectModel", "Select model" },
                { "SelectWbsItem", "Select WBS item" },
                { "NoneItem", "(none)" },
                { "Ok", "OK" },
                { "Cancel", "Cancel" },
            };

            /// <summary>The text for the key, or the key itself when there is none.</summary>
            public static string GetStrRsrc(string key)
            {
                string text;
                return key != null && m_Strings.TryGetValue(key, out text) ? text : key;
            }

            /// <summary>Adds a blank 16x16 image under each of the ';'-separated keys.</summary>
            public static void LoadImages(ImageList images, string keys)
            {
                if (images == null || keys == null) return;
                foreach (string key in keys.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                    if (!images.Images.ContainsKey(key.Trim()))
                        images.Images.Add(key.Trim(), new Bitmap(16, 16));
            }
        }
    }
}
