/*
 * Drives the module end to end, one test per user job, through its real controls. Each test opens
 * a Session, reaches private controls by field name and fires their events the way a click, key
 * press or edit would. It then checks grids, trees and the model view list. Dialogs are answered
 * by handlers passed to Session.Answer or Session.AnswerBox before the action that opens them.
 * Session.Pump runs queued work before anything is checked, so the order of these calls matters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Activatar;
using bririzoLib;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using sysaRix;
using Xunit;

namespace Tests
{
    /// <summary>One test a job of DESIGN.md (1 to 7 and 12), acting as the user or the host does.</summary>
    public class JobTests
    {
        /// <summary>
        /// Command ids passed to Session.Command on the grid panel in place of its toolbar buttons:
        /// open, edit, add and delete.
        /// </summary>
        const int GridOpen = 1, GridEdit = 2, GridAdd = 3, GridDelete = 4;
        /// <summary>
        /// Key of a WBS item, found by key in the host's WBS tree view; Job5 expects the
        /// measurement to show it as "External walls".
        /// </summary>
        const string External = "00000101-0000-4000-8000-000000000000";

        #region Helpers
        /// <summary>
        /// Panels and forms keep their tree in a private field, "tlMain" unless another name is
        /// passed.
        /// </summary>
        static TreeList Tree(Control owner, string name = "tlMain") { return Session.Field<TreeList>(owner, name); }
        static GridView Grid(Session s) { return Session.Field<GridView>(GridPanel(s), "xgvMain"); }
        static Control GridPanel(Session s) { return s.Panel<Control>(ProjectPanel.IfcMsrmntsGridCtrl); }
        static Control MsrTree(Session s) { return s.Panel<Control>(ProjectPanel.Ifc_Msrmnts_Tree); }
        static T Ctl<T>(object owner, string name) { return Session.Field<T>(owner, name); }

        /// <summary>
        /// Returns the first node among those Session.All yields whose cell equals the value, or
        /// null. object.Equals compares boxed values by type too, so the value must have the cell's
        /// own type: a ulong id never matches an int.
        /// </summary>
        static TreeListNode Node(TreeList tl, string field, object value)
        {
            return Session.All(tl.Nodes).FirstOrDefault(n => Equals(n.GetValue(field), value));
        }
        /// <summary>
        /// Reads the Descr cell of each row handle from 0 to RowCount - 1, in the order the grid
        /// shows them.
        /// </summary>
        static List<string> Descrs(GridView v)
        {
            return Enumerable.Range(0, v.RowCount).Select(h => (string)v.GetRowCellValue(h, "Descr")).ToList();
        }

        /// <summary>Types into an editor's text box as the keyboard does.</summary>
        static void Enter(BaseEdit edit, string text, bool leave = false)
        {
            // Writes to the editor's inner text box instead of its value, so the change takes the
            // same path as typed text.
            TextBox box = edit.Controls.OfType<TextBox>().First();
            box.Text = text;
            // With leave set, OnValidated is raised on the box as leaving the field would. That
            // commits the text before a reload in Job5 and a duplicate in Job7.
            if (leave) Protected(box, "OnValidated", EventArgs.Empty);
        }

        /// <summary>
        /// Clicks the editor's first button and then pumps. The dialog the button opens is answered
        /// by a handler registered before this call.
        /// </summary>
        static void Press(ButtonEdit edit) { edit.PerformClick(edit.Properties.Buttons[0]); Session.Pump(); }

        static void Protected(object target, string method, params object[] args)
        {
            MethodInfo m = null;
            // Walks from the runtime type up through its base types, asking each one only for
            // methods it declares itself. This finds protected members of base classes by name,
            // and the match nearest the runtime type wins.
            for (Type t = target.GetType(); m == null && t != null; t = t.BaseType)
                m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            m.Invoke(target, args);
        }

        /// <summary>
        /// Null when no measurement form is open, which Job5 and Job7 assert after OK and Cancel.
        /// </summary>
        static Form MsrFrm() { return Session.OpenForm("IfcMsrmntFrm"); }

        /// <summary>Sets the form's element type to walls and adds a NetVolume column (Select properties).</summary>
        static TreeList WallsWithNetVolume(Form frm)
        {
            IfcFilterCtrl filter = Ctl<IfcFilterCtrl>(frm, "m_FilterCtrl");
            ComboBoxEdit type = Ctl<ComboBoxEdit>(filter, "cbeIfcType");
            // Picks the first element type whose text contains "Wall" in any casing.
            type.SelectedItem = type.Properties.Items.Cast<object>().First(t => t.ToString().IndexOf("Wall", StringComparison.OrdinalIgnoreCase) >= 0);
            // Registered before the click below, so the Select properties dialog ticks the
            // NetVolume key and confirms as soon as it opens.
            Session.Answer("IfcSelectPropsFrm", f => { TreeList p = Tree(f, "tlProps"); Session.Tick(p, p.FindNodeByKeyID("BaseQuantities.NetVolume"), true); Session.Ok(f); });
            Ctl<SimpleButton>(filter, "sbSelectProps").PerformClick();
            Session.Pump();
            // The element tree, which now carries the NetVolume column.
            return Tree(filter, "tlElmnts");
        }

        /// <summary>
        /// The model view is a ListBox whose items read "IfcType: Name", so the tests look for
        /// products by the ": Name" ending.
        /// </summary>
        static ListBox ModelView(Session s) { return ((IfcDocCtrl)s.Proj.ProjUI.ActiveDocumentCtrl).IfcModelCtrl.View; }
        #endregion

        [Fact]
        public void Job1_StartShowsPanelsAndDocumentArea()
        {
            using (Session s = new Session())
            {
                // All four panels show at start, but the calcs section stays hidden until a model
                // is open (see Job2).
                foreach (ProjectPanel p in new[] { ProjectPanel.ppIfcModelTree, ProjectPanel.IfcMsrmntsGridCtrl, ProjectPanel.Ifc_Msrmnts_Tree, ProjectPanel.IfcWbsMsrmntsTree })
                    Assert.True(s.Panel<Control>(p).Visible, p.ToString());
                Assert.False(s.Module.IsPanelVisible(ProjectPanel.IFCCalcsSection));
                Assert.True(s.Proj.ProjUI.DocsContainer.Visible);
                Assert.Empty(s.Proj.ProjUI.DocsContainer.TabPages);
                // The measurement tree lists the model by name before any model is opened, and the
                // WBS tree starts with its "Walls" group.
                Assert.Equal("Small", Tree(MsrTree(s)).Nodes[0].GetValue("Descr"));
                Assert.Equal("Walls", Tree(s.Panel<Control>(ProjectPanel.IfcWbsMsrmntsTree)).Nodes[0].GetValue("Descr"));
            }
        }

        [Fact]
        public void Job2_GridOpensModelThroughDialogAndMediatorClosesIt()
        {
            using (Session s = new Session())
            {
                // The grid's open command shows the drawings dialog, and OK opens the model. A
                // later OpenModel therefore reports E_OPENED.
                Session.Answer("IfcDrawingsFrm", Session.Ok);
                Session.Command(GridPanel(s), GridOpen);
                Assert.Single(s.Proj.ProjUI.DocsContainer.TabPages);
                Assert.True(s.Module.IsPanelVisible(ProjectPanel.IFCCalcsSection));
                TreeList model = Tree(s.Panel<Control>(ProjectPanel.ppIfcModelTree));
                Assert.Equal("Site", model.Nodes[0].GetValue("Name"));
                Assert.Equal(OpeningSheetResult.E_OPENED, s.OpenModel());

                // Closing through the mediator removes the tab and empties the model tree. Opening
                // again then returns E_OK and refills the tree.
                s.Proj.MdtrExec(ProjMdtrActions.PMA_IFC_CLOSE_DRNG, null, false);
                Session.Pump();
                Assert.Empty(s.Proj.ProjUI.DocsContainer.TabPages);
                Assert.Equal(0, model.Nodes.Count);
                Assert.Equal(OpeningSheetResult.E_OK, s.OpenModel());
                Assert.Equal("Site", model.Nodes[0].GetValue("Name"));
            }
        }

        [Fact]
        public void Job3_ModelTreeShowsElementPropertiesAndUntickHidesProduct()
        {
            using (Session s = new Session())
            {
                s.OpenModel();
                Control treeCtrl = s.Panel<Control>(ProjectPanel.ppIfcModelTree);
                TreeList tl = Tree(treeCtrl);
                TreeListNode wallA = Node(tl, "Name", "Wall A");
                tl.FocusedNode = wallA;
                // Command 4 of the model tree panel opens the properties form for the focused
                // node, so the node is focused first.
                Session.Command(treeCtrl, 4);
                Form props = Session.OpenForm("IfcElmntPropsFrm");
                Assert.NotNull(props);
                Assert.Contains("Wall A", Ctl<TextEdit>(props, "teElement").Text);
                TreeList pl = Tree(props, "tlProps");
                // EXT-01 is a property value and NetVolume a quantity name, so both the property
                // sets and the quantity sets of Wall A are listed.
                Assert.NotNull(Node(pl, "Value", "EXT-01"));
                Assert.NotNull(Node(pl, "Name", "NetVolume"));

                ListBox view = ModelView(s);
                Assert.Contains(view.Items.Cast<string>(), i => i.EndsWith(": Wall A"));
                // Unticking the node removes only that product from the view; Slab 1 stays listed.
                Session.Tick(tl, wallA, false);
                Assert.DoesNotContain(view.Items.Cast<string>(), i => i.EndsWith(": Wall A"));
                Assert.Contains(view.Items.Cast<string>(), i => i.EndsWith(": Slab 1"));
                props.Close();
            }
        }

        [Fact]
        public void Job4_AddFromGridTreeAndDocumentTab()
        {
            using (Session s = new Session())
            {
                s.OpenModel();
                // The same add comes from three places: the grid, the measurement tree's TreeAdd
                // and command 1 of the document tab's "bmIfcDoc" bar. Each one adds a row with the
                // default description.
                Session.Command(GridPanel(s), GridAdd);
                Assert.NotNull(MsrFrm());
                Assert.Equal("New measurement", Ctl<TextEdit>(MsrFrm(), "teDescr").Text);
                Session.Command(MsrTree(s), (int)BarButtonId.TreeAdd);
                Session.Command(s.Proj.ProjUI.ActiveDocumentCtrl, 1, "bmIfcDoc");

                Assert.Equal(3, Grid(s).RowCount);
                Assert.All(Descrs(Grid(s)), d => Assert.Equal("New measurement", d));
                TreeListNode model = Tree(MsrTree(s)).Nodes[0];
                // All three measurements hang under the single model node, and the form stays
                // open.
                Assert.Equal(3, model.Nodes.Count);
                Assert.True(MsrFrm().Visible);
            }
        }

        [Fact]
        public void Job5_EditMeasurementInFormIsSavedAndBackAfterRestart()
        {
            using (Session s = new Session())
            {
                s.OpenModel();
                Session.Command(GridPanel(s), GridAdd);
                Form frm = MsrFrm();
                // Reload drops an unsaved description.
                Enter(Ctl<TextEdit>(frm, "teDescr"), "Not kept", true);
                // Reload reads the saved measurement again, so the validated "Not kept" gives way
                // to the default description.
                Ctl<SimpleButton>(frm, "sbReload").PerformClick();
                Assert.Equal("New measurement", Ctl<TextEdit>(frm, "teDescr").Text);
                // This text is not validated here; the OK click below still saves it, as the check
                // after the restart shows.
                Enter(Ctl<TextEdit>(frm, "teDescr"), "Walls volume");
                Session.Answer("WbsSelectFrm", f =>
                {
                    TreeView tv = Ctl<TreeView>(f, "tvWbs");
                    // Find with true searches nested nodes, so the item is found by its key at any
                    // depth.
                    tv.SelectedNode = tv.Nodes.Find(External, true)[0];
                    Session.Ok(f);
                });
                Press(Ctl<ButtonEdit>(frm, "beWbsItem"));
                Assert.Equal("External walls", Ctl<ButtonEdit>(frm, "beWbsItem").Text);

                // Filter: walls, a NetVolume column (Select properties), NetVolume > 2, "Wand Küche" unticked.
                TreeList elmnts = WallsWithNetVolume(frm);
                // Filter columns use "__" where expressions use ".". With the walls' NetVolume of
                // 1.5, 2.25 and 3, "> 2" leaves the last two. Unticking "Wand Küche" leaves one,
                // and the doubled expression below gives 4.5, which is 2.25 × 2.
                elmnts.ActiveFilterString = "[BaseQuantities__NetVolume] > 2";
                Session.Tick(elmnts, Node(elmnts, "Name", "Wand Küche"), false);

                // Expression: a bad formula keeps the dialog open with the error box, a property double-clicked takes.
                bool boxShown = false, openAfterError = false;
                Session.Answer("IfcMsrmntCalcFrm", f =>
                {
                    // The trailing operator makes the formula invalid, so OK brings up the error
                    // box, which the inner handler closes.
                    Enter(Ctl<MemoEdit>(f, "meCalc"), "[BaseQuantities.NetVolume]*");
                    Session.Answer("XtraMessageBoxForm", b => { boxShown = true; ((Button)b.Controls["btnOK"]).PerformClick(); });
                    Session.Ok(f);
                    // Read right after OK: the dialog must still be visible when the formula is
                    // refused.
                    openAfterError = f.Visible;
                    Enter(Ctl<MemoEdit>(f, "meCalc"), "");
                    TreeList p = Tree(f, "tlProps");
                    p.FocusedNode = p.FindNodeByKeyID("BaseQuantities.NetVolume");
                    // The double-click on the focused property is the only step that sets the
                    // expression; the assertion below shows it was taken.
                    Protected(p, "OnDoubleClick", EventArgs.Empty);
                });
                Press(Ctl<ButtonEdit>(frm, "beCalcExpression"));
                Assert.True(boxShown);
                Assert.True(openAfterError);
                Assert.Equal("[BaseQuantities.NetVolume]", Ctl<ButtonEdit>(frm, "beCalcExpression").Text);
                Session.Answer("IfcMsrmntCalcFrm", f => { Enter(Ctl<MemoEdit>(f, "meCalc"), "[BaseQuantities.NetVolume] * 2"); Session.Ok(f); });
                Press(Ctl<ButtonEdit>(frm, "beCalcExpression"));
                // The stored text drops the spaces typed around "*".
                Assert.Equal("[BaseQuantities.NetVolume]*2", Ctl<ButtonEdit>(frm, "beCalcExpression").Text);

                Ctl<SimpleButton>(frm, "sbCalc").PerformClick();
                // The text box shows the value in the current culture, so it is parsed with the
                // same culture.
                Assert.Equal(4.5m, decimal.Parse(Ctl<TextEdit>(frm, "teValueNum").Text, System.Globalization.CultureInfo.CurrentCulture));

                Ctl<SimpleButton>(frm, "sbOk").PerformClick();
                Session.Pump();
                // OK saves the measurement and closes the form.
                Assert.Null(MsrFrm());

                // After the restart and reopen, every field, the filter string and the unticked
                // wall must come back from storage.
                s.Restart();
                s.OpenModel();
                Assert.Equal(new[] { "Walls volume" }, Descrs(Grid(s)));
                Session.Command(GridPanel(s), GridEdit);
                frm = MsrFrm();
                Assert.Equal("Walls volume", Ctl<TextEdit>(frm, "teDescr").Text);
                Assert.Equal("External walls", Ctl<ButtonEdit>(frm, "beWbsItem").Text);
                Assert.Equal("[BaseQuantities.NetVolume]*2", Ctl<ButtonEdit>(frm, "beCalcExpression").Text);
                Assert.Equal(4.5m, decimal.Parse(Ctl<TextEdit>(frm, "teValueNum").Text, System.Globalization.CultureInfo.CurrentCulture));
                elmnts = Tree(Ctl<IfcFilterCtrl>(frm, "m_FilterCtrl"), "tlElmnts");
                Assert.Equal("[BaseQuantities__NetVolume] > 2", elmnts.ActiveFilterString);
                Assert.False(Node(elmnts, "Name", "Wand Küche").Checked);
                // The model view shows the measurement's products and leaves out what a stricter filter hides.
                Assert.Contains(ModelView(s).Items.Cast<string>(), i => i.EndsWith(": Wall 'B'"));
                // Ticking redraws the view at once: an unticked product leaves it and a ticked one
                // returns.
                Session.Tick(elmnts, Node(elmnts, "Name", "Wall 'B'"), false);
                Assert.DoesNotContain(ModelView(s).Items.Cast<string>(), i => i.EndsWith(": Wall 'B'"));
                Session.Tick(elmnts, Node(elmnts, "Name", "Wall 'B'"), true);
                Assert.Contains(ModelView(s).Items.Cast<string>(), i => i.EndsWith(": Wall 'B'"));
                // Wall 'B' shows with "> 2" and hides with "> 2.5", so the view follows the filter
                // string as well as the ticks.
                elmnts.ActiveFilterString = "[BaseQuantities__NetVolume] > 2.5";
                Assert.DoesNotContain(ModelView(s).Items.Cast<string>(), i => i.EndsWith(": Wall 'B'"));
                // The saved measurement also appears in the WBS tree under its item.
                Assert.NotNull(Node(Tree(s.Panel<Control>(ProjectPanel.IfcWbsMsrmntsTree)), "Descr", "Walls volume"));
            }
        }

        [Fact]
        public void Job6_DeleteAfterYesFromGridAndDeleteKeyInTree()
        {
            using (Session s = new Session())
            {
                s.OpenModel();
                Session.Command(GridPanel(s), GridAdd);
                Session.Command(GridPanel(s), GridAdd);
                Assert.Equal(2, Grid(s).RowCount);

                // With No the two rows stay. With Yes the focused row goes, together with its node
                // in the measurement tree.
                Session.AnswerBox(DialogResult.No);
                Session.Command(GridPanel(s), GridDelete);
                Assert.Equal(2, Grid(s).RowCount);
                Session.AnswerBox(DialogResult.Yes);
                Session.Command(GridPanel(s), GridDelete);
                Assert.Equal(1, Grid(s).RowCount);
                Assert.Equal(1, Tree(MsrTree(s)).Nodes[0].Nodes.Count);

                TreeList tl = Tree(MsrTree(s));
                tl.FocusedNode = tl.Nodes[0].Nodes[0];
                Session.AnswerBox(DialogResult.Yes);
                // The key is sent through the panel's ProcessCmdKey with an empty Message, the
                // path a Delete key press takes. After Yes it deletes the focused measurement.
                Protected(MsrTree(s), "ProcessCmdKey", new Message(), Keys.Delete);
                Session.Pump();
                Assert.Equal(0, Grid(s).RowCount);
                Assert.Equal(0, Tree(MsrTree(s)).Nodes[0].Nodes.Count);
            }
        }

        [Fact]
        public void Job7_DuplicateSavesCopyFocusedInGridAndShownInForm()
        {
            using (Session s = new Session())
            {
                s.OpenModel();
                Session.Command(GridPanel(s), GridAdd);
                Form frm = MsrFrm();
                Enter(Ctl<TextEdit>(frm, "teDescr"), "Original", true);
                WallsWithNetVolume(frm);
                // Edit opens the focused measurement in the form, and command 0 of its
                // "bmIfcMsrmntFrm" bar duplicates it.
                Session.Command(GridPanel(s), GridEdit);
                Session.Command(frm, 0, "bmIfcMsrmntFrm");
                Assert.Equal(new[] { "Original", "Original" }, Descrs(Grid(s)));
                // The copy is saved at once, focused at row handle 1 and shown in the form.
                Assert.Equal(1, Grid(s).FocusedRowHandle);
                // The copy's rows show their property values on screen.
                TreeList elmnts = Tree(Ctl<IfcFilterCtrl>(frm, "m_FilterCtrl"), "tlElmnts");
                // Session.Shown gives the text the node displays: the name and the NetVolume
                // joined by " | ", with the number in the current culture.
                Assert.Equal("Wall A | " + 1.5m.ToString(System.Globalization.CultureInfo.CurrentCulture), Session.Shown(elmnts, Node(elmnts, "Name", "Wall A")).Text);

                Enter(Ctl<TextEdit>(frm, "teDescr"), "Copy");
                // After Cancel the form is gone and the second row reads "Copy".
                Ctl<SimpleButton>(frm, "sbCancel").PerformClick();
                Session.Pump();
                Assert.Null(MsrFrm());
                Assert.Equal(new[] { "Original", "Copy" }, Descrs(Grid(s)));
            }
        }

        [Fact]
        public void Job12_LayoutKeptAndFormFollowsModuleAndProject()
        {
            using (Session s = new Session())
            {
                GridView grid = Grid(s);
                // Any width change would do; what matters is that it survives the restart below.
                int width = grid.Columns["Descr"].Width + 37;
                grid.Columns["Descr"].Width = width;

                s.OpenModel();
                Session.Command(GridPanel(s), GridAdd);
                Form frm = MsrFrm();
                Enter(Ctl<TextEdit>(frm, "teDescr"), "Before switch");
                // Leaving the module hides the form but keeps its row, and coming back shows the
                // form again.
                s.Main.SwitchModule(lncModules.mtDrawings);
                Session.Pump();
                Assert.False(frm.Visible);
                Assert.Equal(new[] { "Before switch" }, Descrs(Grid(s)));
                s.Main.SwitchModule(lncModules.mtAnalysis);
                Session.Pump();
                Assert.True(frm.Visible);

                // Closing the main window also closes the measurement form.
                s.Main.Close();
                Session.Pump();
                Assert.False(IfcMsrmntFrm.IsOpen);

                s.Restart();
                // The column width was kept across the restart.
                Assert.Equal(width, Grid(s).Columns["Descr"].Width);
            }
        }
    }
}
