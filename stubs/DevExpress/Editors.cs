// Stand-in for DevExpress XtraEditors (not served by NuGet): text, button, combo and memo editors,
// panels, split container, message box and filter control on System.Windows.Forms, written from
// the module's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles { NoBorder }
    public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }
    public enum ShowDropDown { Never }
    public enum ButtonPredefines { Combo, DropDown, Ellipsis }

    public class EditorButtonImageOptions { }

    /// <summary>A button of a button editor; what it does is up to the ButtonClick handlers.</summary>
    public class EditorButton
    {
        public EditorButton() : this(ButtonPredefines.Ellipsis) { }
        public EditorButton(ButtonPredefines kind) { Kind = kind; }
        /// <summary>
        /// Only kind, caption, width, enabled, visible and tag are kept. The image options,
        /// shortcut, appearances, tool tips and isLeft are dropped, so a button meant for the left
        /// still shows at the right. DevExpress puts isLeft buttons before the text.
        /// </summary>
        public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft,
            EditorButtonImageOptions imageOptions, KeyShortcut shortcut, SerializableAppearanceObject appearance,
            SerializableAppearanceObject appearanceHovered, SerializableAppearanceObject appearancePressed,
            SerializableAppearanceObject appearanceDisabled, string toolTip, object tag, object superTip, ToolTipAnchor toolTipAnchor)
            : this(kind)
        {
            Caption = caption; Width = width; Enabled = enabled; Visible = visible; Tag = tag;
        }

        public ButtonPredefines Kind { get; set; }
        public string Caption { get; set; } = "";
        public int Width { get; set; } = -1;
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        public object Tag { get; set; }

        /// <summary>The text the stand-in draws on the button.</summary>
        internal string Face => !string.IsNullOrEmpty(Caption) ? Caption
            : Kind == ButtonPredefines.Combo || Kind == ButtonPredefines.DropDown ? "v" : Kind == ButtonPredefines.Ellipsis ? "..." : Kind.ToString();
    }

    public class EditorButtonCollection : Collection<EditorButton>
    {
        internal event EventHandler Changed;
        public void AddRange(EditorButton[] buttons) { foreach (var b in buttons) Add(b); }
        protected override void InsertItem(int index, EditorButton item) { base.InsertItem(index, item); Changed?.Invoke(this, EventArgs.Empty); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); Changed?.Invoke(this, EventArgs.Empty); }
        protected override void ClearItems() { base.ClearItems(); Changed?.Invoke(this, EventArgs.Empty); }
    }

    public class ComboBoxItemCollection : Collection<object>
    {
        public void AddRange(IEnumerable items) { foreach (var i in items) Add(i); }
    }

    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);
    public class ButtonPressedEventArgs : EventArgs
    {
        public ButtonPressedEventArgs(EditorButton button) { Button = button; }
        public EditorButton Button { get; }
    }

    public delegate void CustomDisplayTextEventHandler(object sender, CustomDisplayTextEventArgs e);
    public class CustomDisplayTextEventArgs : EventArgs
    {
        public CustomDisplayTextEventArgs(object value, string displayText) { Value = value; DisplayText = displayText; }
        public object Value { get; }
        public string DisplayText { get; set; }
    }
}

namespace DevExpress.XtraEditors.Mask
{
    /// <summary>Input mask settings: held, not enforced.</summary>
    public class MaskProperties
    {
        public bool ShowPlaceHolders { get; set; } = true;
    }
}

namespace DevExpress.XtraEditors.Repository
{
    #region Repository items (editor settings, shared by in-place editors)

    public class RepositoryItemTextEdit : RepositoryItem
    {
        internal event EventHandler Changed;
        public MaskProperties Mask { get; } = new MaskProperties();
        public event CustomDisplayTextEventHandler CustomDisplayText;

        /// <summary>The text shown for a value: its string, or what CustomDisplayText makes of it.</summary>
        public virtual string GetDisplayText(object value)
        {
            var e = new CustomDisplayTextEventArgs(value, value == null || value is DBNull ? "" : value.ToString());
            try { CustomDisplayText?.Invoke(this, e); } catch (Exception) { }
            return e.DisplayText ?? "";
        }

