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
	///	ExceptionGrid
	/// </summary>
	public class ExceptionGrid : System.Web.UI.UserControl
	{
        /// <summary>
        /// Field names match the control IDs in the exception grid markup; renaming either side
        /// breaks the binding.
        /// </summary>
        protected Welririx.UI.Web.Controls.Grid gdException;
        protected Welririx.UI.Web.Controls.GridColumn gcException;
        protected Welririx.UI.Web.Controls.GridColumn IsReadingApproved;
        protected Welririx.UI.Web.Controls.GridColumn ReadingUnitType;
        /// <summary>
        /// The approve-all and clear-all labels and template are declared here only; their
        /// behaviour is defined elsewhere, not in this class.
        /// </summary>
        protected Welririx.UI.Web.Controls.TextTemplate TxtApproveAll;
        protected Welririx.UI.Web.Controls.GroupArea GroupArea1;
        protected Welririx.UI.Web.Controls.Label ApproveAll;
        protected Welririx.UI.Web.Controls.Label ClearAll;
        protected Welririx.UI.Web.Controls.GroupArea gaReadingException;
        protected Welririx.UI.Web.Controls.GroupArea gaReadingExceptionInner;
        protected Welririx.UI.Web.Controls.Button btnDefActionEx;
        protected Welririx.UI.Web.Controls.Button btnEstimateEx;
        protected Welririx.UI.Web.Controls.Button btnReReadEx;
        protected Welririx.UI.Web.Controls.Button btnApproveEx;
        protected Welririx.UI.Web.Controls.GridColumn ManualReviewFlag;
        protected Welririx.UI.Web.Controls.GridColumn ExceptionDescription;
        protected Welririx.UI.Web.Controls.GroupBox gbGridException;
        protected Welririx.UI.Web.Controls.GridColumn UsagePercentage;
        protected Welririx.UI.Web.Controls.GroupArea gaReadingExceptionError;
        protected Welririx.UI.Web.Controls.GridColumn AccountKey;
        protected Welririx.UI.Web.Controls.GridColumn IndexNo;
        protected Welririx.UI.Web.Controls.GridColumn CompareReadingKey;
        protected Welririx.UI.Web.Controls.GridColumn AddressKey;
        protected Welririx.UI.Web.Controls.GridColumn CurrentEstimatedFlag;
        protected Welririx.UI.Web.Controls.GridColumn KeyColumn;
        /// <summary>
        /// gcUNITID appears only on the exception grid and not on the acceptable or approved grids.
        /// </summary>
        protected Welririx.UI.Web.Controls.GridColumn gcUNITID;
		#region EventHandlers

		#region Controls InitRegion
		/// <summary>
		/// OnInit() <br />
		/// OnInit initializes the component and wires up the event handlers.<br/>
		/// </summary>
		/// <param name="e"></param>
		protected override void OnInit(EventArgs e)
		{

			// Load is wired before base.OnInit so the handler is attached before the lifecycle
			// reaches Load.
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
