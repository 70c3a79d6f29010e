using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using bririzoLib;
using ILVSLib;
using ILVSLib.Notifications;
using vdIFC;

namespace bririzoMsrmntsIfc
{
    /// <summary>
    /// A measurement on an IFC model: a formula over the properties of the products a filter
    /// picks, summed; with its calculation rows. Kept in the project's data; every property
    /// raises PropertyChanged, so editors can be bound to it.
    /// </summary>
    public class IfcMsrmnt : INotifyPropertyChanged
    {
        #region Data
        public const string NewMsrmntDescr = "New measurement";

        private readonly IProjectDomainExt m_Proj;
        private readonly IfcModel m_Model;
        private readonly IfcFilter m_Filter;
        private readonly BindingList<IfcMsrmntCalc> m_Calcs = new BindingList<IfcMsrmntCalc>();

        private Guid m_Id;
        private Guid m_DocId;
        private Guid m_WbsId;
        private string m_Descr = "";
        private decimal m_Value;
        private string m_Unit = "";
        private string m_Expression = "";
        private byte[] m_ElmntsLayout;
        private int m_Pos;

        private bool m_IsDirty;
        private bool m_Loading;

        /// <summary>Set while this module's RefreshViews is being delivered (see SendRefreshViews).</summary>
        [ThreadStatic]
        private static int m_Refreshing;
        [ThreadStatic]
        private static bool m_RefreshPending;
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        #region Constructors

        private IfcMsrmnt(IProjectDomainExt proj, IfcModel model)
        {
            m_Proj = proj;
            m_Model = model;
            m_Filter = new IfcFilter(this);
            m_Calcs.ListChanged += (s, e) =>
            {
                if (!m_Loading)
                    SetIsDirty();
            };
        }

        /// <summary>
        /// The stored measurement with that id, shown on the model given (the open one when
        /// null). With Guid.Empty a new measurement of the model is created and saved.
        /// </summary>
        public static IfcMsrmnt Load(Guid operationId, IProjectDomainExt proj, IIfcModel model, Guid id)
        {
            if (proj == null)
                throw new ArgumentNullException("proj");

            IfcModel ifcModel = model as IfcModel;
            if (model == null)
                ifcModel = MsrmntsIfcIntfc.IfcModel(proj);

            IfcMsrmnt res = new IfcMsrmnt(proj, ifcModel);
            if (id == Guid.Empty)
            {
                IIfcModel target = model ?? ifcModel;
                if (target == null)
                    throw new InvalidOperationException("No IFC model is open to add a measurement to.");

                res.m_Id = Guid.NewGuid();
                res.m_DocId = target.ModelId;
                res.m_Descr = NewMsrmntDescr;
                res.m_Pos = IfcMsrmntsData.NextPos(IfcMsrmntsData.Load(proj));
                res.SetIsDirty();
                res.Save(true);
            }
            else
                res.Read(id);

            res.SetIsClean();
            return res;
        }

        #endregion

        #region Properties

        public Guid Id { get { return m_Id; } }

        public IProjectDomainExt Proj { get { return m_Proj; } }

        /// <summary>The model the measurement is shown on; null when no model is open.</summary>
        public IfcModel Model { get { return m_Model; } }

        /// <summary>The id of the measurement's own model (drawing).</summary>
        public Guid DocId { get { return m_DocId; } }

        /// <summary>The WBS item measured (Guid.Empty: none).</summary>
        public Guid WbsId
        {
            get { return m_WbsId; }
            set { SetField(ref m_WbsId, value, "WbsId"); }
        }

        public string Descr
        {
            get { return m_Descr; }
            set { SetField(ref m_Descr, value ?? "", "Descr"); }
        }

        /// <summary>The sum of the formula over the products, as last calculated.</summary>
        public decimal Value
        {
            get { return m_Value; }
            set { SetField(ref m_Value, value, "Value"); }
        }

        /// <summary>
        /// The unit of the property when the formula is that one property ("m³"), "" otherwise;
        /// set when calculating and saving.
        /// </summary>
        public string Unit
        {
            get { return m_Unit; }
            private set { SetField(ref m_Unit, value ?? "", "Unit"); }
        }

        /// <summary>The formula, e.g. "[BaseQuantities.NetVolume]*1.05".</summary>
        public string Expression
        {
            get { return m_Expression; }
            set { SetField(ref m_Expression, value ?? "", "Expression"); }
        }

        /// <summary>The element tree's layout (columns) as the filter control saved it.</summary>
        public byte[] ElmntsLayout
        {
            get { return m_ElmntsLayout; }
            set
            {
                bool same = value == null ? m_ElmntsLayout == null
                                          : m_ElmntsLayout != null && value.SequenceEqual(m_ElmntsLayout);
                if (same)
                    return;
                m_ElmntsLayout = value;
                SetIsDirty();
                OnPropertyChanged("ElmntsLayout");
            }
        }