        protected void OnChanged() { Changed?.Invoke(this, EventArgs.Empty); }
    }

    public class RepositoryItemMemoEdit : RepositoryItemTextEdit
    {
    }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        TextEditStyles m_TextEditStyle;

        public RepositoryItemButtonEdit() { Buttons.Changed += (s, e) => OnChanged(); }
        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();
        public TextEditStyles TextEditStyle { get => m_TextEditStyle; set { m_TextEditStyle = value; OnChanged(); } }
        public event ButtonPressedEventHandler ButtonClick;

        /// <summary>Raises ButtonClick with the editor that owns the pressed button as sender.</summary>
        internal void RaiseButtonClick(object editor, EditorButton button)
        {
            ButtonClick?.Invoke(editor, new ButtonPressedEventArgs(button));
        }
    }

    public class RepositoryItemComboBox : RepositoryItemButtonEdit
    {
        public ComboBoxItemCollection Items { get; } = new ComboBoxItemCollection();
    }

    /// <summary>
    /// This item holds no popup control and is only a plain button editor. DevExpress's popup
    /// container editor drops down a PopupControl when its button is pressed.
    /// </summary>
    public class RepositoryItemPopupContainerEdit : RepositoryItemButtonEdit
    {
    }

    /// <summary>
    /// ColorAlignment and ShowDropDown are only stored, and no color swatch or color picker is ever
    /// shown. DevExpress's color editor draws the color and offers a picker.
    /// </summary>
    public class RepositoryItemColorEdit : RepositoryItemButtonEdit
    {
        public HorzAlignment ColorAlignment { get; set; }
        public ShowDropDown ShowDropDown { get; set; }
    }

    /// <summary>
    /// It adds no settings of its own beyond RepositoryItem's name and AutoHeight. DevExpress's
    /// check item also holds the checked and unchecked values and the check style.
    /// </summary>
    public class RepositoryItemCheckEdit : RepositoryItem
    {
    }

    #endregion
}

namespace DevExpress.XtraEditors
{
    public enum PopupCloseMode { Normal, Immediate }
    public enum SplitPanelVisibility { Both, Panel1, Panel2 }
    public enum SplitFixedPanel { None, Panel1, Panel2 }

    #region Editors

    /// <summary>Base of the editors: a value (EditValue) shown as text in an inner text box.</summary>
    public class BaseEdit : Control
    {
        protected readonly TextBox m_Box = new TextBox { Dock = DockStyle.Fill };
        protected readonly RepositoryItemTextEdit m_Properties;
        readonly List<Action> m_Unhooks = new List<Action>();
        object m_EditValue;
        bool m_ReadOnly, m_Pushing, m_Modified;

        internal BaseEdit(RepositoryItemTextEdit properties)
        {
            m_Properties = properties;
            Size = new Size(100, 20);
            Controls.Add(m_Box);
            m_Box.TextChanged += Box_TextChanged;
            m_Box.Validated += (s, e) => { if (m_Modified && !ReadOnly) DoValidate(); };
            m_Box.KeyDown += (s, e) => OnKeyDown(e);
            m_Box.DragEnter += (s, e) => OnDragEnter(e);
            m_Box.DragOver += (s, e) => OnDragOver(e);
            m_Box.DragDrop += (s, e) => OnDragDrop(e);
            m_Properties.Changed += Properties_Changed;
            DataBindings.CollectionChanged += (s, e) => HookBindingSources();
        }

        public IDXMenuManager MenuManager { get; set; }

        public object EditValue
        {
            get => m_EditValue;
            set
            {
                bool changed = !Equals(m_EditValue, value);
                m_EditValue = value;
                m_Pushing = true;
                try { m_Box.Text = m_Properties.GetDisplayText(value); } finally { m_Pushing = false; }
                m_Modified = false;
                if (changed) OnEditValueChanged();
            }
        }

