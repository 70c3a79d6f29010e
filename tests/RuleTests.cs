/*
 * Checks the module's rules through its public API and its private controls: first jobs 8 to 11,
 * then calculation, filter and ticks, trees, saving and opening a model. A measurement is made
 * either in the form (NewInForm) or directly with IfcMsrmnt.Load and Calculate (NewMsrmnt). The
 * products it covers come from the mediator actions PMA_IFC_FILTERED_NODES and
 * PMA_IFC_SELECTED_NODES. The expected numbers rest on the walls 20, 30 and 40: Length 5, 4 and 6,
 * NetVolume 1.5, 2.25 and 3. Walls 20 and 30 stand on Level 1 and wall 40 on Level 2.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using bririzoLib;
using bririzoMsrmntsIfc;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using sysaRix;
using Xunit;

namespace Tests
{
    /// <summary>Jobs 8 to 11 of DESIGN.md, then the rules they rest on, grouped by part.</summary>
    public class RuleTests
    {
        /// <summary>
        /// The element type every measurement here is set to.
        /// </summary>
        const string Wall = "IfcWallStandardCase";
        /// <summary>
        /// Keys of two WBS items, shown as "External walls" and "Internal walls" under the "Walls"
        /// group.
        /// </summary>
        static readonly Guid External = new Guid("00000101-0000-4000-8000-000000000000");
        static readonly Guid Internal = new Guid("00000102-0000-4000-8000-000000000000");
        /// <summary>
        /// Model id of Second.ifc, taken from its file name in the same way the host derives it.
        /// </summary>
        static readonly Guid SecondId = HostServices.FolderProject.StableGuid("Second.ifc");

        #region Helpers
        static T F<T>(object owner, string name) { return Session.Field<T>(owner, name); }
        static TreeList Tree(Session s, ProjectPanel p) { return F<TreeList>(s.Panel<Control>(p), "tlMain"); }
        /// <summary>
        /// The form's measurement, read from its private field so tests can change it as code
        /// would.
        /// </summary>
        static IfcMsrmnt Msr(Form frm) { return F<IfcMsrmnt>(frm, "m_Msrmnt"); }
        static TreeList Elmnts(Form frm) { return F<TreeList>(F<IfcFilterCtrl>(frm, "m_FilterCtrl"), "tlElmnts"); }
        /// <summary>Ticks or unticks the node of that key as a click does.</summary>
        static void Tick(TreeList tl, object key, bool check) { Session.Tick(tl, tl.FindNodeByKeyID(key), check); }

        /// <summary>
        /// A new measurement in the form (the document tab's command) on the walls; with a filter,
        /// its Length column is added first (Select properties).
        /// </summary>
        static Form NewInForm(Session s, string filter = null)
        {
            // Command 1 of the "bmIfcDoc" bar adds a measurement and shows it in the form.
            Session.Command(s.Proj.ProjUI.ActiveDocumentCtrl, 1, "bmIfcDoc");
            Form frm = Session.OpenForm("IfcMsrmntFrm");
            IfcFilterCtrl fc = F<IfcFilterCtrl>(frm, "m_FilterCtrl");
            F<ComboBoxEdit>(fc, "cbeIfcType").SelectedItem = Wall;
            if (filter != null)
            {
                // The Length column is added before the filter string is set, because that string
                // names the column.
                Session.Answer("IfcSelectPropsFrm", f => { Tick(F<TreeList>(f, "tlProps"), "BaseQuantities.Length", true); Session.Ok(f); });
                F<SimpleButton>(fc, "sbSelectProps").PerformClick();
                Session.Pump();
                Elmnts(frm).ActiveFilterString = filter;
            }
            return frm;
        }

        /// <summary>A saved, calculated measurement on the walls of the open model.</summary>
        static IfcMsrmnt NewMsrmnt(Session s, string descr, string expr, Guid wbs)
        {
            // Loaded with an empty id, it serves as a new measurement. It then gets the walls type
            // and the expression.
            IfcMsrmnt m = IfcMsrmnt.Load(Guid.Empty, s.Proj, null, Guid.Empty);
            m.Filter.ElmntsType = Wall;
            m.Expression = expr;
            // Calculate is given the products the mediator would select and must succeed, so each
            // expression passed in has to be valid for the walls.
            Assert.True(m.Calculate(Nodes(s, m, ProjMdtrActions.PMA_IFC_SELECTED_NODES)));
            m.Descr = descr;
            m.WbsId = wbs;
            // Saving and then pumping lets the trees refresh before the caller checks them.
            m.Save();
            Session.Pump();
            return m;
        }

        static List<IIfcObject> Nodes(Session s, IfcMsrmnt m, ProjMdtrActions action)
        {
            // MdtrExec returns an object; for both node actions it is the list of products.
            return (List<IIfcObject>)s.Proj.MdtrExec(action, m, false);
        }
        static List<ulong> Ids(IEnumerable<IIfcObject> objs) { return objs.Select(o => o.Id).ToList(); }

        /// <summary>A project folder with the test data and more files (name, text; null: a copy of Small.ifc).</summary>
        static string Folder(params string[] nameText)
        {
            string folder = Session.DataFolder();
            string data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
            // Each name and text pair writes one file into the folder Session.DataFolder returns.
            // A null text copies Small.ifc, so a second model holds the same walls under another
            // name.
            for (int i = 0; i < nameText.Length; i += 2)
                File.WriteAllText(Path.Combine(folder, nameText[i]), nameText[i + 1] ?? File.ReadAllText(Path.Combine(data, "Small.ifc")));
            return folder;
        }

        static string Line(TreeListNode n)
        {
            // Invariant culture keeps values such as "6.75" the same on any machine. Empty cells
            // leave their spaces, as in "Small   (4)".
            return string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} ({3})", n.GetValue("Descr"), n.GetValue("Value"), n.GetValue("Unit"), n.GetValue("NodeType"));
        }
        #endregion

        #region Jobs 8 to 11

        [Fact]
        public void Job8_TreesShowModelsAndWbsWithMeasurementsValuesAndUnits()
        {
            using (Session s = new Session())
            {
                s.OpenModel();
                NewMsrmnt(s, "Volume", "[BaseQuantities.NetVolume]", External);
                NewMsrmnt(s, "Twice the length", "[BaseQuantities.Length]*2", Internal);

                TreeListNode model = Tree(s, ProjectPanel.Ifc_Msrmnts_Tree).Nodes.Single();
                // NodeType 4 marks a model and 3 a measurement. In this tree the model row has no
                // value or unit, and the measurement rows show their unit but no value.
                Assert.Equal("Small   (4)", Line(model));
                Assert.Equal(new[] { "Volume  m³ (3)", "Twice the length   (3)" }, model.Nodes.Select(Line));

                TreeListNode group = Tree(s, ProjectPanel.IfcWbsMsrmntsTree).Nodes.Single();
                // In the WBS tree, 1 marks a group and 2 an item, and each item holds the
                // measurements given its key. Their values are 6.75 = 1.5 + 2.25 + 3 and 30 = (5 +
                // 4 + 6) × 2, and the doubled length has no unit.
                Assert.Equal("Walls   (1)", Line(group));
                Assert.Equal(new[] { "External walls   (2)", "Internal walls   (2)" }, group.Nodes.Select(Line));
                Assert.Equal("Volume 6.75 m³ (3)", Line(group.Nodes[0].Nodes.Single()));
                Assert.Equal("Twice the length 30  (3)", Line(group.Nodes[1].Nodes.Single()));
            }
        }

        [Fact]
        public void Job9_CallerApiGivesVisibleProductsIgnoringOrKeepingTicks()
        {
            using (Session s = new Session())
            {
                s.OpenModel();
                // Length > 4.5 keeps walls 20 (length 5) and 40 (length 6), and then 40 is
                // unticked.
                Form frm = NewInForm(s, "[BaseQuantities__Length] > 4.5");
                Tick(Elmnts(frm), 40UL, false);
                Guid id = Msr(frm).Id;
                frm.Close();
                Session.Pump();

                IfcMsrmnt m = IfcMsrmnt.Load(Guid.Empty, s.Proj, null, id);
                // FILTERED ignores ticks and returns both walls; SELECTED applies the ticks and
                // returns only 20.
                Assert.Equal(new ulong[] { 20, 40 }, Ids(Nodes(s, m, ProjMdtrActions.PMA_IFC_FILTERED_NODES)));
                Assert.Equal(new ulong[] { 20 }, Ids(Nodes(s, m, ProjMdtrActions.PMA_IFC_SELECTED_NODES)));
            }
        }

        [Fact]
        public void Job10_CalcsSectionEditsTheRowsOfTheMeasurementInTheForm()
        {
            using (Session s = new Session())
            {
                s.OpenModel();
                Form frm = NewInForm(s);
                IfcMsrmnt m = Msr(frm);
                IfcCalcsCtrl calcs = s.Module.CalcsCtrl;
                GridControl grid = F<GridControl>(calcs, "xgcCalcs");
                GridView gv = F<GridView>(calcs, "xgvCalcs");
                GridColumn expr = F<GridColumn>(calcs, "gcExpression"), wbs = F<GridColumn>(calcs, "gcWBSItem");
                // The calcs section is bound to the Calcs list of the measurement shown in the
                // form.
                Assert.Same(m.Calcs, grid.DataSource);

                grid.EmbeddedNavigator.AppendButton.PerformClick();
                // A new row starts from "[BaseQuantities.Length]", the first entry of lbProps
                // below.
                Assert.Equal("[BaseQuantities.Length]", m.Calcs.Single().Expression);

                // The ellipsis opens the expression popup on the cell's text; closing it writes back.
                gv.FocusedColumn = expr;
                gv.ShowEditor();
                ButtonEdit ed = (ButtonEdit)gv.ActiveEditor;
                // The button whose Tag is the string "10" opens the expression popup.
                ed.PerformClick(ed.Properties.Buttons.First(b => "10".Equals(b.Tag)));
                PopupControlContainer popup = F<PopupControlContainer>(calcs, "ppccExpression");
                Assert.True(popup.IsPopupOpen);
                MemoEdit memo = F<MemoEdit>(F<IfcExpressionCtrl>(calcs, "m_ExpressionCtrl"), "meExpression");
                Assert.Equal("[BaseQuantities.Length]", memo.Text);
                ListBox list = F<ListBox>(F<IfcExpressionCtrl>(calcs, "m_ExpressionCtrl"), "lbProps");
                Assert.Equal(new[] { "[BaseQuantities.Length]", "[BaseQuantities.NetVolume]", "[BaseQuantities.NetSideArea]" }, list.Items.Cast<string>());
                memo.Text += "*";
                // With the caret at the end, the double-click on the second property inserts it
                // after "*".
                memo.SelectionStart = memo.Text.Length;
                list.SelectedIndex = 1;
                typeof(Control).GetMethod("OnDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(list, new object[] { EventArgs.Empty });
                // Hiding the popup writes the memo text back to the row.
                popup.HidePopup();
                Assert.Equal("[BaseQuantities.Length]*[BaseQuantities.NetVolume]", m.Calcs[0].Expression);

                // The WBS item button asks the host's WBS dialog.
                gv.FocusedColumn = wbs;
                gv.ShowEditor();
                Session.Answer("WbsSelectFrm", f =>
                {
                    TreeView tv = F<TreeView>(f, "tvWbs");
                    tv.SelectedNode = tv.Nodes.Find(External.ToString(), true)[0];
                    Session.Ok(f);
                });
                ed = (ButtonEdit)gv.ActiveEditor;
                // The WBS cell's first button opens the host's dialog, answered above with the
                // external item. The cell then shows the item's path, "Walls.External walls".
                ed.PerformClick(ed.Properties.Buttons[0]);
                Session.Pump();
                Assert.Equal(External, m.Calcs[0].WBSItem);
                Assert.Equal("Walls.External walls", gv.GetRowCellDisplayText(0, wbs));

                // An empty expression is refused and the row keeps its own.
                gv.SetRowCellValue(0, expr, "");
                // The empty expression is refused: the box is answered OK, UpdateCurrentRow
                // returns false and the row keeps its old expression.
                Session.AnswerBox(DialogResult.OK);
                Assert.False(gv.UpdateCurrentRow());
                Assert.Equal("[BaseQuantities.Length]*[BaseQuantities.NetVolume]", m.Calcs[0].Expression);

                // Calculating the measurement calculates its rows.
                m.Expression = "[BaseQuantities.NetVolume]";
                // sbCalc recalculates both the measurement and its rows: NetVolume sums to 6.75,
                // and the row's Length × NetVolume sums to 34.5.
                F<SimpleButton>(frm, "sbCalc").PerformClick();
                Assert.Equal(6.75m, m.Value);
                Assert.Equal(34.5m, gv.GetRowCellValue(0, F<GridColumn>(calcs, "gcValue")));  // 5*1.5 + 4*2.25 + 6*3
            }
        }

        [Fact]
        public void Job11_FilterDialogAndPropsTreeForCallers()
        {
            using (Session s = new Session())
            {
                s.OpenModel();
                // The filter Length > 4.5 is saved, so the filter dialog and a new props tree must
                // read it back from storage.
                Form frm = NewInForm(s, "[BaseQuantities__Length] > 4.5");
                Guid id = Msr(frm).Id;
                frm.Close();
                Session.Pump();
                IfcMsrmnt m = IfcMsrmnt.Load(Guid.Empty, s.Proj, null, id);

                List<string> spatial = null, ticked = null;
                string[] fields = null;
                // The handler records the captions and ticks of the spatial tree and the filter's
                // field names, then confirms.
                Session.Answer("IfcFilterFrm", f =>
                {
                    TreeList tl = F<TreeList>(f, "tlSpatialTree");
                    spatial = Session.All(tl.Nodes).Select(n => Session.Shown(tl, n).Text).ToList();
                    ticked = Session.All(tl.Nodes).Where(n => n.Checked).Select(n => (string)n.GetValue("Name")).ToList();
                    fields = F<FilterControl>(f, "fcIfcFilter").FieldNames;
                    Session.Ok(f);
                });
                using (IfcFilterFrm dlg = new IfcFilterFrm(Guid.Empty, m))
                    Assert.Equal(DialogResult.OK, dlg.ShowDialog());
                // The spatial tree lists the five containers, all ticked. The filter fields are
                // the walls' properties and quantities, named as set.property.
                Assert.Equal(new[] { "Small Project", "Site", "Building", "Level 1", "Level 2" }, spatial);
                Assert.Equal(spatial, ticked);
                Assert.Equal(new[] { "Pset_WallCommon.IsExternal", "Pset_WallCommon.Reference", "BaseQuantities.Length",
                                     "BaseQuantities.NetVolume", "BaseQuantities.NetSideArea" }, fields);

                foreach (byte[] layout in new[] { m.ElmntsLayout, null })   // saved layout, or the filter's own columns
                    using (Form host = new Form())
                    {
                        m.ElmntsLayout = layout;
                        IfcPropsTreeCtrl props = new IfcPropsTreeCtrl { Dock = DockStyle.Fill };
                        host.Controls.Add(props);
                        host.Show();
                        // UpdateMsrmnt loads the measurement into the control, and the pump lets
                        // it fill its tree.
                        props.UpdateMsrmnt(m);
                        Session.Pump();
                        TreeList tl = F<TreeList>(props, "tlElmnts");
                        // Both passes show Name and Length, whether the columns come from the
                        // saved layout or from the filter.
                        Assert.Equal(new[] { "Name", "BaseQuantities.Length" }, tl.VisibleColumns.Select(c => c.Caption));
                        Assert.Equal(6m, Convert.ToDecimal(tl.FindNodeByKeyID(40UL).GetValue("BaseQuantities__Length")));
                        // GetVisibleRows returns the products that pass the filter: 20 and 40,
                        // whose lengths exceed 4.5.
                        Assert.Equal(new ulong[] { 20, 40 }, Ids(props.GetVisibleRows()));
                        // Only the pass without a saved layout goes on to add a text column and
                        // filter on it.
                        if (layout != null) continue;
                        Session.Answer("IfcSelectPropsFrm", f => { Tick(F<TreeList>(f, "tlProps"), "Pset_WallCommon.Reference", true); Session.Ok(f); });
                        props.SelectColumns();
                        // The new string replaces the Length filter, so only wall 30, the one with
                        // INT-01, remains.
                        tl.ActiveFilterString = "[Pset_WallCommon__Reference] = 'INT-01'";   // a text column
                        Assert.Equal(new ulong[] { 30 }, Ids(props.GetVisibleRows()));
                    }
            }
        }

        #endregion

        #region Calculation

        [Theory]
        [InlineData("[BaseQuantities.NetVolume]+[BaseQuantities.Length]", "21.75")]
        [InlineData("([BaseQuantities.Length]+1)*2", "36")]
        [InlineData("[BaseQuantities.NetSideArea]*2", "57.5")]  // Wall 'B' has none: 0
        [InlineData("[BaseQuantities.Length]*", null)]
        [InlineData("[Pset_WallCommon.Reference]*2", null)]   // not a number
        [InlineData("[BaseQuantities.GrossArea]", null)]       // the slab's, not the walls'
        public void CalculationSumsOverProductsOrRefusesKeepingTheValue(string expression, string expected)
        {
            using (Session s = new Session())
            {
                s.OpenModel();
                // Each case starts from a saved value of 6.75 m³, the summed NetVolume of the
                // walls.
                IfcMsrmnt m = NewMsrmnt(s, "Calc", "[BaseQuantities.NetVolume]", Guid.Empty);
                Assert.Equal(6.75m, m.Value);
                m.Expression = expression;
                // For example, 21.75 = 6.75 + (5 + 4 + 6) and 36 = (6 + 5 + 7) × 2. A refused case
                // returns false and keeps 6.75 and m³; an accepted compound expression leaves the
                // unit empty.
                Assert.Equal(expected != null, m.Calculate(Nodes(s, m, ProjMdtrActions.PMA_IFC_SELECTED_NODES)));
                Assert.Equal(expected == null ? 6.75m : decimal.Parse(expected, CultureInfo.InvariantCulture), m.Value);
                Assert.Equal(expected == null ? "m³" : "", m.Unit);
            }
        }

        #endregion

        #region Filter and ticks

        [Theory]
        [InlineData("[BaseQuantities__Length] > 10", "", "Small Project,Site,Building,Level 1,Level 2")]  // numbers, not text
        [InlineData("[BaseQuantities__Length] >= 4 And [BaseQuantities__Length] < 6", "20,30", "Level 2")]
        public void FilterShowsMatchingProductsAndOnlyContainersWithSome(string filter, string visible, string hidden)
        {
            using (Session s = new Session())
            {
                s.OpenModel();
                // An empty filter string adds the Length column; the theory's filter then replaces
                // it.
                Form frm = NewInForm(s, "");
                // The expression Length lets the value be checked against the products left
                // visible.
                Msr(frm).Expression = "[BaseQuantities.Length]";
                TreeList tl = Elmnts(frm);
                tl.ActiveFilterString = filter;
                Session.Pump();

                // Visible nodes are split into products (IsElement) and containers. A container
                // with no visible product is expected to be hidden.
                List<IfcObject> shown = Session.All(tl.Nodes).Where(n => n.Visible).Select(n => (IfcObject)n.GetValue("Obj")).ToList();
                Assert.Equal(visible, string.Join(",", shown.Where(o => o.IsElement).Select(o => o.Id)));
                Assert.Equal(hidden, string.Join(",", Session.All(tl.Nodes).Select(n => (IfcObject)n.GetValue("Obj"))
                                                               .Where(o => !o.IsElement && !shown.Contains(o)).Select(o => o.Name)));
                decimal sum = visible.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                                     .Sum(id => id == "20" ? 5m : id == "30" ? 4m : 6m);
                Assert.Equal(sum, Msr(frm).Value);
            }
        }

        [Fact]
        public void UntickedProductsAreKeptAndUntickedAgainOnReload()
        {
            using (Session s = new Session())
            {
                s.OpenModel();
                Form frm = NewInForm(s);
                IfcMsrmnt m = Msr(frm);
                m.Expression = "[BaseQuantities.Length]";
                Tick(Elmnts(frm), 20UL, false);
                Tick(Elmnts(frm), 30UL, false);
                // Unticking 20 and 30 leaves only 40, whose length is 6.
                Assert.Equal(6m, m.Value);

                // Another measurement in the form saves this one; coming back reloads it.
                Session.Command(s.Proj.ProjUI.ActiveDocumentCtrl, 1, "bmIfcDoc");
                // The unticked ids are stored as a comma-separated list.
                Assert.Equal("20,30", IfcMsrmnt.Load(Guid.Empty, s.Proj, null, m.Id).Filter.ElmntsUnChecked);
                // Opening the saved measurement again restores the ticks from that list.
                IfcMsrmntFrm.OpenIfcMsrmntFrm(s.Proj, s.Model, m.Id);
                Session.Pump();

                TreeList tl = Elmnts(frm);
                Assert.Equal(CheckState.Unchecked, tl.FindNodeByKeyID(20UL).CheckState);
                Assert.Equal(CheckState.Unchecked, tl.FindNodeByKeyID(30UL).CheckState);
                Assert.Equal(CheckState.Checked, tl.FindNodeByKeyID(40UL).CheckState);
                Assert.Equal(CheckState.Unchecked, tl.FindNodeByKeyID(13UL).CheckState);      // Level 1: all its walls unticked
                Assert.Equal(CheckState.Indeterminate, tl.FindNodeByKeyID(12UL).CheckState);  // Building
                Assert.Equal(6m, Msr(frm).Value);
                // Only the ticked wall is selected for callers.
                Assert.Equal(new ulong[] { 40 }, Ids(Nodes(s, Msr(frm), ProjMdtrActions.PMA_IFC_SELECTED_NODES)));
            }
        }

        #endregion

        #region Trees

        [Fact]
        public void TreesNestMeasurementsUnderTheirModelAndWbsItem()
        {
            // The second model is a copy of Small.ifc, so both models have the same walls.
            using (Session s = new Session(Folder("Second.ifc", null)))
            {
                s.OpenModel();
                NewMsrmnt(s, "A", "[BaseQuantities.Length]", External);
                // With no WBS item, this measurement shows in the model tree but not in the WBS
                // tree.
                NewMsrmnt(s, "No item", "[BaseQuantities.Length]", Guid.Empty);
                // Opening Second makes it the active model, so B is saved under it.
                Assert.Equal(OpeningSheetResult.E_OK, MsrmntsIfcUIIntfc.IfcOpenModel(s.Proj, SecondId));
                Session.Pump();
                IfcMsrmnt b = NewMsrmnt(s, "B", "[BaseQuantities.NetVolume]", External);

                Func<TreeListNode, string> path = null;
                // path joins each node's Descr and NodeType from the root down, for example
                // "Small(4)/A(3)". The variable is declared first so the lambda can call itself.
                path = n => (n.ParentNode == null ? "" : path(n.ParentNode) + "/") + n.GetValue("Descr") + "(" + n.GetValue("NodeType") + ")";
                // Models are listed by name, Second before Small, with each measurement under the
                // model it was made in.
                Assert.Equal(new[] { "Second(4)", "Second(4)/B(3)", "Small(4)", "Small(4)/A(3)", "Small(4)/No item(3)" },
                             Session.All(Tree(s, ProjectPanel.Ifc_Msrmnts_Tree).Nodes).Select(path));

                b.WbsId = Internal;
                // After B moves to the internal item and is saved, its node moves in the WBS tree.
                b.Save();
                Session.Pump();
                Assert.Equal(new[] { "Walls(1)", "Walls(1)/External walls(2)", "Walls(1)/External walls(2)/A(3)",
                                     "Walls(1)/Internal walls(2)", "Walls(1)/Internal walls(2)/B(3)" },
                             Session.All(Tree(s, ProjectPanel.IfcWbsMsrmntsTree).Nodes).Select(path));
            }
        }

        #endregion

        #region Saving and loading

        [Fact]
        public void MeasurementIsTheSameAfterRestart()
        {
            using (Session s = new Session())
            {
                s.OpenModel();
                Form frm = NewInForm(s, "[BaseQuantities__Length] > 4.5");
                IfcMsrmnt m = Msr(frm);
                m.Descr = "Wand 'x' Küche";
                m.WbsId = External;
                m.Expression = "[BaseQuantities.NetSideArea]*1.05";
                m.Calcs.Add(new IfcMsrmntCalc { Expression = "[BaseQuantities.Length]", WBSItem = Internal });
                // Length > 4.5 leaves walls 20 and 40, and 40 is unticked, so only wall 20 is
                // measured. The row gives its length, 5, and the expression gives 1.05 times its
                // NetSideArea, 13.125.
                Tick(Elmnts(frm), 40UL, false);
                Guid id = m.Id;
                frm.Close();
                Session.Pump();

                Func<string> saved = () =>
                {
                    // Reloads from storage on each call and joins every stored field, so one
                    // comparison covers them all.
                    IfcMsrmnt r = IfcMsrmnt.Load(Guid.Empty, s.Proj, null, id);
                    return string.Join("|", r.Descr, r.WbsId, r.Expression, r.Value.ToString(CultureInfo.InvariantCulture), r.Unit,
                        r.Filter.ElmntsType, r.Filter.ActiveStr, r.Filter.IsEnabled, r.Filter.ElmntsUnChecked, r.Pos, r.DocId,
                        r.ElmntsLayout != null, string.Join(";", r.Calcs.Select(c => c.Expression + "=" + c.Value + "@" + c.WBSItem)));
                };
                string before = saved();
                // The unit is empty for this expression. Pos and DocId are not pinned before the
                // restart; they are only compared after it.
                Assert.StartsWith("Wand 'x' Küche|" + External + "|[BaseQuantities.NetSideArea]*1.05|13.125||" + Wall +
                                  "|[BaseQuantities__Length] > 4.5|True|40|", before);
                Assert.EndsWith("|True|[BaseQuantities.Length]=5@" + Internal, before);

                s.Restart();
                s.OpenModel();
                // After the restart every stored field reads the same.
                Assert.Equal(before, saved());

                // Shown again, it measures the same products.
                IfcMsrmntFrm.OpenIfcMsrmntFrm(s.Proj, s.Model, id);
                frm = Session.OpenForm("IfcMsrmntFrm");
                // Calculating again in the form gives the same values, so the stored filter and
                // ticks still pick only wall 20.
                F<SimpleButton>(frm, "sbCalc").PerformClick();
                Assert.Equal(13.125m, Msr(frm).Value);
                Assert.Equal(5m, Msr(frm).Calcs.Single().Value);
            }
        }

        #endregion

        #region Opening a model

        [Fact]
        public void OpenModelAnswersOkOpenedShowedAndNotFound()
        {
            // Second.ifc is a copy of Small.ifc, and Bad.ifc holds plain text.
            using (Session s = new Session(Folder("Second.ifc", null, "Bad.ifc", "not an IFC file")))
            {
                Func<Guid, OpeningSheetResult> open = id => { OpeningSheetResult r = MsrmntsIfcUIIntfc.IfcOpenModel(s.Proj, id); Session.Pump(); return r; };
                // E_OK means a model was opened and E_OPENED that it is already the active one.
                // Opening Second gives E_OK, and returning to Small, already open in another tab,
                // gives E_SHOWED and makes it active again.
                Assert.Equal(OpeningSheetResult.E_OK, s.OpenModel());
                Assert.Equal(OpeningSheetResult.E_OPENED, s.OpenModel());
                Assert.Equal(OpeningSheetResult.E_OK, open(SecondId));
                Assert.Equal(SecondId, s.Model.ModelId);
                Assert.Equal(OpeningSheetResult.E_SHOWED, s.OpenModel());
                Assert.Equal(Session.SmallId.ToString(), s.Proj.ProjUI.ActiveDocumentCtrl.Name);
                Assert.Equal(Session.SmallId, s.Model.ModelId);

                // An empty id fails with no message box answered. An unparsable file and an
                // unknown id each fail after a box that is answered OK.
                Assert.Equal(OpeningSheetResult.E_NOTFOUND, open(Guid.Empty));
                Session.AnswerBox(DialogResult.OK);
                Assert.Equal(OpeningSheetResult.E_NOTFOUND, open(HostServices.FolderProject.StableGuid("Bad.ifc")));
                Session.AnswerBox(DialogResult.OK);
                Assert.Equal(OpeningSheetResult.E_NOTFOUND, open(Guid.NewGuid()));
                // The failures add no tab and leave Small as the active model.
                Assert.Equal(2, s.Proj.ProjUI.DocsContainer.TabPages.Count);
                Assert.Equal(s.Proj.ProjUI.ActiveDocumentCtrl.Name, s.Model.ModelId.ToString());
            }
        }

        #endregion
    }
}
