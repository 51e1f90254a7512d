/*
 * Code-behind for a page that declares a group area, a grid with its columns, and a navigation bar
 * with two buttons, all bound to its markup. Its own code only wires an empty Page_Load to the
 * Load event in OnInit.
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
	public partial class WaterReadingsReviewUsageReadingsDetail : Welririx.UI.Web.Controls.Page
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
        /// Each field is filled from the markup control whose ID matches its name, so renaming a
        /// field or a control alone leaves the field null.
        /// </summary>
        protected GroupArea gaUsageReadings;
        protected Grid grdUsageReadings;
        protected GridColumn gcMeterId;
        protected GridColumn gcReadingDate;
        protected GridColumn gcReading;
        protected GridColumn gcUsage;
        protected GridColumn gcBillable;
        protected GridColumn gcReaderCode;
        protected GridColumn gcCycle;
        protected GridColumn gcEstimate;
        protected NavigationBar nbUsageReadingDetails;
        protected Welririx.UI.Web.Controls.Button button1;
        protected Welririx.UI.Web.Controls.Button button2;
        /// <summary>
        /// These two columns follow the buttons here, but they belong to grdUsageReadings like the
        /// columns above.
        /// </summary>
        protected GridColumn gcReadingKey;
        protected GridColumn gcInitial;

    }
}