        public override string Text
        {
            get => m_Box.Text;
            set { if (m_Properties == null) base.Text = value; else EditValue = value; }
        }

        public virtual bool ReadOnly { get => m_ReadOnly; set { m_ReadOnly = value; UpdateState(); } }
        public override bool AllowDrop { get => base.AllowDrop; set { base.AllowDrop = value; m_Box.AllowDrop = value; } }
        public int SelectionStart { get => m_Box.SelectionStart; set => m_Box.SelectionStart = value; }
        public int SelectionLength { get => m_Box.SelectionLength; set => m_Box.SelectionLength = value; }

        /// <summary>Writes the editor's value through its data bindings.</summary>
        public bool DoValidate(PopupCloseMode closeMode)
        {
            // Here validation never fails: the close mode is ignored, every binding is written and
            // true is returned. DevExpress's DoValidate runs the editor's validation and can
            // return false.
            foreach (Binding b in DataBindings) b.WriteValue();
            m_Modified = false;
            return true;
        }
        public bool DoValidate() => DoValidate(PopupCloseMode.Normal);

        protected virtual bool TextEditable => !ReadOnly;
        protected virtual void OnEditValueChanged() { }
        protected virtual void UpdateState() { m_Box.ReadOnly = !TextEditable; }

        void Box_TextChanged(object sender, EventArgs e)
        {
            if (!m_Pushing)
            {
                m_EditValue = m_Box.Text;
                m_Modified = true;
                OnEditValueChanged();
            }
            OnTextChanged(e);
        }

        /// <summary>
        /// Reads a bound value again when its source property changes (PropertyChanged or
        /// XxxChanged), which Mono's bindings do not do for single objects.
        /// </summary>
        void HookBindingSources()
        {
            foreach (var unhook in m_Unhooks) unhook();
            m_Unhooks.Clear();
            foreach (Binding b in DataBindings)
            {
                object source = b.DataSource;
                string member = b.BindingMemberInfo.BindingMember;
                if (source == null || source is IList || source is IListSource || member.Contains(".")) continue;
                PropertyDescriptor pd = TypeDescriptor.GetProperties(source)[member];
                if (pd == null) continue;
                EventHandler handler = (s, e) => { try { if (!IsDisposed) b.ReadValue(); } catch (Exception) { } };
                pd.AddValueChanged(source, handler);
                m_Unhooks.Add(() => pd.RemoveValueChanged(source, handler));
            }
        }