        /// <summary>The position in the lists and trees.</summary>
        public int Pos { get { return m_Pos; } }

        public IfcFilter Filter { get { return m_Filter; } }

        /// <summary>The calculation rows: further formulas on the same products, each with a WBS item.</summary>
        public BindingList<IfcMsrmntCalc> Calcs { get { return m_Calcs; } }

        /// <summary>Whether the model shown is the measurement's own, which calculating needs.</summary>
        public bool IsOnOwnModel { get { return m_Model != null && m_Model.ModelId == m_DocId; } }

        #endregion

        #region Members

        public void SetIsDirty()
        {
            if (!m_Loading)
                m_IsDirty = true;
        }

        public void SetIsClean()
        {
            m_IsDirty = false;
        }

        /// <summary>
        /// Sums the formula over the products among the nodes (of the filter's type) and sets
        /// Value and Unit, and each calculation row's Value (null for a bad row). false, with
        /// nothing changed, when the formula is empty, malformed or names a property that is not
        /// a numeric property of the type, or when the model shown is not the measurement's own.
        /// </summary>
        public bool Calculate(List<IIfcObject> nodes)
        {
            if (!IsOnOwnModel)
                return false;

            IfcExpression expr = IfcExpression.Compile(m_Model, m_Filter.ElmntsType, m_Expression);
            if (expr == null)
                return false;

            List<vdIFCProduct> products = GetProducts(nodes);
            decimal value;
            try
            {
                value = expr.Sum(products);
            }
            catch (Exception)
            {
                return false;
            }

            Value = value;
            Unit = expr.Unit;
            foreach (IfcMsrmntCalc calc in m_Calcs)
                calc.Value = CalcValue(calc.Expression, products);
            return true;
        }

        /// <summary>The products of the filter's type among the nodes, each once.</summary>
        private List<vdIFCProduct> GetProducts(List<IIfcObject> nodes)
        {
            if (nodes == null)
                return new List<vdIFCProduct>();

            string type = m_Filter.ElmntsType;
            return nodes.OfType<IfcObject>()
                        .Select(n => n.IfcObjAux as vdIFCProduct)
                        .Where(p => p != null && (type.Length == 0 || string.Equals(p.IfcType, type, StringComparison.OrdinalIgnoreCase)))
                        .Distinct().ToList();
        }

