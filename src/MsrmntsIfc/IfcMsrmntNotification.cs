using System;
using ILVSLib;

namespace bririzoMsrmntsIfc
{
    #region Tree

    /// <summary>
    /// Node kinds of the measurement trees: WBS groups and items in the tree by WBS, models in
    /// the tree by model, and the measurements in both.
    /// </summary>
    public enum TreeNodeType
    {
        Group = 1,
        WbsItem = 2,
        Measurement = 3,
        Model = 4
    }

    #endregion

    #region Notifications

    public enum IfcMsrmntNotificationCode
    {
        /// <summary>The element type of a measurement's filter was changed.</summary>
        IMNC_TypeUpdated
    }

    /// <summary>
    /// Info of IMNC_TypeUpdated: the measurement whose filter now works on another element type.
    /// </summary>
    public class imncIfcTypeUpdatedInfo
    {
        public IfcMsrmnt IfcMsrmnt { get; set; }
    }

    /// <summary>
    /// Message the measurement domain sends to the module's controls through the notifications
    /// manager.
    /// </summary>
    public class IfcMsrmntNotificationMessage : INotificationMessage
    {
        #region Data
        private readonly IfcMsrmntNotificationCode m_Code;
        private readonly imncIfcTypeUpdatedInfo m_Info;
        #endregion

        public IfcMsrmntNotificationMessage(IfcMsrmntNotificationCode code, imncIfcTypeUpdatedInfo info)
        {
            m_Code = code;
            m_Info = info;
        }

        public IfcMsrmntNotificationCode Code { get { return m_Code; } }

        public imncIfcTypeUpdatedInfo Info { get { return m_Info; } }
    }

    #endregion
}
