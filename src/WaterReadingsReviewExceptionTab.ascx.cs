/*
 * Code-behind for a user control that declares two UserControlContainer fields bound to its
 * markup. OnInit hooks an empty Page_Load onto Load, so the class adds no behaviour of its own.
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
    /// <summary>
    /// This class used for fetching different tabs of WaterReadingsReviewApplet.
    /// </summary>
    public partial class WaterReadingsReviewExceptionTab : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {


        }

        protected override void OnInit(EventArgs e)
        {
            // The handler is registered before base.OnInit so it is attached well before the Load
            // event fires.
            InitializeComponent();
            base.OnInit(e);
        }

        #region "Web Forms Designer Generated Code"

        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }


        #endregion
        protected Welririx.UI.Web.Controls.UserControlContainer UCCExceptionGrid;
        protected Welririx.UI.Web.Controls.UserControlContainer UCCExceptionBreakUps;
    }
}