        private decimal? CalcValue(string expression, List<vdIFCProduct> products)
        {
            IfcExpression expr = IfcExpression.Compile(m_Model, m_Filter.ElmntsType, expression);
            if (expr == null)
                return null;
            try
            {
                return expr.Sum(products);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private void UpdateUnit()
        {
            if (!IsOnOwnModel)
                return;
            IfcExpression expr = IfcExpression.Compile(m_Model, m_Filter.ElmntsType, m_Expression);
            Unit = expr != null ? expr.Unit : "";
        }

        /// <summary>Reads the measurement again from the project's data, dropping unsaved edits.</summary>
        public void Load()
        {
            string oldType = m_Filter.ElmntsType;
            Read(m_Id);
            SetIsClean();

            foreach (string name in new[] { "Descr", "Value", "Unit", "Expression", "WbsId", "ElmntsLayout" })
                OnPropertyChanged(name);
            if (oldType != m_Filter.ElmntsType)
                NotificationsManager.SendNotification(new IfcMsrmntNotificationMessage(IfcMsrmntNotificationCode.IMNC_TypeUpdated,
                    new imncIfcTypeUpdatedInfo { IfcMsrmnt = this }));
        }

        /// <summary>
        /// Keeps the unticked products, writes the measurement and its calculation rows to the
        /// project's data and asks the views to reload.
        /// </summary>
        public void Save()
        {
            Save(false);
        }

        /// <summary>
        /// Writes unsaved edits only, since a save reloads the panels; a stored measurement deleted
        /// meanwhile (grid or tree) is not brought back.
        /// </summary>
        private void Save(bool isNew)
        {
            if (!m_IsDirty || (!isNew && IfcMsrmntsData.FindMsrmnt(IfcMsrmntsData.Load(m_Proj), m_Id) == null))
                return;
            if (IsOnOwnModel)
                m_Filter.CollectUnChecked();
            UpdateUnit();

            DataSet ds = IfcMsrmntsData.Load(m_Proj);
            Write(ds, m_Id, m_Pos);
            IfcMsrmntsData.Save(m_Proj, ds);

            SetIsClean();
            SendRefreshViews();
        }

        /// <summary>Removes the measurement and its calculation rows from the project's data.</summary>
        public void Delete()
        {
            DataSet ds = IfcMsrmntsData.Load(m_Proj);
            IfcMsrmntsData.DeleteMsrmnt(ds, m_Id);
            IfcMsrmntsData.Save(m_Proj, ds);

            SendRefreshViews();
        }

        /// <summary>Saves a copy of the measurement as it is now, under a new id; returns the id.</summary>
        public Guid Clone()
        {
            if (IsOnOwnModel)
                m_Filter.CollectUnChecked();
            UpdateUnit();

            Guid id = Guid.NewGuid();
            DataSet ds = IfcMsrmntsData.Load(m_Proj);
            Write(ds, id, IfcMsrmntsData.NextPos(ds));
            IfcMsrmntsData.Save(m_Proj, ds);

            SendRefreshViews();
            return id;
        }

        private void Read(Guid id)
        {
            DataSet ds = IfcMsrmntsData.Load(m_Proj);
            DataRow row = IfcMsrmntsData.FindMsrmnt(ds, id);
            if (row == null)
                throw new ArgumentException("The measurement " + id + " is not in the project.", "id");

            m_Loading = true;
            try
            {
                m_Id = id;
                m_DocId = IfcMsrmntsData.GetGuid(row, IfcMsrmntsData.ClmnDrngId);
                m_WbsId = IfcMsrmntsData.GetGuid(row, IfcMsrmntsData.ClmnWbsId);
                m_Descr = IfcMsrmntsData.GetString(row, IfcMsrmntsData.ClmnDescr);
                m_Expression = IfcMsrmntsData.GetString(row, IfcMsrmntsData.ClmnExpression);
                m_Value = IfcMsrmntsData.GetDecimal(row, IfcMsrmntsData.ClmnValue) ?? 0m;
                m_Unit = IfcMsrmntsData.GetString(row, IfcMsrmntsData.ClmnUnit);
                m_Pos = IfcMsrmntsData.GetInt(row, IfcMsrmntsData.ClmnPos);
                m_ElmntsLayout = FromBase64(IfcMsrmntsData.GetString(row, IfcMsrmntsData.ClmnElmntsLayout));
                m_Filter.Assign(IfcMsrmntsData.GetBool(row, IfcMsrmntsData.ClmnFilterEnabled, true),
                                IfcMsrmntsData.GetString(row, IfcMsrmntsData.ClmnFilterStr),
                                IfcMsrmntsData.GetString(row, IfcMsrmntsData.ClmnElmntsType),
                                IfcMsrmntsData.GetString(row, IfcMsrmntsData.ClmnElmntsUnChecked));

                m_Calcs.RaiseListChangedEvents = false;
                m_Calcs.Clear();
                foreach (DataRow calc in IfcMsrmntsData.Calcs(ds, id))
                {
                    Guid wbsItem = IfcMsrmntsData.GetGuid(calc, IfcMsrmntsData.ClmnWBSItem);
                    m_Calcs.Add(new IfcMsrmntCalc
                    {
                        Expression = IfcMsrmntsData.GetString(calc, IfcMsrmntsData.ClmnExpression),
                        Value = IfcMsrmntsData.GetDecimal(calc, IfcMsrmntsData.ClmnValue),
                        WBSItem = wbsItem == Guid.Empty ? null : (object)wbsItem
                    });
                }
            }
            finally
            {
                m_Calcs.RaiseListChangedEvents = true;
                m_Loading = false;
            }
            m_Calcs.ResetBindings();
        }

        /// <summary>Writes the measurement under an id (its own, or a copy's) with its calculation rows.</summary>
        private void Write(DataSet ds, Guid id, int pos)
        {
            DataTable table = ds.Tables[IfcMsrmntsData.MsrmntsTable];
            DataRow row = IfcMsrmntsData.FindMsrmnt(ds, id);
            bool isNew = row == null;
            if (isNew)
                row = table.NewRow();

            IfcMsrmntsData.Set(row, IfcMsrmntsData.ClmnMsrmntId, id);
            IfcMsrmntsData.Set(row, IfcMsrmntsData.ClmnDrngId, m_DocId);
            IfcMsrmntsData.Set(row, IfcMsrmntsData.ClmnWbsId, m_WbsId);
            IfcMsrmntsData.Set(row, IfcMsrmntsData.ClmnDescr, m_Descr);
            IfcMsrmntsData.Set(row, IfcMsrmntsData.ClmnExpression, m_Expression);
            IfcMsrmntsData.Set(row, IfcMsrmntsData.ClmnValue, m_Value);
            IfcMsrmntsData.Set(row, IfcMsrmntsData.ClmnUnit, m_Unit);
            IfcMsrmntsData.Set(row, IfcMsrmntsData.ClmnElmntsType, m_Filter.ElmntsType);
            IfcMsrmntsData.Set(row, IfcMsrmntsData.ClmnFilterStr, m_Filter.ActiveStr);
            IfcMsrmntsData.Set(row, IfcMsrmntsData.ClmnFilterEnabled, m_Filter.IsEnabled);
            IfcMsrmntsData.Set(row, IfcMsrmntsData.ClmnElmntsUnChecked, m_Filter.ElmntsUnChecked);
            IfcMsrmntsData.Set(row, IfcMsrmntsData.ClmnElmntsLayout,
                               m_ElmntsLayout == null ? null : Convert.ToBase64String(m_ElmntsLayout));
            IfcMsrmntsData.Set(row, IfcMsrmntsData.ClmnPos, pos);
            if (isNew)
                table.Rows.Add(row);

            // The calculation rows are written anew; rows without a formula are not kept.
            foreach (DataRow calc in IfcMsrmntsData.Calcs(ds, id))
                calc.Delete();
            DataTable calcs = ds.Tables[IfcMsrmntsData.CalcsTable];
            int calcPos = 0;
            foreach (IfcMsrmntCalc calc in m_Calcs.Where(c => !string.IsNullOrWhiteSpace(c.Expression)))
            {
                DataRow calcRow = calcs.NewRow();
                IfcMsrmntsData.Set(calcRow, IfcMsrmntsData.ClmnMsrmntId, id);
                IfcMsrmntsData.Set(calcRow, IfcMsrmntsData.ClmnPos, calcPos++);
                IfcMsrmntsData.Set(calcRow, IfcMsrmntsData.ClmnExpression, calc.Expression);
                IfcMsrmntsData.Set(calcRow, IfcMsrmntsData.ClmnValue, calc.Value);
                Guid wbsItem = IfcMsrmntsData.ToGuid(calc.WBSItem);
                IfcMsrmntsData.Set(calcRow, IfcMsrmntsData.ClmnWBSItem, wbsItem == Guid.Empty ? (object)null : wbsItem);
                calcs.Rows.Add(calcRow);
            }
        }

        private static byte[] FromBase64(string text)
        {
            if (string.IsNullOrEmpty(text))
                return null;
            try
            {
                return Convert.FromBase64String(text);
            }
            catch (FormatException)
            {
                return null;
            }
        }

        #endregion

        #region Notifications

        /// <summary>
        /// Asks the measurement views to reload. A save that a view makes while reloading (a
        /// form following the grid's focus saves the measurement it leaves) is refreshed by one
        /// more round once this one is over, never by a nested one, so saving and refreshing
        /// cannot chase each other.
        /// </summary>
        private void SendRefreshViews()
        {
            if (m_Refreshing > 0)
            {
                m_RefreshPending = true;
                return;
            }

            m_Refreshing++;
            try
            {
                for (int round = 0; round < 2; round++)
                {
                    m_RefreshPending = false;
                    NotificationsManager.SendNotification(new ProjectViewNotificationMessage(ProjectViewNotificationCode.RefreshViews,
                        m_Proj.ProjGID, new pncRefreshViewsInfo { IsIfcMsrmnts = true, IsIfcWbs = true }));
                    if (!m_RefreshPending)
                        break;
                }
            }
            finally
            {
                m_Refreshing--;
                m_RefreshPending = false;
            }
        }

        private void SetField<T>(ref T field, T value, string propertyName)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return;
            field = value;
            SetIsDirty();
            OnPropertyChanged(propertyName);
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        public override string ToString()
        {
            return m_Descr;
        }
    }

    /// <summary>
    /// A calculation row of a measurement: a further formula on the measurement's products, its
    /// value (set by calculating) and the WBS item it goes to.
    /// </summary>
    public class IfcMsrmntCalc : INotifyPropertyChanged
    {
        #region Data
        private string m_Expression = "";
        private decimal? m_Value;
        private object m_WBSItem;
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        public IfcMsrmntCalc()
        {
        }

        #region Properties

        public string Expression
        {
            get { return m_Expression; }
            set
            {
                value = value ?? "";
                if (m_Expression == value)
                    return;
                m_Expression = value;
                OnPropertyChanged("Expression");
            }
        }

        /// <summary>The formula's sum as last calculated; null when not calculated or bad.</summary>
        public decimal? Value
        {
            get { return m_Value; }
            set
            {
                if (m_Value == value)
                    return;
                m_Value = value;
                OnPropertyChanged("Value");
            }
        }

        /// <summary>The WBS item (a Guid) or null.</summary>
        public object WBSItem
        {
            get { return m_WBSItem; }
            set
            {
                if (object.Equals(m_WBSItem, value))
                    return;
                m_WBSItem = value;
                OnPropertyChanged("WBSItem");
            }
        }

        #endregion

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
