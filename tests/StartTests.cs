using System.Linq;
using bririzoLib;
using sysaRix;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsPanelsAndOpenModelFillsModelTree()
        {
            using (Session s = new Session())
            {
                Assert.True(s.Panel<IfcModelTreeCtrl>(ProjectPanel.ppIfcModelTree).Visible);
                Assert.False(s.Module.IsPanelVisible(ProjectPanel.IFCCalcsSection));
                Assert.Equal(OpeningSheetResult.E_OK, s.OpenModel());
                Assert.True(s.Module.IsPanelVisible(ProjectPanel.IFCCalcsSection));
                DevExpress.XtraTreeList.TreeList tl = Session.Field<DevExpress.XtraTreeList.TreeList>(s.Panel<IfcModelTreeCtrl>(ProjectPanel.ppIfcModelTree), "tlMain");
                Assert.Equal("Site", tl.Nodes[0].GetValue("Name"));
            }
        }
    }
}
