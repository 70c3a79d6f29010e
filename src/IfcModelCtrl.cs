using System;
using System.Collections.Generic;
using System.Windows.Forms;

using ILVSLib;
using bririzoLib;
using bririzoMsrmntsIfc;
using vdControls;

namespace sysaRix
{
    /*--------------------------------------------------*/
    /// <summary>
    /// The view of an open IFC model in its document tab. Products unticked in the model tree or
    /// hidden by the filter are left out of the view.
    /// </summary>
    public class IfcModelCtrl : ilUserControl, INotificationClient
    /*--------------------------------------------------*/
    {
        #region Data
        private IProjectDomainExt m_Proj;
        private IfcModel m_Model;
        #endregion

        #region Controls
        private vdIFCViewControl vdIfcView;
        #endregion

        #region Properties
        /// <summary>The view control that shows the model.</summary>
        public vdIFCViewControl View { get { return vdIfcView; } }
        #endregion

        #region INotificationClient Members
        public Guid NtfctnClientId
        {
            get { return Guid.Empty; }
        }

        public Guid NtfctnGroupId
        {
            get { return (m_Proj != null) ? m_Proj.ProjGID : Guid.Empty; }
        }

        public NotificationClientClass NtfctnClass
        {
            get { return NotificationClientClass.NCC_ProjectCtrlComponent; }
        }
        #endregion

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Constructors
        public IfcModelCtrl()
        {
            InitializeComponent();
        }
        public IfcModelCtrl(IProjectDomainExt proj)
        {
            InitializeComponent();
            // The project is set first, because registering reads the notification group; without
            // one (the designer) the control listens to nothing.
            m_Proj = proj;
            if (m_Proj != null)
                AddToNotificationClients();
        }
        #endregion

        /// <summary>
        /// Shows the model (null empties the view) with its hidden products left out.
        /// </summary>
        public void SetModel(IfcModel model)
        {
            m_Model = model;
            vdIfcView.Document = (m_Model != null) ? m_Model.Document : null;
            RedrawView();
        }
        private void RedrawView()
        {
            // The ticks live in the model objects, so the hidden set is read again on every redraw.
            vdIfcView.HiddenIds = (m_Model != null) ? new HashSet<ulong>(m_Model.HiddenProductIds) : new HashSet<ulong>();
            vdIfcView.Redraw();
        }

        #region INotificationClient Members
        public bool HandleNotification(INotificationMessage message)
        {
            SheetNotificationMessage sheetMsg = message as SheetNotificationMessage;
            if (sheetMsg != null && m_Proj != null && sheetMsg.ProjId == m_Proj.ProjGID)
            {
                switch (sheetMsg.Code)
                {
                    case DrawingNotificationCode.RefreshActiveSheetAsync:
                    case DrawingNotificationCode.sheetNotificationIfcSelectedChanged:
                        RedrawView();
                        break;
                }
            }

            return true;
        }
        #endregion

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.vdIfcView = new vdControls.vdIFCViewControl();
            this.SuspendLayout();
            // 
            // vdIfcView
            // 
            this.vdIfcView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.vdIfcView.IntegralHeight = false;
            this.vdIfcView.Location = new System.Drawing.Point(0, 0);
            this.vdIfcView.Name = "vdIfcView";
            this.vdIfcView.Size = new System.Drawing.Size(500, 400);
            this.vdIfcView.TabIndex = 0;
            // 
            // IfcModelCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.vdIfcView);
            this.Name = "IfcModelCtrl";
            this.Size = new System.Drawing.Size(500, 400);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
