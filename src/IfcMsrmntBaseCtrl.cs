using ILVSLib;

namespace sysaRix
{
    /// <summary>
    /// Base for controls bound to a single measurement and its project UI.
    /// </summary>
    public class IfcMsrmntBaseCtrl : ilUserControl
    {
        protected bririzoLib.IProjectUI ProjUI { get; set; }

        /// <summary>
        /// Proj comes from Msrmnt, so it needs Msrmnt to be set.
        /// </summary>
        protected bririzoLib.IProjectDomainExt Proj { get { return Msrmnt.Proj; } }
        protected bririzoMsrmntsIfc.IfcMsrmnt Msrmnt { get; set; }

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// The designer constructor leaves ProjUI and Msrmnt null, so Proj must not be read in that
        /// state.
        /// </summary>
        public IfcMsrmntBaseCtrl()
        {
            InitializeComponent();
        }
        public IfcMsrmntBaseCtrl(bririzoLib.IProjectUI projUI, bririzoMsrmntsIfc.IfcMsrmnt msrmnt)
        {
            InitializeComponent();
            ProjUI = projUI;
            Msrmnt = msrmnt;
        }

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
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        #endregion

    }
}
