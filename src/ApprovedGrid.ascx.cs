namespace Welririx.MeterManagement.Water
{
	using System;
	using System.Web; //System.Web
	using System.Web.UI; //System.Web
	using Welririx.Core; //Welririx.Core
	using Welririx.Core.Data; //Welririx.Core
	using Welririx.Core.Data.Paging; //Welririx.Core
	using Welririx.UI.Web; //Welririx.UI.Web
    using Welririx.UI.Web.Controls; //Welririx.UI.Web

	/// <summary>
	///	ApprovedGrid
	/// </summary>
	public class ApprovedGrid : System.Web.UI.UserControl
	{
        /// <summary>
        /// Field names match the control IDs in the approved grid markup and must stay in step with
        /// them.
        /// </summary>
        protected Welririx.UI.Web.Controls.Grid gdApproved;
        protected Welririx.UI.Web.Controls.GridColumn UNITTYPE;
        protected Welririx.UI.Web.Controls.GridColumn IsReadingApproved;
        /// <summary>
        /// Action buttons and columns are declared here only; their handling is done by the page or
        /// applet that hosts this control.
        /// </summary>
        protected Welririx.UI.Web.Controls.Label lblClearAll;
        protected Welririx.UI.Web.Controls.GroupArea gaReadingApprovedInner;
        protected Welririx.UI.Web.Controls.GroupArea gaReadingApproved;
        protected Welririx.UI.Web.Controls.Button btnApprove;
        protected Welririx.UI.Web.Controls.GridColumn ManualReviewFlag;
        protected Welririx.UI.Web.Controls.Button btnUnApproveApp;
        protected Welririx.UI.Web.Controls.GroupBox gbGridApproved;
        protected Welririx.UI.Web.Controls.GridColumn UsagePercentage;
        protected Welririx.UI.Web.Controls.GroupArea gaReadingApprovedError;
        protected Welririx.UI.Web.Controls.GridColumn AccountKey;
        protected Welririx.UI.Web.Controls.GridColumn IndexNo;
        protected Welririx.UI.Web.Controls.GridColumn CompareReadingKey;
        protected Welririx.UI.Web.Controls.GridColumn AddressKey;
        protected Welririx.UI.Web.Controls.GridColumn CurrentEstimatedFlag;
        protected Welririx.UI.Web.Controls.GridColumn KeyColumn;
        protected Welririx.UI.Web.Controls.GridColumn ExceptionDescription;
		#region EventHandlers

		#region Controls InitRegion
		/// <summary>
		/// OnInit() <br />
		/// OnInit initializes the component and wires up the event handlers.<br/>
		/// </summary>
		/// <param name="e"></param>
		protected override void OnInit(EventArgs e)
		{

			// The Load handler is attached before base.OnInit runs, so it is registered before the
			// Load event fires.
			InitializeComponent();
			base.OnInit(e);
		}
		#endregion

		#region Web Form Designer generated code 
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.  
		/// This method is required for to run Web Form Designer. 
		/// </summary> 
		private void InitializeComponent()
		{
			// Add delegates here
			this.Load += new EventHandler(Page_Load);
		}

		#endregion

		/// <summary>
		/// Page_Load() <br />
		/// This fires when the page is initially loaded.<br/>
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Page_Load(object sender, EventArgs e)
        {
		}
		#endregion  // Event Handlers
	}
}
