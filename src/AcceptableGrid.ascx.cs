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
	///	AcceptableGrid
	/// </summary>
	public class AcceptableGrid : System.Web.UI.UserControl
	{
        /// <summary>
        /// Field names match the control IDs declared in the markup, so renaming one here or there
        /// breaks the link between them.
        /// </summary>
        protected Welririx.UI.Web.Controls.Grid gdAcceptable;
        protected Welririx.UI.Web.Controls.GridColumn gcException;
        protected Welririx.UI.Web.Controls.GridColumn IsReadingApproved;
        protected Welririx.UI.Web.Controls.GridColumn ReadingUnitType;
        protected Welririx.UI.Web.Controls.GroupArea gaReadingAcceptable;
        protected Welririx.UI.Web.Controls.GroupArea gaReadingAcceptableInner;
        protected Welririx.UI.Web.Controls.Button btnApproveAcc;
        protected Welririx.UI.Web.Controls.Button btnEstimateAcc;
        protected Welririx.UI.Web.Controls.Button btnDefActionAcc;
        protected Welririx.UI.Web.Controls.GridColumn ManualReviewFlag;
        protected Welririx.UI.Web.Controls.GridColumn ExceptionDescription;
        protected Welririx.UI.Web.Controls.GroupBox gbGridAcceptable;
        protected Welririx.UI.Web.Controls.Button btnReReadAcc;
        protected Welririx.UI.Web.Controls.GridColumn UsagePercentage;
        protected Welririx.UI.Web.Controls.GroupArea gaReadingAcceptableError;
        protected Welririx.UI.Web.Controls.GridColumn AccountKey;
        protected Welririx.UI.Web.Controls.GridColumn IndexNo;
        protected Welririx.UI.Web.Controls.GridColumn CompareReadingKey;
        protected Welririx.UI.Web.Controls.GridColumn AddressKey;
        protected Welririx.UI.Web.Controls.GridColumn CurrentEstimatedFlag;
        protected Welririx.UI.Web.Controls.GridColumn KeyColumn;
        /// <summary>
        /// The grid has no behaviour of its own; reading data and button actions are handled by the
        /// hosting page or applet.
        /// </summary>
        protected Welririx.UI.Web.Controls.Label lblClearAll;
		#region EventHandlers

		#region Controls InitRegion
		/// <summary>
		/// OnInit() <br />
		/// OnInit initializes the component and wires up the event handlers.<br/>
		/// </summary>
		/// <param name="e"></param>
		protected override void OnInit(EventArgs e)
		{

			// Load is wired before base.OnInit so the handler is in place before the control
			// raises its later lifecycle events.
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
