/*
 * Shows the project's model, as returned by MsrmntsIfcIntfc.IfcModel(Proj), in a checkbox tree
 * list whose rows are linked by Id and ParentId. Focusing a node sends a project-view notification
 * carrying that row's IfcObjAux value, and checking a node sends an IfcSelectedChanged sheet
 * notification. A RefreshViews notification for this project that is flagged IsIfcModel rebuilds
 * the tree through UpdateTree.
 */
using System;
using System.Data;
using ILVSLib;
using Activatar;
using bririzoLib;
using ILStandardLIB;
using bririzoMsrmntsIfc;

namespace sysaRix
{
	public partial class IfcModelTreeCtrl : IfcBaseTreeCtrl
	{
		/// <summary>
		/// Replaced on every UpdateTree; when the model call returns null, the tree is left empty.
		/// </summary>
		private IfcModel m_ModelTree;

		protected override string CtrlAuxName
		{
			get
			{
				return ilStandardLIB.CtrlAuxNamePrefix + ProjectPanel.ppIfcModelTree.ToString();
			}
		}

		protected override string LayoutVersion
		{
			get
			{
				return "A8FD7317-4BB1-4201-AA34-6471BB5F40F7";
			}
		}

		/// <summary>
		/// Keeps SetupTree from attaching its handlers twice if it runs again; otherwise each check
		/// would send two notifications.
		/// </summary>
		private bool m_EventRegistered = false;

		public override Guid NtfctnClientId { get { return new Guid("{6459AFA6-4E68-4D83-91D6-E5947C25CB5E}"); } }

		public IfcModelTreeCtrl()
			: base()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Only this constructor subscribes to AfterFocusNode, so a control built with the
		/// parameterless one sends no focus notifications.
		/// </summary>
		public IfcModelTreeCtrl(IProjectUI projUI)
			: base(projUI)
		{
			InitializeComponent();
			tlMain.AfterFocusNode += tlMain_AfterFocusNode;
		}

		void tlMain_AfterFocusNode(object sender, DevExpress.XtraTreeList.NodeEventArgs e)
		{
			ShowProps();
		}

		/// <summary>
		/// Does nothing without a focused node; otherwise sends the value of the hidden IfcObjAux
		/// column of the focused row.
		/// </summary>
		void ShowProps()
		{
			if (tlMain.FocusedNode != null)
				ILVSLib.Notifications.NotificationsManager.SendNotification(new ILVSLib.ProjectViewNotificationMessage(ILVSLib.ProjectViewNotificationCode.projNotificationIfcObjIntrvl, ProjUI.Proj.ProjGID, tlMain.FocusedNode.GetValue(tlcIfcObjAux)));
		}

		protected override void AfterLoad()
		{
			base.AfterLoad();
			// Shows only the tree panel and hides the Tools bar.
			this.sccMainTree.PanelVisibility = DevExpress.XtraEditors.SplitPanelVisibility.Panel1;
			bmMain.Bars["Tools"].Visible = false;
		}

		protected override void SetNodeImage(DevExpress.XtraTreeList.GetSelectImageEventArgs e)
		{
			// An image index of -1 draws no image for the node.
			if (e.Node != null)
				e.NodeImageIndex = -1;
		}

		void InitFilter()
		{
		}

		public override void AddButtons()
		{
		}

		private void bb_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			switch (e.Item.Id)
			{
				case 1:
					break;
				default:
					break;
			}
		}

		protected override void SetButtonsVisibility()
		{
			// Skips the base logic until the buttons exist.
			if (!ButtonsInitialized) return;
			base.SetButtonsVisibility();
		}

		protected override void SetupTree()
		{
			base.SetupTree();
			tlMain.SelectImageList = null;
			tlMain.OptionsView.CheckBoxStyle = DevExpress.XtraTreeList.DefaultNodeCheckBoxStyle.Check;
			tlMain.OptionsBehavior.AllowRecursiveNodeChecking = true;
			// Binds each node's checkbox to the Checked field of its data row.
			tlMain.CheckBoxFieldName = "Checked";
			tlMain.OptionsMenu.EnableNodeMenu = false;
			if (!m_EventRegistered)
			{
				tlMain.GetSelectImage += new DevExpress.XtraTreeList.GetSelectImageEventHandler(this.tlMain_GetSelectImage);
				tlMain.AfterCheckNode += tlMain_AfterCheckNode;
				m_EventRegistered = true;
			}
		}

		[System.Security.SecuritySafeCritical]
		protected override void UpdateTree(bool focusToTop)
		{
			// Returns at once while a load is running, so a nested call does not rebuild the tree
			// mid-load.
			if (m_Loading > 0) return;
			base.UpdateTree(focusToTop);
			try
			{
				m_Loading++;
				tlMain.BeginUpdate();
				// The data source is detached before the nodes are cleared.
				ilUIUtils.AssignDataSource(tlMain, null);
				tlMain.ClearNodes();
				m_ModelTree = MsrmntsIfcIntfc.IfcModel(Proj);
				// Returning here still runs the finally block, so EndUpdate and the m_Loading
				// decrement always happen.
				if (m_ModelTree == null) return;
				tlMain.KeyFieldName = "Id";
				tlMain.ParentFieldName = "ParentId";
				// Rows whose ParentId equals RootId become the top-level nodes.
				tlMain.RootValue = m_ModelTree.RootId;
				ilUIUtils.AssignDataSource(tlMain, m_ModelTree.IfcModelTree);
				// Builds the nodes now so that ExpandAll has nodes to expand.
				tlMain.ForceInitialize();
				tlMain.ExpandAll();
				tlMain.OptionsSelection.InvertSelection = false;
			}
			finally
			{
				tlMain.EndUpdate();
				m_Loading--;
			}
		}

		void tlMain_AfterCheckNode(object sender, DevExpress.XtraTreeList.NodeEventArgs e)
		{
			ILVSLib.Notifications.NotificationsManager.SendNotification(new ILVSLib.SheetNotificationMessage(ILVSLib.DrawingNotificationCode.sheetNotificationIfcSelectedChanged, ProjUI.Proj.ProjGID, null));
		}

		private void bbiTest_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
		}

		private void bbiElementProps_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			IfcElmntPropsFrm.OpenIfcElementPropsFrm(Proj);
			// Re-sends the focused node's value once the form has been opened.
			ShowProps();
		}

		public override bool HandleNotification(INotificationMessage message)
		{
			// The base result is ignored; this method always returns true.
			base.HandleNotification(message);
			if (message is ProjectViewNotificationMessage)
			{
				ProjectViewNotificationMessage pncMessage = message as ProjectViewNotificationMessage;
				// Messages for other projects are ignored.
				if (pncMessage.ProjId == Proj.ProjGID)
				{
					switch (pncMessage.Code)
					{
						case ProjectViewNotificationCode.RefreshViews:
							pncRefreshViewsInfo info = pncMessage.Data as pncRefreshViewsInfo;
							if (info != null && info.IsIfcModel)
								UpdateTree(true);
							break;
						case ProjectViewNotificationCode.projNotificationIfcShowFromModelBrowser:
							break;
						default:
							break;
					}
				}
			}
			else if (message is SheetNotificationMessage)
			{
				SheetNotificationMessage pncMessage = message as SheetNotificationMessage;
				switch (pncMessage.Code)
				{
					case DrawingNotificationCode.sheetNotificationChanged:
						break;
					case DrawingNotificationCode.sheetNotificationIfcSelectedChanged:
						break;
					default:
						break;
				}
			}

			return true;
		}

	}
}
