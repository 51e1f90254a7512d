using System;
using System.Web.UI.WebControls;
using System.Web;
using Welririx.UI.Web.Events;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.MeterManagement.Water
{
     /// <summary>
    /// This class used for fetching different tabs of WaterReadingsReviewApplet.
    /// </summary>
   public partial class WaterReadingsReviewProblemCodeTab : System.Web.UI.UserControl
    {
        /// <summary>
        /// Does nothing on load: the applet fills the tab.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
      
        }
       /// <summary>
       /// Containers for the problem code breakdown and grid that the applet fills.
       /// </summary>
       protected Welririx.UI.Web.Controls.UserControlContainer UCCProblemCodeBreakUps;
       protected Welririx.UI.Web.Controls.UserControlContainer UCCProblemCodeGrid;
    }
}