        void Properties_Changed(object sender, EventArgs e)
        {
            if (InvokeRequired) return;
            UpdateState();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_Properties.Changed -= Properties_Changed;
                foreach (var unhook in m_Unhooks) unhook();
                m_Unhooks.Clear();
            }
            base.Dispose(disposing);
        }
    }

    public class TextEdit : BaseEdit
    {
        public TextEdit() : this(new RepositoryItemTextEdit()) { }
        internal TextEdit(RepositoryItemTextEdit properties) : base(properties) { UpdateState(); }
        public RepositoryItemTextEdit Properties => m_Properties;
    }

    public class MemoEdit : TextEdit
    {
        public MemoEdit() : this(new RepositoryItemMemoEdit()) { }
        internal MemoEdit(RepositoryItemMemoEdit properties) : base(properties)
        {
            m_Box.Multiline = true;
            m_Box.AcceptsReturn = true;
            m_Box.ScrollBars = ScrollBars.Vertical;
        }
        public new RepositoryItemMemoEdit Properties => (RepositoryItemMemoEdit)m_Properties;
    }

    /// <summary>A text editor with buttons at its right; pressing one raises ButtonClick.</summary>
    public class ButtonEdit : TextEdit
    {
        readonly FlowLayoutPanel m_ButtonsPanel = new FlowLayoutPanel { Dock = DockStyle.Right, AutoSize = true, WrapContents = false, Padding = Padding.Empty };

        public ButtonEdit() : this(new RepositoryItemButtonEdit()) { }
        internal ButtonEdit(RepositoryItemButtonEdit properties) : base(properties)
        {
            Controls.Add(m_ButtonsPanel);
            m_ButtonsPanel.BringToFront();
            m_Box.BringToFront();
            UpdateState();
        }

        public new RepositoryItemButtonEdit Properties => (RepositoryItemButtonEdit)m_Properties;

        public event ButtonPressedEventHandler ButtonClick
        {
            add => Properties.ButtonClick += value;
            remove => Properties.ButtonClick -= value;
        }

        /// <summary>Presses a button as a click would: raises ButtonClick unless read-only or disabled.</summary>
        public virtual void PerformClick(EditorButton button)
        {
            if (button == null || ReadOnly || !button.Enabled) return;
            Properties.RaiseButtonClick(this, button);
        }

        /// <summary>
        /// With HideTextEditor the inner text box is only made read-only and stays visible.
        /// DevExpress hides the text area and leaves only the buttons.
        /// </summary>
        protected override bool TextEditable => base.TextEditable && Properties.TextEditStyle == TextEditStyles.Standard;

        protected override void UpdateState()
        {
            base.UpdateState();
            if (m_ButtonsPanel == null) return;
            m_ButtonsPanel.Controls.Clear();
            foreach (EditorButton eb in Properties.Buttons.Where(b => b.Visible))
            {
                var b = new Button { Text = eb.Face, Tag = eb, Enabled = eb.Enabled && !ReadOnly, Margin = Padding.Empty, FlatStyle = FlatStyle.Flat };
                b.Size = new Size(eb.Width > 0 ? eb.Width : Math.Max(20, TextRenderer.MeasureText(b.Text, b.Font).Width + 8), 20);
                b.Click += (s, e) => PerformClick(eb);
                m_ButtonsPanel.Controls.Add(b);
            }
        }
    }

    /// <summary>A button editor whose combo button drops down Properties.Items.</summary>
    public class ComboBoxEdit : ButtonEdit
    {
        ContextMenuStrip m_DropDown;

        public ComboBoxEdit() : this(new RepositoryItemComboBox()) { }
        internal ComboBoxEdit(RepositoryItemComboBox properties) : base(properties) { }

        public new RepositoryItemComboBox Properties => (RepositoryItemComboBox)m_Properties;
        public event EventHandler SelectedValueChanged;

        public object SelectedItem { get => EditValue; set => EditValue = value; }

        public override void PerformClick(EditorButton button)
        {
            base.PerformClick(button);
            if (button != null && !ReadOnly && button.Enabled && (button.Kind == ButtonPredefines.Combo || button.Kind == ButtonPredefines.DropDown)) ShowPopup();
        }

        /// <summary>Drops down the items below the editor; choosing one selects it.</summary>
        public void ShowPopup()
        {
            // The drop-down is a ContextMenuStrip of the items' strings, rebuilt on each call, and
            // nothing opens before the handle exists. DevExpress opens its own popup list.
            m_DropDown?.Dispose();
            m_DropDown = new ContextMenuStrip();
            foreach (object item in Properties.Items)
            {
                object chosen = item;
                m_DropDown.Items.Add(item?.ToString() ?? "", null, (s, e) => SelectedItem = chosen);
            }
            if (IsHandleCreated) m_DropDown.Show(this, new Point(0, Height));
        }

        protected override void OnEditValueChanged()
        {
            base.OnEditValueChanged();
            SelectedValueChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) m_DropDown?.Dispose();
            base.Dispose(disposing);
        }
    }

    #endregion

    #region Simple controls

    public class LabelControl : Label
    {
        public LabelControl() { AutoSize = true; }
    }

    public class SimpleButton : Button
    {
    }

    public class PanelControl : Panel, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>A group box with its Text as caption.</summary>
    public class GroupControl : GroupBox, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class SplitGroupPanel : PanelControl
    {
    }

    /// <summary>Two panels with a movable splitter; SplitterPosition is the fixed panel's size.</summary>
    public class SplitContainerControl : Control, ISupportInitialize
    {
        const int SplitterSize = 5;
        readonly Control m_Splitter = new Control();
        bool m_Horizontal = true, m_Dragging;
        int m_Position = 100;
        SplitPanelVisibility m_Visibility;
        SplitFixedPanel m_FixedPanel = SplitFixedPanel.Panel1;

        public SplitContainerControl()
        {
            Size = new Size(400, 300);
            Controls.Add(Panel1);
            Controls.Add(m_Splitter);
            Controls.Add(Panel2);
            m_Splitter.MouseDown += (s, e) => { m_Dragging = e.Button == MouseButtons.Left; m_Splitter.Capture = m_Dragging; };
            m_Splitter.MouseUp += (s, e) => { m_Dragging = false; m_Splitter.Capture = false; };
            m_Splitter.MouseMove += Splitter_MouseMove;
            UpdateSplitterCursor();
        }

        public SplitGroupPanel Panel1 { get; } = new SplitGroupPanel { Name = "Panel1" };
        public SplitGroupPanel Panel2 { get; } = new SplitGroupPanel { Name = "Panel2" };

        /// <summary>True puts the panels side by side, false one above the other.</summary>
        public bool Horizontal { get => m_Horizontal; set { m_Horizontal = value; UpdateSplitterCursor(); PerformLayout(); } }
        public int SplitterPosition
        {
            get => m_Position;
            set { m_Position = value; PerformLayout(); }
        }
        public SplitPanelVisibility PanelVisibility { get => m_Visibility; set { m_Visibility = value; PerformLayout(); } }
        public SplitFixedPanel FixedPanel { get => m_FixedPanel; set { m_FixedPanel = value; PerformLayout(); } }

        public void BeginInit() { }
        public void EndInit() { PerformLayout(); }

        void UpdateSplitterCursor() { m_Splitter.Cursor = m_Horizontal ? Cursors.VSplit : Cursors.HSplit; }

        void Splitter_MouseMove(object sender, MouseEventArgs e)
        {
            if (!m_Dragging) return;
            Point p = PointToClient(Cursor.Position);
            int total = m_Horizontal ? ClientSize.Width : ClientSize.Height, first = m_Horizontal ? p.X : p.Y;
            SplitterPosition = Math.Max(0, m_FixedPanel == SplitFixedPanel.Panel2 ? total - SplitterSize - first : first);
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            Rectangle r = ClientRectangle;
            bool both = m_Visibility == SplitPanelVisibility.Both;
            Panel1.Visible = m_Visibility != SplitPanelVisibility.Panel2;
            Panel2.Visible = m_Visibility != SplitPanelVisibility.Panel1;
            m_Splitter.Visible = both;
            if (!both)
            {
                (Panel1.Visible ? Panel1 : Panel2).Bounds = r;
                return;
            }
            int total = m_Horizontal ? r.Width : r.Height;
            int pos = Math.Max(0, Math.Min(m_Position, total - SplitterSize));
            int first = m_FixedPanel == SplitFixedPanel.Panel2 ? Math.Max(0, total - SplitterSize - pos) : pos;
            int rest = Math.Max(0, total - first - SplitterSize);
            if (m_Horizontal)
            {
                Panel1.Bounds = new Rectangle(0, 0, first, r.Height);
                m_Splitter.Bounds = new Rectangle(first, 0, SplitterSize, r.Height);
                Panel2.Bounds = new Rectangle(first + SplitterSize, 0, rest, r.Height);
            }
            else
            {
                Panel1.Bounds = new Rectangle(0, 0, r.Width, first);
                m_Splitter.Bounds = new Rectangle(0, first, r.Width, SplitterSize);
                Panel2.Bounds = new Rectangle(0, first + SplitterSize, r.Width, rest);
            }
        }
    }

    #endregion

    #region Message box

    /// <summary>A modal message form ("XtraMessageBoxForm") with one button per answer.</summary>
    public static class XtraMessageBox
    {
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => Show(null, text, caption, buttons, icon);

        /// <summary>
        /// The icon argument is ignored, and the buttons show the DialogResult names as their
        /// captions. XtraMessageBox draws the icon and uses localized captions.
        /// </summary>
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            DialogResult[] answers = Answers(buttons);
            using (var form = new Form { Name = "XtraMessageBoxForm", Text = caption ?? "", FormBorderStyle = FormBorderStyle.FixedDialog,
                MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false, StartPosition = FormStartPosition.CenterScreen })
            {
                var label = new Label { Name = "lblText", Text = text ?? "", Location = new Point(12, 12), AutoSize = false };
                Size textSize = TextRenderer.MeasureText(label.Text, label.Font, new Size(420, 0), TextFormatFlags.WordBreak);
                label.Size = new Size(textSize.Width + 8, textSize.Height + 4);
                form.Controls.Add(label);
                int width = Math.Max(label.Right + 12, answers.Length * 81 + 12);
                int top = label.Bottom + 16;
                for (int i = 0; i < answers.Length; i++)
                {
                    var b = new Button { Name = "btn" + answers[i], Text = answers[i].ToString(), DialogResult = answers[i], Size = new Size(75, 23) };
                    b.Location = new Point(width - (answers.Length - i) * 81, top);
                    form.Controls.Add(b);
                    if (i == 0) form.AcceptButton = b;
                    if (answers[i] == DialogResult.Cancel || answers[i] == DialogResult.No) form.CancelButton = b;
                }
                form.ClientSize = new Size(width, top + 35);
                return owner == null ? form.ShowDialog() : form.ShowDialog(owner);
            }
        }

        static DialogResult[] Answers(MessageBoxButtons buttons) => buttons switch
        {
            MessageBoxButtons.OKCancel => new[] { DialogResult.OK, DialogResult.Cancel },
            MessageBoxButtons.YesNo => new[] { DialogResult.Yes, DialogResult.No },
            MessageBoxButtons.YesNoCancel => new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel },
            MessageBoxButtons.RetryCancel => new[] { DialogResult.Retry, DialogResult.Cancel },
            MessageBoxButtons.AbortRetryIgnore => new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore },
            _ => new[] { DialogResult.OK },
        };
    }

    #endregion

    #region Filter control

    /// <summary>
    /// Lists the fields of SourceControl (a DataTable's columns, or a list's item properties) and
    /// holds the filter string in a text box; double-clicking a field inserts "[field]".
    /// </summary>
    public class FilterControl : Control
    {
        /// <summary>
        /// The filter is free text in a box that is never parsed or checked. DevExpress's
        /// FilterControl edits the criteria as a tree of conditions.
        /// </summary>
        readonly ListBox m_Fields = new ListBox { Name = "lbFields", Dock = DockStyle.Left, Width = 160, IntegralHeight = false };
        readonly TextBox m_Filter = new TextBox { Name = "tbFilter", Dock = DockStyle.Fill, Multiline = true, ScrollBars = ScrollBars.Vertical };
        object m_Source;

        public FilterControl()
        {
            Controls.Add(m_Filter);
            Controls.Add(m_Fields);
            m_Fields.DoubleClick += (s, e) =>
            {
                if (m_Fields.SelectedItem == null) return;
                int at = m_Filter.SelectionStart;
                m_Filter.Text = m_Filter.Text.Insert(at, "[" + m_Fields.SelectedItem + "]");
            };
        }

        public string[] FieldNames => m_Fields.Items.Cast<string>().ToArray();

        public object SourceControl
        {
            get => m_Source;
            set
            {
                m_Source = value;
                m_Fields.Items.Clear();
                if (value is DataTable table)
                    foreach (DataColumn c in table.Columns) m_Fields.Items.Add(c.ColumnName);
                else if (value != null)
                    foreach (PropertyDescriptor p in ListBindingHelper.GetListItemProperties(value)) m_Fields.Items.Add(p.Name);
            }
        }
    }

    #endregion
}
