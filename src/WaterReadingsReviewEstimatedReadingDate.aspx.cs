/*
 * Code-behind for a page that declares a NavigationBar, three buttons, a label and an EditBox
 * bound to its markup. Its own code only wires an empty Page_Load to the Load event during OnInit.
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
    public partial class WaterReadingsReviewEstimatedReadingDate : Welririx.UI.Web.Controls.Page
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
        /// ASP.NET fills each protected field with the markup control whose ID matches its name, so
        /// renaming one side alone leaves the field null.
        /// </summary>
        protected NavigationBar nbEstimatedReading;
        protected Welririx.UI.Web.Controls.Button button1;
        protected Welririx.UI.Web.Controls.Button button2;
        protected Welririx.UI.Web.Controls.Button button3;
        protected Welririx.UI.Web.Controls.Label lblText;
        protected EditBox ebEstimatedReadingDate;
    }
}
