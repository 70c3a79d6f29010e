// Stand-in for DevExpress WinForms utilities (not served by NuGet): appearance, tool tips and
// shortcuts as plain settings, written from the module's calls.
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum HorzAlignment { Center }
    public enum ToolTipAnchor { Default }

    #region Appearance

    public class AppearanceOptions
    {
        public bool UseFont { get; set; }
    }

    public class AppearanceObject
    {
        public Font Font { get; set; }
        public AppearanceOptions Options { get; } = new AppearanceOptions();
    }

    public class SerializableAppearanceObject : AppearanceObject
    {
    }

    #endregion

    /// <summary>Tool tip settings shared by the controls of a panel: held, not drawn.</summary>
    public class ToolTipController : System.ComponentModel.Component
    {
        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }

    public class KeyShortcut
    {
        public KeyShortcut(Keys key) { }
    }
}

namespace DevExpress.Utils.Menu
{
    /// <summary>What a control's MenuManager is: the bar manager that owns its menus.</summary>
    public interface IDXMenuManager
    {
    }
}
