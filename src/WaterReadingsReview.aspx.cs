namespace Welririx.MeterManagement.Water
{
	using System;
	using System.Web; //System.Web
	using System.Web.UI; //System.Web
    using Welririx.UI.Web.Controls; //Welririx.UI.Web

    /// <summary>
    ///	WaterReadingsReview
    /// </summary>
    public class WaterReadingsReview : Welririx.UI.Web.Controls.Page
    {
        /// <summary>
        /// Field names must match the control IDs in the review page markup.
        /// </summary>
        protected Welririx.UI.Web.Controls.GroupArea gaWaterCycleReading;
        protected Welririx.UI.Web.Controls.EditBox ebCycle;
        /// <summary>
        /// The route selector is loaded into this container rather than being declared as a direct
        /// control.
        /// </summary>
        protected Welririx.UI.Web.Controls.UserControlContainer uccRoute;
        protected Welririx.UI.Web.Controls.DropDownBox ddlCompare;
        /// <summary>
        /// The six items give the comparison choices; their order and values must be kept in line
        /// with the comparison options that the batch popup returns.
        /// </summary>
        protected Welririx.UI.Web.Controls.DropDownItem ddiCompare1;
        protected Welririx.UI.Web.Controls.DropDownItem ddiCompare2;
        protected Welririx.UI.Web.Controls.DropDownItem ddiCompare3;
        protected Welririx.UI.Web.Controls.DropDownItem ddiCompare4;
        protected Welririx.UI.Web.Controls.DropDownItem ddiCompare5;
        protected Welririx.UI.Web.Controls.DropDownItem ddiCompare6;
        protected Welririx.UI.Web.Controls.Button button1;
        protected Welririx.UI.Web.Controls.Button Stop;
        /// <summary>
        /// One tab for each reading grid (exception, acceptable, approved), plus a reader code tab.
        /// </summary>
        protected Welririx.UI.Web.Controls.TabPage tpException;
        protected Welririx.UI.Web.Controls.TabPage tpAcceptable;
        protected Welririx.UI.Web.Controls.TabPage tpApproved;
        protected Welririx.UI.Web.Controls.TabPage tpReaderCode;
        protected Welririx.UI.Web.Controls.CheckBox cbExcludeMeters;
        protected Welririx.UI.Web.Controls.TabPane tbWaterCycleReading;
        protected Welririx.UI.Web.Controls.NavigationBar nbInstallMeter;

        #region EventHandlers

        #region Controls InitRegion
        /// <summary>
        /// OnInit() <br />
        /// OnInit initializes the component and wires up the event handlers.<br/>
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {

            // The Load handler is registered before base.OnInit, which keeps the usual Web Forms
            // wiring order.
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

        /// <summary>
        /// A change to the cycle text currently does nothing here.
        /// </summary>
        protected void ebCycle_TextChanged(object sender, EventArgs e)
        {

        }
    }
}
