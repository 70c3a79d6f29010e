using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using bririzoLib;
using bririzoMsrmntsIfc;
using DevExpress.XtraBars;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using Host;
using sysaRix;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The module started as the host starts it, on a temporary copy of the test project (Small.ifc
    /// and a WBS), with the main window shown. Dispose closes the window and deletes the copy.
    /// </summary>
    public class Session : IDisposable
    {
        public static readonly Guid SmallId = HostServices.FolderProject.StableGuid("Small.ifc");
        public readonly string Folder;
        public HostMainFrm Main;

        public Session(string folder = null)
        {
            Folder = folder;
            if (Folder == null)
                Folder = DataFolder();
            // Saved layouts (the host keeps them under ApplicationData) stay with the session, restarts included.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Folder, ".config"));
            Main = HostProgram.Open(Folder);
            Main.Show();
            Pump();
        }

        public IProjectDomainExt Proj { get { return Main.Project; } }
        public ProjectModuleUIIfc Module { get { return (ProjectModuleUIIfc)Proj.ProjUI.ActiveModule; } }
        public T Panel<T>(ProjectPanel id) where T : Control { return (T)Module.GetPanel(id); }
        public IfcModel Model { get { return MsrmntsIfcIntfc.IfcModel(Proj); } }

        /// <summary>Opens the test model as the mediator does for every caller.</summary>
        public OpeningSheetResult OpenModel()
        {
            OpeningSheetResult res = MsrmntsIfcUIIntfc.IfcOpenModel(Proj, SmallId);
            Pump();
            return res;
        }

        /// <summary>Closes the window (project closing) and starts the host again on the same folder.</summary>
        public void Restart()
        {
            Close();
            Main = HostProgram.Open(Folder);
            Main.Show();
            Pump();
        }

        void Close()
        {
            IfcMsrmntFrm.CloseIfcMsrmntFrm();
            Main.Close();
            Main.Dispose();
            Pump();
        }

        public void Dispose()
        {
            Close();
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }

        /// <summary>A new temporary folder holding a copy of the test data.</summary>
        public static string DataFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "ifcmsr-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            foreach (string f in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data")))
                File.Copy(f, Path.Combine(folder, Path.GetFileName(f)));
            return folder;
        }

        #region UI helpers
        public static IEnumerable<TreeListNode> All(IEnumerable<TreeListNode> nodes)
        {
            foreach (TreeListNode n in nodes) { yield return n; foreach (TreeListNode c in All(n.Nodes)) yield return c; }
        }
        static IEnumerable<TreeNode> AllView(TreeNodeCollection nodes)
        {
            foreach (TreeNode n in nodes) { yield return n; foreach (TreeNode c in AllView(n.Nodes)) yield return c; }
        }

        /// <summary>Ticks or unticks a node's check box as a mouse click does.</summary>
        public static void Tick(TreeList tl, TreeListNode node, bool check)
        {
            Shown(tl, node).Checked = check;
            Pump(50);
        }

        /// <summary>The node as the tree shows it on screen.</summary>
        public static TreeNode Shown(TreeList tl, TreeListNode node)
        {
            return AllView(tl.Controls.OfType<TreeView>().First().Nodes).First(n => n.Tag == node);
        }

        /// <summary>Closes a dialog with its OK button.</summary>
        public static void Ok(Form f) { ((Button)f.AcceptButton).PerformClick(); }

        public static void Pump(int ms = 150)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            do { Application.DoEvents(); System.Threading.Thread.Sleep(5); } while (DateTime.Now < end);
        }

        /// <summary>A private or protected field of the object or its bases.</summary>
        public static T Field<T>(object obj, string name)
        {
            for (Type t = obj.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
                if (f != null) return (T)f.GetValue(obj);
            }
            throw new MissingFieldException(obj.GetType().Name, name);
        }

        /// <summary>Clicks a command of a panel's bar manager (bmMain) or of a given bar manager, by item id.</summary>
        public static void Command(object owner, int id, string barManager = "bmMain")
        {
            BarManager bm = Field<BarManager>(owner, barManager);
            bm.Items.First(i => i.Id == id).PerformClick();
            Pump();
        }

        /// <summary>Answers the next modal form of that name when it shows up: act runs on it.</summary>
        public static void Answer(string formName, Action<Form> act)
        {
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form frm = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Name == formName && f.Visible);
                if (frm == null) return;
                timer.Stop();
                timer.Dispose();
                act(frm);
            };
            timer.Start();
        }

        /// <summary>Answers a message box with the button of that result.</summary>
        public static void AnswerBox(DialogResult result)
        {
            Answer("XtraMessageBoxForm", f => ((Button)f.Controls["btn" + result]).PerformClick());
        }

        public static Form OpenForm(string name)
        {
            return Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Name == name);
        }
        #endregion
    }
}
