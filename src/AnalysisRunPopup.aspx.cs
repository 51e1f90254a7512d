/*
 * Declares the modal page that lists reading batch runs in the gdBatchRun grid. Its controls are
 * fields bound by ID to the page markup, and its Page_Load does nothing. AnalysisRunPopupApplet
 * opens this page, finds the grid by the same ID, fills it and reads the chosen row back.
 */
namespace Welririx.MeterManagement.Water
{
	using System;
	using System.Web; //System.Web
	using System.Web.UI; //System.Web
	using Welririx.UI.Web.Controls; //Welririx.UI.Web

    /// <summary>
    ///	AnalysisRunPopup
    /// </summary>
    public class AnalysisRunPopup : Welririx.UI.Web.Controls.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Welririx.UI.Web.Controls.NavigationBar nbanalysisPopup;
        protected Welririx.UI.Web.Controls.Button btnSpacer;
        protected Welririx.UI.Web.Controls.Button btnClose;
        protected Welririx.UI.Web.Controls.Grid gdBatchRun;
        /// <summary>
        /// These column IDs line up with the applet's data: gcCompareOption and gcReadingRoute are
        /// the columns LoadData adds, and Cycle, WATERMETERREADINGBATCHKEY and ROUTEKEY are the
        /// cells OnSelectGridRow reads.
        /// </summary>
        protected Welririx.UI.Web.Controls.GridColumn BatchDate;
        protected Welririx.UI.Web.Controls.GridColumn Cycle;
        protected Welririx.UI.Web.Controls.GridColumn gcReadingRoute;
        protected Welririx.UI.Web.Controls.GridColumn gcCompareOption;
        protected Welririx.UI.Web.Controls.GridColumn WATERMETERREADINGBATCHKEY;
        protected Welririx.UI.Web.Controls.GridColumn ROUTEKEY;

        #region EventHandlers

        /// <summary>
        /// Page_Load() <br />
        /// This fires when the page is initially loaded.<br/>
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
				{
				}

        #endregion  // Event Handlers
    }
}
