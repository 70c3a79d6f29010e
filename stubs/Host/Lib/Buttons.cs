// Stand-in for the host program's libraries (ILVSLib, bririzoLib): command buttons that the module's
// panels and forms put on their bars and popup menus. Written from the module's calls; the real host
// is not available.
using System.Collections.Generic;
using System.Drawing;
using DevExpress.XtraBars;
using ILStandardLIB;

namespace bririzoLib
{
    /// <summary>The module's panels, as the host knows them.</summary>
    public enum ProjectPanel { ppIfcModelTree, IfcMsrmntsGridCtrl, Ifc_Msrmnts_Tree, IfcWbsMsrmntsTree, IFCCalcsSection }

    /// <summary>The host's commands; each has a caption among the resource strings under its own name.</summary>
    public enum BarMngrItem
    {
        Open, Properties, ExpandAll, CollapseAll, Test,
        IfcOpen, IfcEdit, IfcAdd, IfcDelete,
        TreeDelegate, TreeEdit, TreeAdd, TreeDelete
    }

    public enum BarMngrCateg { File, Command, View, Tools, TreeView, TreeEdit }

    /// <summary>Fixed item ids of the tree commands.</summary>
    public enum BarButtonId { TreeDelegate = 101, TreeEdit, TreeAdd, TreeDelete }

    public class BarButtonBririzo : ILVSLib.BarButton
    {
    }
}

namespace ILVSLib
{
    using bririzoLib;

    /// <summary>A command to create in a bar manager: its item id, its host command and category.</summary>
    public class BarButton
    {
        public int Id { get; set; }
        public BarMngrItem Item { get; set; }
        public string Category { get; set; }

        static Bitmap m_BlankImage;

        /// <summary>
        /// Creates one bar item per button (caption from the resources, blank image), wired to the
        /// handler. The item's Tag is the button, so MainCtrl.GetButton finds it by its command.
        /// </summary>
        public static void AddToBarManager(BarManager manager, BarButton[] buttons, ItemClickEventHandler handler)
        {
            if (m_BlankImage == null) m_BlankImage = new Bitmap(16, 16);
            foreach (BarButton button in buttons)
            {
                BarButtonItem item = new BarButtonItem();
                item.Id = button.Id;
                item.Name = "bbi" + button.Item;
                item.Caption = ilStandardLIB.RsrcMngr.GetStrRsrc(button.Item.ToString());
                item.Glyph = m_BlankImage;
                item.Tag = button;
                if (handler != null) item.ItemClick += handler;
                manager.Items.Add(item);
            }
            if (manager.MaxItemId <= MaxId(buttons)) manager.MaxItemId = MaxId(buttons) + 1;
        }

        static int MaxId(BarButton[] buttons)
        {
            int max = 0;
            foreach (BarButton b in buttons) if (b.Id > max) max = b.Id;
            return max;
        }
    }

    /// <summary>A link to show on a bar or popup menu: the id of an item already in the bar manager.</summary>
    public class ButtonLink
    {
        public int Id { get; }
        public bool BeginGroup { get; }

        public ButtonLink(int id, bool beginGroup)
        {
            Id = id; BeginGroup = beginGroup;
        }

        public static void AddToBar(Bar bar, List<ButtonLink> links, object options)
        {
            if (bar == null) return;
            foreach (ButtonLink link in links)
            {
                BarItem item = FindItem(bar.Manager, link.Id);
                if (item != null) bar.ItemLinks.Add(item, link.BeginGroup);
            }
        }

        public static void AddToPopup(PopupMenu popup, List<ButtonLink> links)
        {
            if (popup == null) return;
            foreach (ButtonLink link in links)
            {
                BarItem item = FindItem(popup.Manager, link.Id);
                if (item != null) popup.ItemLinks.Add(item, link.BeginGroup);
            }
        }

        static BarItem FindItem(BarManager manager, int id)
        {
            if (manager == null) return null;
            // The last one added wins, so a command beats a designer item that has the same id.
            for (int i = manager.Items.Count - 1; i >= 0; i--)
                if (manager.Items[i].Id == id) return manager.Items[i];
            return null;
        }
    }
}
