/*
 * Code-behind for a user control holding a single DropDownBox bound to its markup. Its only logic
 * wires an empty Page_Load during OnInit.
 */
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
    public partial class WaterReadingsReviewRoute : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {


        }

        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        #region "Web Forms Designer Generated Code"

        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }


        #endregion

        /// <summary>
        /// Filled by ASP.NET from the markup control with the matching ID, so the names must stay
        /// in step.
        /// </summary>
        protected Welririx.UI.Web.Controls.DropDownBox ddlRoute;
    }
}
