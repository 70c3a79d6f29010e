// Stand-in for the host program's notification library (ILVSLib): messages are delivered at once,
// on the caller's thread, to every registered client. Written from the module's calls.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ILVSLib
{
    public enum NotificationClientClass { ncNone, NCC_ProjectCtrlComponent }

    public interface INotificationMessage
    {
    }

    public interface INotificationClient
    {
        Guid NtfctnClientId { get; }
        Guid NtfctnGroupId { get; }
        NotificationClientClass NtfctnClass { get; }
        bool HandleNotification(INotificationMessage message);
    }

    public enum ProjectDomainNotificationCode { PROJECT_CLOSING, PROJECT_CLOSED }

    public class ProjectDomainNotificationMessage : INotificationMessage
    {
        public ProjectDomainNotificationMessage(ProjectDomainNotificationCode code, Guid projId, object data)
        {
            Code = code; ProjId = projId; Data = data;
        }
        public ProjectDomainNotificationCode Code { get; }
        public Guid ProjId { get; }
        public object Data { get; }
    }

    public enum ProjectViewNotificationCode
    {
        RefreshViews, REFRESH, PROJECT_VIEW_ACTIVATED, BeginUpdate, UIRequestFocusMsrmnt,
        SelectednodeChanged, pncModuleChanged, pncFocusCompleted,
        projNotificationIfcObjIntrvl, projNotificationIfcShowFromModelBrowser
    }

    public class ProjectViewNotificationMessage : INotificationMessage
    {
        public ProjectViewNotificationMessage(ProjectViewNotificationCode code, Guid projId, object data)
        {
            Code = code; ProjId = projId; Data = data;
        }
        public ProjectViewNotificationCode Code { get; }
        public Guid ProjId { get; }
        public object Data { get; }
    }

    public enum DrawingNotificationCode
    {
        DNC_DocOpened, DNC_DocClosing, RefreshActiveSheetAsync, sheetNotificationChanged, sheetNotificationIfcSelectedChanged
    }

    public class SheetNotificationMessage : INotificationMessage
    {
        public SheetNotificationMessage(DrawingNotificationCode code, Guid projId, object data)
        {
            Code = code; ProjId = projId; Data = data;
        }
        public DrawingNotificationCode Code { get; }
        public Guid ProjId { get; }
        public object Data { get; }
    }

    /// <summary>Which views a RefreshViews message asks to reload.</summary>
    public class pncRefreshViewsInfo
    {
        public bool IsIfcModel { get; set; }
        public bool IsIfcMsrmnts { get; set; }
        public bool IsIfcWbs { get; set; }
    }

    public class dncRefreshSheetInfo
    {
        public bool ZoomExtends { get; set; }
    }

    public class SheetSpecNtfMsg
    {
        public object DocCtrl { get; set; }
    }

    public class pncFocusNodeInfo
    {
        public Guid FocusToNodeId { get; set; }
        public object Info { get; set; }
    }

    public class FocusMsrmntInfo
    {
        public Activatar.lncModules ModuleType { get; set; }
    }

    public class pncModulesInfo
    {
        public string PrevModule { get; set; }
        public string CurrentModule { get; set; }
    }
}

namespace ILVSLib.Notifications
{
    public static class NotificationsManager
    {
        static readonly List<INotificationClient> m_Clients = new List<INotificationClient>();

        public static void AddNotificationClient(INotificationClient client)
        {
            if (!m_Clients.Contains(client)) m_Clients.Add(client);
        }

        public static void RemoveNotificationClient(INotificationClient client)
        {
            m_Clients.Remove(client);
        }

        /// <summary>Delivers the message to each client registered when it is sent; disposed controls drop out.</summary>
        public static void SendNotification(INotificationMessage message)
        {
            m_Clients.RemoveAll(c => c is Control && ((Control)c).IsDisposed);
            foreach (INotificationClient client in m_Clients.ToArray())
                if (!(client is Control && ((Control)client).IsDisposed))
                    client.HandleNotification(message);
        }
    }
}

namespace Activatar
{
    public enum lncModules { mtAnalysis, mtDrawings }
}
