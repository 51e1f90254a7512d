/*
 * Drives a web screen for reviewing water meter readings by route and cycle, showing them in
 * exception, acceptable and approved grids with reader-code and problem-code tabs. InitView sets
 * the page only for users with the review role. InitialLoad builds empty grid tables, stores them
 * and the screen's flags in applet state, and loads the exception tab. SetDefaultValues seeds
 * state keys and registers the setup and route components. The cycle handlers refresh the route
 * list, and the approve-all and unapprove-all handlers walk every page of the selected tab's grid,
 * then reload that tab.
 */
namespace Welririx.MeterManagement.Water
{
    using System;
    using System.Web;
    using System.Data;
    using System.Collections;
    using System.Collections.Generic;

    using Welririx.Core;
    using Welririx.Core.Data;
    using Welririx.Core.Business;
    using Welririx.Core.Data.Paging;
    using Welririx.Core.Data.Provider;
    using Welririx.Core.Data.Provider.Dialect;
    using Welririx.AssetManagement.Water;
    using Welririx.UI.Web.Controls;
    using Welririx.UI.Web.Events;

    public partial class WaterReadingsReviewApplet : Welririx.UI.Web.VisualApplet
    {

        /// <summary>
        /// Cached dialect; null means it has not been fetched yet, and the Dialect property fills
        /// it on first read.
        /// </summary>
        private Dialect _dialect;

        private bool isNewPagerRequired;

        /// <summary>
        /// The first read fetches the dialect from the current user's provider and caches it, so
        /// later reads return that same instance even if the provider changes afterwards.
        /// </summary>
        protected Dialect Dialect
        {
            get
            {
                if (_dialect == null)
                {
                    _dialect = CurrentUser.GetProvider().Dialect;
                }
                return _dialect;
            }
        }

        #region CONSTANTS

        /// <summary>
        /// Keys under which SetDefaultValues registers its three components in CompList.
        /// </summary>
        private const string m_READINGREVIEWSETUPS = "ReadingReviewSetups";

        private const string m_READINGREVIEWSETUPDefault = "DefaultReadingReviewSetup";

        private const string m_ROUTE = "Route";

        /// <summary>
        /// Monikers passed to NewComponent to create business components by name.
        /// </summary>
        private const string m_ROUTEMoniker = "Welririx.MeterManagement.Water.Route";

        private const string m_ROUTECOLLECTIONMoniker = "Welririx.MeterManagement.Water.RouteCollection";

        private const string m_READINGREVIEWSETUPCOLLECTIONMoniker = "Welririx.MeterManagement.Water.ReadingReviewSetupCollection";

        private const string m_LOCATIONHISTORYMoniker = "Welririx.AssetManagement.LocationHistory";

        private const string m_METERREADERCODEMoniker = "Welririx.AssetManagement.Water.MeterReaderCode";

        private const string m_METERPROBLEMCODEMoniker = "Welririx.AssetManagement.Water.MeterProblemCode";

        private const string m_SERVICEREQUESTMoniker = "Welririx.CRM.ServiceRequest";

        private const string m_WORKORDERMoniker = "Welririx.WorkManagement.WorkOrder";

        private const string m_USAGEESTIMATIONSETUPSMoniker = "Welririx.MeterManagement.Water.UsageEstimationSetupCollection";

        private const string m_READINGREVIEWSETUPMoniker = "Welririx.MeterManagement.Water.ReadingReviewSetup";

        private const string m_METERREADINGMoniker = "Welririx.Assetmanagement.Water.MeterReading";

        private const string m_METERREADINGSMoniker = "Welririx.Assetmanagement.Water.MeterReadingCollection";

        private const string m_METERREADERCODECOLLECTIONMoniker = "Welririx.AssetManagement.Water.MeterReaderCodeCollection";

        private const string m_METERPROBLEMCODECOLLECTIONMoniker = "Welririx.AssetManagement.Water.MeterProblemCodeCollection";

        private const string m_USAGEREADINGSDETAILApplet = "Welririx.MeterManagement.Water.WaterReadingsReviewUsageReadingsDetailApplet";

        private const string m_METERREADINGSDETAILApplet = "Welririx.AssetManagement.ManageWMTRReadingApplet";

        /// <summary>
        /// Row action labels; m_sCANCELREREAD is compared case-insensitively with a row's
        /// OtherAction column in OnClickApproveAll to count pending service request failures.
        /// </summary>
        private const string m_sREREADAction = "Re-read";

        private const string m_sESTIMATEAction = "Estimate";

        private const string m_sCANCELREREAD = "Cancel Re-read";
        
        /// <summary>
        /// State key set to false by SetDefaultValues and cleared by CleanUpStateSettings.
        /// </summary>
        private const string m_LoadTab = "LoadTabFlag";

        //JIRA-6967
        private const string m_ReRunAnalysis = "The Water Meter Analysis has not been run in the last 14 days, would you like to re-run the analysis?";
        private const string m_NoAnalysis = "The Water Meter Analysis has not been run for the current setup, would you like to run the analysis?";

        private const string m_sNOREADING = "No Current Reading";

        private const string m_sZEROUSAGE = "Zero Current Usage";

        private const string m_sNEGATIVEUSAGE = "Negative Current Usage";

        private const string m_sNOACCOUNTUSAGE = "Usage And No Account";

        private const string m_sHIGHESTUSAGE = "Highest Usage";

        private const string m_sHIGHERUSAGE = "Higher Usage";

        private const string m_sHIGHUSAGE = "High Usage";

        private const string m_sLOWUSAGE = "Low Usage";

        private const string m_sLOWERUSAGE = "Lower Usage";

        private const string m_sLOWESTUSAGE = "Lowest Usage";

        private const string m_sNORMALUSAGE = "Normal Usage";

        private const string m_sMANUALREVIEW = "Manual Review On Meter Position";

        private const string m_sNOUNITTYPE = "UnitType Not Found";

        private string m_sNOEXCEPTION = "None";

        private const string m_sUNEXPECTEDERROR = "Unexpected Error";

        //UI Contsnats START
        private const string m_RouteContainer = "uccRoute";
        /// <summary>
        /// Control ID fragments passed to GetControlValueContaining, SetControlValueContaining and
        /// GetDecoratedName rather than full control IDs.
        /// </summary>
        private const string m_ebCycle = "ebCycle";
        private const string m_ddRouteDropDown = "ddlRoute";
        private const string m_Navbar = "nbReadingsReview";
        private const string m_ddlCompare = "ddlCompare";
        //Grid usage
        private const string m_gdException = "gdException";
        private const string m_gdAcceptable = "gdAcceptable";
        private const string m_gdApproved = "gdApproved";
        private const string m_gdReaderCode = "gdReaderCode";
        private const string m_gdProblemCode = "gdProblemCode";
        private const string m_cbExcludeMeters = "cbExcludeMeters";
        private const string m_cbUpdateStatus = "cbUpdateStatus";
        private const string m_btnSearch = "btnSearch";
        private const string m_ebEstimatedReadingDate = "ebEstimatedReadingDate";
        //UI Constants END
        //Page Urls START
        private const string m_ReadingsReviewPageUrl = "/WaterReadingsReview.aspx";
        private const string m_EstimatedReadingDatePageUrl = "/WaterReadingsReviewEstimatedReadingDate.aspx";
        //Page Urls END
        //UserControl Urls START
        private const string m_RouteControlUrl = "/WaterReadingsReviewRoute.ascx";
        private const string m_ExceptionReadingControlUrl = "/WaterReadingsReviewExceptionTab.ascx";
        private const string m_ExceptionGridUrl = "/ExceptionGrid.ascx";
        private const string m_AcceptableGridUrl = "/AcceptableGrid.ascx";
        private const string m_ApprovedGridUrl = "/ApprovedGrid.ascx";
        private const string m_ProblemCodeGridUrl = "/ProblemCodeGrid.ascx";
        private const string m_ReaderCodeGridUrl = "/ReaderCodeGrid.ascx";
        private const string m_UCCExceptionGrid = "UCCExceptionGrid";
        private const string m_UCCAcceptableGrid = "UCCAcceptableGrid";
        private const string m_UCCApprovedGrid = "UCCApprovedGrid";
        private const string m_UCCReaderCodeGrid = "UCCReaderCodeGrid";
        private const string m_UCCProblemCodeGrid = "UCCProblemCodeGrid";
        private const string m_UCCExceptionBreakUps = "UCCExceptionBreakUps";
        private const string m_UCCAcceptableBreakUps = "UCCAcceptableBreakUps";
        private const string m_UCCApprovedBreakUps = "UCCApprovedBreakUps";
        private const string m_UCCReaderCodeBreakUps = "UCCReaderCodeBreakUps";
        private const string m_UCCProblemCodeBreakUps = "UCCProblemCodeBreakUps";
        private const string m_AcceptableReadingControlUrl = "/WaterReadingsReviewAcceptableTab.ascx";
        private const string m_ApprovedReadingControlUrl = "/WaterReadingsReviewApprovedTab.ascx";
        private const string m_ReadercodeReadingControlUrl = "/WaterReadingsReviewReaderCodeTab.ascx";
        private const string m_ProblemcodeReadingControlUrl = "/WaterReadingsReviewProblemCodeTab.ascx";
        private const string m_AcceptableGridSummaryUrl = "/GridSummaryAcceptable.ascx";
        private const string m_ApprovedGridSummaryUrl = "/GridSummaryApproved.ascx";
        private const string m_ExceptionGridSummaryUrl = "/GridSummaryException.ascx";
        private const string m_ProblemCodeGridSummaryUrl = "/GridSummaryProblemCode.ascx";
        private const string m_ReaderCodeGridSummaryUrl = "/GridSummaryReaderCode.ascx";
        //UserControl Urls END
        //State Vars START
        private const string m_SVExceptionDataTable = "dTableExceptionTable";
        private const string m_SVAcceptableDataTable = "dTableAcceptableTable";
        private const string m_SVApprovedDataTable = "dTableApprovedTable";
        private const string m_SVReaderCodeDataTable = "dTableReaderCode";
        private const string m_SVProblemCodeDataTable = "dTableProblemCode";
        private const string m_SVCurrentReadingsDataTable = "dTableCurrentReadings";
        private const string m_SVSelectedReadingGridState = "SelectedReadingGridState";
        private const string m_SVGridInCurrentTab = "sGridInCurrentTab";
        private const string m_SVIsCalledFromPopup = "IsCalledFromPopup";
        private const string m_SVEstimatedReadingDate = "EstimatedReadingDate";
        private const string m_SVKeyColumn = "KeyColumn";
        private const string m_SVSelectedTab = "CurrentSelectedTab";
        private const string m_BatchKey = "BatchKey";
        /// <summary>
        /// m_RouteKey and m_CurrentReadingKey are state keys and also column names read from grid
        /// rows in OnClickApproveAll and OnClickUnapproveAll, so renaming one affects both uses.
        /// </summary>
        private const string m_RouteKey = "RouteKey";
        private const string m_CurrentReadingKey = "CurrentReadingKey";
        private const string m_Cycle = "Cycle";
        private const string m_CompareOption = "CompareOption";
        /// <summary>
        /// Although its text reads "None", this is a state key; SetDefaultValues stores the
        /// NOREADING exception text under it as the starting filter.
        /// </summary>
        private const string m_ExceptionFilter = "None";
        private const string m_SVApprovedReadingKeysInSearch = "ApprovedReadingKeysInSearch";
        private const string m_SVApprovedAddressPositionInUserAction = "ApprovedAddressPositionInUserAction";
        private const string m_SVReReadFailureCounter = "ReReadFailureCounter";
        private const string m_SVEstimateFailureCounter = "EstimateFailureCounter";
        private const string m_SVApproveFailureCounterNoRead = "ApproveFailureCounterNoRead";
        private const string m_SVApproveFailureCounterPendingSR = "ApproveFailureCounterNoReadPendingSR";
        private const string m_SVActionEnum = "ActionEnum";
        private const string m_SVDecoratedPrefix = "";
        /// <summary>
        /// InitialLoad sets these three flags to "Y" when the screen is first built.
        /// </summary>
        private const string m_SVHasNewReadingsBeenApproved = "NewReadingsBeenApproved";
        private const string m_SVHasNewReadingsBeenAccepted = "NewReadingsBeenAccepted";
        private const string m_SVHasNewReadingsBeenUnApproved = "NewReadingsBeenUnApproved";

        //State Vars END
        //CONSTANTS END

        #endregion

        protected override string PageUrl
        {
            get
            {
                // The view URL is the applet's PagePath plus the page name; for a PagePath of
                // "/Meters" it yields "/Meters/WaterReadingsReview.aspx".
                return (PagePath + m_ReadingsReviewPageUrl);
            }
        }

        /// <summary>
        /// Sets the view page only when the user holds the readings-review role; a user without it
        /// gets Success and no page is set.
        /// </summary>
        public override   Result InitView()
        {
            Result l_result = Result.Success;

            if (this.CurrentUser.HasAccess((int)WaterReadingsReviewSecurityRole.roleWATERREADINGSREVIEW) && l_result.IsSuccess)
            {
               l_result = l_result + SetViewPage(PageUrl);
            }

            return l_result;
        }

        /// <summary>
        /// OVERLOADED to set default values for applet-specific variables.
        /// Add components to applet component list.
        /// </summary>
        /// <returns></returns>
        protected override Result InitialLoad()
        {
            // Results are combined with +, and each guarded block runs only while the combined
            // result is still successful, so the first failure skips the later setup steps.
            Result l_result = Result.Success;
            l_result = l_result + base.InitialLoad();
            //Assign tab caption.
            bool l_bIsCalledFromPopup = false;
            // A missing value counts as not called from a popup; when the flag is true, all of the
            // setup below is skipped and the existing state is left as it is.
            object l_oIsCalledFromPopup = GetStateValue(m_SVIsCalledFromPopup);

            if (l_oIsCalledFromPopup != null)
            {
                l_bIsCalledFromPopup = (bool)l_oIsCalledFromPopup;
            }

            if (!l_bIsCalledFromPopup)
            {
                if (l_result.IsSuccess)
                {
                    l_result = l_result + base.SetViewTabTitle("Review Meter Readings");
                }

                if (l_result.IsSuccess)
                {
                    // Fills the route list with no cycle filter; OnChangeCycle and
                    // OnCyclePopUpClose later refill it for a chosen cycle.
                    l_result = l_result + PopulateRouteDropDown(NullDefault.StringDefault, NullDefault.StringDefault);
                }

                if (l_result.IsSuccess)
                {
                    // Five empty tables are created and each is given its columns by its Create
                    // method, then stored in state straight after that call whatever its result; a
                    // later table is built only if every earlier step succeeded.
                    DataTable l_dtExceptionTable = new DataTable();
                    DataTable l_dtAcceptableTable = new DataTable();
                    DataTable l_dtApprovedTable = new DataTable();
                    DataTable l_dtReaderCode = new DataTable();
                    DataTable l_dtProblemCode = new DataTable();
                    l_result = l_result + CreateExceptionDataTable(ref l_dtExceptionTable);
                    SaveStateValue(m_SVExceptionDataTable, l_dtExceptionTable);

                    if (l_result.IsSuccess)
                    {
                        l_result = l_result + CreateAcceptableDataTable(ref l_dtAcceptableTable);
                        SaveStateValue(m_SVAcceptableDataTable, l_dtAcceptableTable);
                    }

                    if (l_result.IsSuccess)
                    {
                        l_result = l_result + CreateApprovedDataTable(ref l_dtApprovedTable);
                        SaveStateValue(m_SVApprovedDataTable, l_dtApprovedTable);
                    }

                    if (l_result.IsSuccess)
                    {
                        l_result = l_result + CreateReaderCodeTable(ref l_dtReaderCode);
                        SaveStateValue(m_SVReaderCodeDataTable, l_dtReaderCode);
                    }

                    if (l_result.IsSuccess)
                    {
                        l_result = l_result + CreateProblemCodeTable(ref l_dtProblemCode);
                        SaveStateValue(m_SVProblemCodeDataTable, l_dtProblemCode);
                    }

                    if (l_result.IsSuccess)
                    {
                        // The selected tab starts as Exception to match the exception tab filled
                        // below.
                        SaveStateValue(m_SVHasNewReadingsBeenApproved, "Y");
                        SaveStateValue(m_SVHasNewReadingsBeenUnApproved, "Y");
                        SaveStateValue(m_SVHasNewReadingsBeenAccepted, "Y");
                        SaveStateValue(m_SVSelectedTab, CurrentSelectedTab.Exception);
                        SaveStateValue(m_SVCurrentReadingsDataTable, "");
                        SaveStateValue(m_SVGridInCurrentTab, "");
                        SaveStateValue(m_SVEstimatedReadingDate, NullDefault.DateTimeDefault);
                        // The two key lists are stored as empty lists rather than left unset.
                        ArrayList aListApprovedReadingKeysInSearch = new ArrayList();
                        ArrayList aListApprovedAddressPositionInUserAction = new ArrayList();
                        SaveStateValue(m_SVApprovedReadingKeysInSearch, aListApprovedReadingKeysInSearch);
                        SaveStateValue(m_SVApprovedAddressPositionInUserAction, aListApprovedAddressPositionInUserAction);
                        // These six calls are not guarded one by one: their results accumulate, so
                        // a failure in one does not stop the next.
                        l_result = l_result + PopulateCompareOptionsDropDown();
                        // Loads the exception tab page, swaps the exception grid and its summary
                        // into their decorated placeholders, applies user preferences and finally
                        // puts focus on the cycle box.
                        l_result = l_result + FillTab("tbWaterCycleReading", "tpException", PagePath + m_ExceptionReadingControlUrl);
                        l_result = l_result + SwapView(GetDecoratedName(m_UCCExceptionGrid), PagePath + m_ExceptionGridUrl);
                        l_result = l_result + SwapView(GetDecoratedName(m_UCCExceptionBreakUps), PagePath + m_ExceptionGridSummaryUrl);
                        l_result = l_result + SetUserpreference();
                        l_result = l_result + Page.AddCommand(new CmdSetFocus(GetDecoratedName(m_ebCycle)));
                    }
                }

            }
            return l_result;
        }

        /// <summary>
        /// Runs the base cleanup first and then clears every state key this applet uses, including
        /// the grid tables, failure counters and flags.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            ClearStateValue(m_CurrentReadingKey);
            ClearStateValue(m_RouteKey);
            ClearStateValue(m_BatchKey);
            ClearStateValue(m_LoadTab);
            ClearStateValue(m_SVExceptionDataTable);
            ClearStateValue(m_SVApprovedDataTable);
            ClearStateValue(m_SVAcceptableDataTable);
            ClearStateValue(m_SVReaderCodeDataTable);
            ClearStateValue(m_SVProblemCodeDataTable);
            ClearStateValue(m_SVSelectedTab);
            ClearStateValue(m_SVCurrentReadingsDataTable);
            ClearStateValue(m_SVGridInCurrentTab);
            ClearStateValue(m_SVIsCalledFromPopup);
            ClearStateValue(m_SVSelectedReadingGridState);
            ClearStateValue(m_SVEstimatedReadingDate);
            ClearStateValue(m_SVApprovedReadingKeysInSearch);
            ClearStateValue(m_SVApprovedAddressPositionInUserAction);
            ClearStateValue(m_SVEstimateFailureCounter);
            ClearStateValue(m_SVReReadFailureCounter);
            ClearStateValue(m_SVApproveFailureCounterNoRead);
            ClearStateValue(m_SVApproveFailureCounterPendingSR);
            ClearStateValue(m_SVActionEnum);
            ClearStateValue(m_SVKeyColumn);
            ClearStateValue(m_SVHasNewReadingsBeenApproved);
            ClearStateValue(m_SVHasNewReadingsBeenUnApproved);
            ClearStateValue(m_SVHasNewReadingsBeenAccepted);
            ClearStateValue(m_SVDecoratedPrefix);
            ClearStateValue(m_ExceptionFilter);
            ClearStateValue(m_Cycle);
            ClearStateValue(m_CompareOption);
        }

        protected override Result SetDefaultValues()
        {
            Result l_result = Result.Success;
            // SetDefaultValues seeds the batch, route, cycle and compare keys with 1, so the (int)
            // casts on them in the event handlers have a value.
            l_result = l_result + base.SetDefaultValues();
            SaveStateValue(m_LoadTab, false);
            SaveStateValue(m_BatchKey, 1);
            SaveStateValue(m_RouteKey, 1);
            SaveStateValue(m_Cycle, 1);
            SaveStateValue(m_CompareOption, 1);
            SaveStateValue(m_ExceptionFilter, ConvertExceptionTypeToString(ReadingReviewExceptionType.NOREADING));

            // The "as" casts give null when a created component does not implement the expected
            // interface.
            IReadingReviewSetupCollection readingReviewSetups = NewComponent(m_READINGREVIEWSETUPCOLLECTIONMoniker, CurrentUser) as IReadingReviewSetupCollection;
            IReadingReviewSetup readingReviewSetupDefault = NewComponent(m_READINGREVIEWSETUPMoniker, CurrentUser) as IReadingReviewSetup;
            IRoute route = NewComponent(m_ROUTEMoniker, CurrentUser) as IRoute;

            // The three components are registered together or not at all; if any is null, none is
            // added and an error result is returned.
            if (readingReviewSetups != null && readingReviewSetupDefault != null && route != null)
            {
                CompList.Add(readingReviewSetups, m_READINGREVIEWSETUPS);
                CompList.Add(readingReviewSetupDefault, m_READINGREVIEWSETUPDefault);
                CompList.Add(route, m_ROUTE);
            }
            else
            {
                l_result = l_result + new Result(this, ResultCodesApplet.NULLObject, ResultSeverity.Error, "Failed to create objects in InitialLoad().");
            }
            return l_result;
        }

        #region USER EVENTS

        /// <summary>
        /// Opens the generic search window with OnCyclePopUpClose as the callback that receives the
        /// user's choice.
        /// </summary>
        public Result OnCyclePopUp()
        {
            Result result = Result.Success;
            result = result + OpenGenericSearchWindow(new EventDelegate(OnCyclePopUpClose), true, true);
            return result;
        }

        /// <summary>
        /// Expects a GridState with at least one selected row as the first parameter and reads that
        /// row's Code column; any other argument leaves the screen unchanged and returns Success.
        /// </summary>
        public Result OnCyclePopUpClose(params object[] p_parms)
        {
            Result result = Result.Success;
            if (p_parms.Length > 0)
            {
                if (p_parms[0] is GridState)
                {
                    GridState gdResult = (GridState)p_parms[0];
                    if (gdResult != null)
                    {
                        string sCode = Welririx.Core.Converter.CastToString(gdResult.SelectedRows[0].Cells.GetByInternalColumnID("Code").Value);

                        //get the cycle
                        object oCycle = GetControlValueContaining(m_ebCycle);
                        if (oCycle != null)
                        {
                            string sCycle = Welririx.Core.Converter.CastToString(oCycle);
                            // The comparison ignores case, so choosing "c01" while the box shows
                            // "C01" changes nothing; only a different code updates the box and
                            // refills the route list for that cycle.
                            if (sCode.ToUpper() != sCycle.ToUpper())
                            {
                                result = result + SetControlValueContaining(m_ebCycle, sCode);
                                result = result + PopulateRouteDropDown(Welririx.Core.Converter.CastToString(sCode), NullDefault.StringDefault);
                            }
                        }

                    }
                }
            }
            return result;
        }

        /// <summary>
        /// An empty cycle text leaves the route list unchanged; only a missing cycle control gives
        /// an error result.
        /// </summary>
        public Result OnChangeCycle()
        {
            Result result = Result.Success;
            object oCycle = GetControlValueContaining(m_ebCycle);
            if (oCycle != null)
            {
                string sCycle = Welririx.Core.Converter.CastToString(oCycle);
                if (sCycle.Length > 0)
                {
                    result = result + PopulateRouteDropDown(sCycle, NullDefault.StringDefault);
                }
            }
            else
            {
                result = result + new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Error, "Cycle control not found in OnChangeCycle");
            }
            return result;
        }



        /// <summary>
        /// Approves every row marked for approval across all pages of the exception or acceptable
        /// grid in one provider transaction; any other selected tab, or a missing grid or pager,
        /// does nothing and returns Success.
        /// </summary>
        public Result OnClickApproveAll()
        {
            Result result = Result.Success;
            List<int[]> lstApprove = new List<int[]>();
            List<int> lstPreSelectAccountForBilling = new List<int>();
            CurrentSelectedTab tabSelected = CurrentSelectedTab.Exception;
            // The unboxing cast needs the batch key to be in state; SetDefaultValues stores 1
            // there.
            int batchKey = (int)GetStateValue(m_BatchKey);
            object oTabSelected = GetStateValue(m_SVSelectedTab);
            GridState gdSelectedTabReadings = null;
            if (oTabSelected != null)
            {
                tabSelected = (CurrentSelectedTab)oTabSelected;

                if (tabSelected == CurrentSelectedTab.Exception)
                {
                    // Only the Exception and Acceptable tabs supply a grid here, so approve-all on
                    // the Approved tab finds no grid and stops.
                    gdSelectedTabReadings = (GridState)GetControlValueContaining(m_gdException);
                }
                else if (tabSelected == CurrentSelectedTab.Acceptable)
                {
                    gdSelectedTabReadings = (GridState)GetControlValueContaining(m_gdAcceptable);
                }



                IMeterReadingCollection MeterReadings = (IMeterReadingCollection)NewComponent("Welririx.AssetManagement.Water.MeterReadingCollection", CurrentUser);

                if (gdSelectedTabReadings != null && MeterReadings != null)
                {
                    // The grid's data source is used as a pager, and rows are read page by page
                    // through it.
                    DataViewPager pageDataSource = (DataViewPager)gdSelectedTabReadings.DataSource;
                    if (pageDataSource != null)
                    {
                        // Starts at the first page, whichever page the grid shows.
                        while (pageDataSource.PageIndex > 0) { pageDataSource.PagePrevious(); }

                        int iCount = pageDataSource.Table.DataTable.Rows.Count;
                        // The transaction starts before any row is read; if it cannot start, the
                        // method returns at once, so no counter in state has been touched.
                        result = CurrentUser.GetProvider().BeginTransaction("ApproveAllReadings");
                        if (!result.IsSuccess)
                        {
                            return result;
                        }

                        // An exception on any row ends the paging and rolls the batch back below.
                        try
                        {
                            // Paging continues while the page read after PageNext still has rows
                            // in its DataTable and no step has failed; a failure lets the current
                            // page finish and then ends the loop.
                            while (iCount > 0 && result.IsSuccess)
                            {
                                for (int i = 0; i < pageDataSource.Table.Rows.Count; i++)
                                {
                                    string sApprove = Welririx.Core.Converter.CastToString(pageDataSource.Table.Rows[i]["Approve"].ToString());
                                    // The match ignores case, so "Approve" or "approve" in the
                                    // Approve column counts as approve.
                                    if (sApprove.ToUpper().Equals("APPROVE"))
                                    {
                                        IReadingReviewSetup readingReviewSetup = null;
                                        string reviewSetupUnitType = NullDefault.StringDefault;


                                        // Looks up the review setup by the row's unit type; a
                                        // failed lookup marks the result as failed, so paging
                                        // stops after this page and the batch is not committed.
                                        reviewSetupUnitType = Welririx.Core.Converter.CastToString(pageDataSource.Table.Rows[i]["ReadingUnitType"]);
                                        result += GetReadingReviewSetupForMeterType(reviewSetupUnitType, out readingReviewSetup);

                                        // Each approval is a nine-int record in a fixed order:
                                        // reading key, address key, position, route key, approval
                                        // event handler key, reading component key, reading type,
                                        // exception type and oldest account key. The handler key
                                        // comes from UponCycleReadApproval for CYCLE readings and
                                        // from UponAdditionalReadApproval for all others.
                                        lstApprove.Add(new int[]{
                                                                        Welririx.Core.Converter.CastToInt( pageDataSource.Table.Rows[i][m_CurrentReadingKey] ),  //READINGKEY       --m_CurrentReadingKey AXH.READINGKEY
                                                                        Welririx.Core.Converter.CastToInt( pageDataSource.Table.Rows[i]["AddressKey"]),       //ADDRESSKEY
                                                                        Welririx.Core.Converter.CastToInt(pageDataSource.Table.Rows[i]["Position"]),          //POSITION
                                                                        Welririx.Core.Converter.CastToInt( pageDataSource.Table.Rows[i][m_RouteKey]),          //RouteKey
                                                                        Welririx.Core.Converter.CastToInt(pageDataSource.Table.Rows[i]["ReadingType"]) == (int) ReadingType.CYCLE ? readingReviewSetup.UponCycleReadApproval.HandlerKey : readingReviewSetup.UponAdditionalReadApproval.HandlerKey,          //Event handler key
                                                                        Welririx.Core.Converter.CastToInt( pageDataSource.Table.Rows[i]["ReadingCompKey"]),    //READED
                                                                        Welririx.Core.Converter.CastToInt(pageDataSource.Table.Rows[i]["ReadingType"]),        //READING TYPE
                                                                        (int) ConvertStringToExceptionType(Welririx.Core.Converter.CastToString(pageDataSource.Table.Rows[i]["Exception"])),  //EXCEPTION
                                                                        Welririx.Core.Converter.CastToInt(pageDataSource.Table.Rows[i]["OldestAccountkey"])   //PERDKEY                                                                    
                                                                    }
                                                    );

                                        //Jira Id 8617 Addded check for uploaded reading and not for CYCLE READING
                                        ReadingType eReadingType = (ReadingType)Enum.Parse(typeof(ReadingType), Welririx.Core.Converter.CastToString(pageDataSource.Table.Rows[i]["ReadingType"]));
                                        // Enum.Parse also accepts numeric text, so the integer
                                        // ReadingType column parses here; only non-cycle readings
                                        // whose setup has PreSelectAccountForBilling add their
                                        // address key for preselection.
                                        if (eReadingType != ReadingType.CYCLE)
                                        {
                                            if (readingReviewSetup.PreSelectAccountForBilling)
                                            {
                                                lstPreSelectAccountForBilling.Add(Welririx.Core.Converter.CastToInt(pageDataSource.Table.Rows[i]["AddressKey"]));
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A row not marked approve counts as a pending service
                                        // request failure when its OtherAction is "Cancel
                                        // Re-read", ignoring case, and as a no-reading failure
                                        // otherwise. Each counter lives in state and starts at 1
                                        // when it is unset.
                                        string sOtherAction = Welririx.Core.Converter.CastToString(pageDataSource.Table.Rows[i]["OtherAction"].ToString());
                                        if (sOtherAction.ToUpper().Equals(m_sCANCELREREAD.ToUpper()))
                                        {
                                            object oPendingSR = GetStateValue(m_SVApproveFailureCounterPendingSR);
                                            if (oPendingSR != null)
                                            {
                                                int iPendingSR = Welririx.Core.Converter.CastToInt(oPendingSR);
                                                iPendingSR = iPendingSR + 1;
                                                SaveStateValue(m_SVApproveFailureCounterPendingSR, iPendingSR);
                                            }
                                            else
                                            {
                                                SaveStateValue(m_SVApproveFailureCounterPendingSR, 1);
                                            }
                                        }
                                        else
                                        {
                                            object oCounterNoRead = GetStateValue(m_SVApproveFailureCounterNoRead);
                                            if (oCounterNoRead != null)
                                            {
                                                int iCounterNoRead = Welririx.Core.Converter.CastToInt(oCounterNoRead);
                                                iCounterNoRead = iCounterNoRead + 1;
                                                SaveStateValue(m_SVApproveFailureCounterNoRead, iCounterNoRead);
                                            }
                                            else
                                            {
                                                SaveStateValue(m_SVApproveFailureCounterNoRead, 1);
                                            }
                                        }
                                    }
                                }

                                // Advances to the next page; the row count read afterwards decides
                                // whether the loop goes on.
                                pageDataSource.PageNext();
                                iCount = pageDataSource.Table.DataTable.Rows.Count;

                            }
                        }
                        catch (Exception ex)
                        {
                            // Any exception while reading rows becomes an error result, so the
                            // rollback branch below is taken; records already collected stay in
                            // the list.
                            result += new Result(this, CommonResultCodes.System, ResultSeverity.Error, "Error occurred while approving all readings. " + ex.Message, ex);
                        }

                        // ApproveReadings runs whenever any record was collected, even if an
                        // earlier step failed; the commit or rollback below is decided on the
                        // combined result.
                        if (lstApprove.Count > NullDefault.IntDefault)
                        {
                           
                            IWaterMeterAnalysis oMeterAnalysis = ServerApplication.NewComponent<IWaterMeterAnalysis>();
                            result = result + oMeterAnalysis.ApproveReadings(batchKey, true, lstApprove);
                            if (result.IsSuccess)
                            {
                                // Account preselection runs only after a successful approval, and
                                // its return value is not added to the result.
                                if (lstPreSelectAccountForBilling.Count > NullDefault.IntDefault)
                                {
                                    oMeterAnalysis.PreSelectAccount(lstPreSelectAccountForBilling);
                                }
                            }
                        }

                        // Builds the user message from the two counters with tab-specific
                        // localized texts, putting the count first. With 3 no-reading rows and 2
                        // pending rows on the Exception tab, it is "3" plus the ExceptionNoReading
                        // text, then " <br> ", then "2" plus the ExceptionPendingSR text.
                        object oApproveFailureCounterNoRead = GetStateValue(m_SVApproveFailureCounterNoRead);
                        int iApproveCounterNoRead = NullDefault.IntDefault;
                        int iApprovePendingSR = NullDefault.IntDefault;
                        string sMessage = NullDefault.StringDefault;
                        if (oApproveFailureCounterNoRead != null)
                        {
                            iApproveCounterNoRead = Welririx.Core.Converter.CastToInt(oApproveFailureCounterNoRead);
                            if (iApproveCounterNoRead > NullDefault.IntDefault)
                            {
                                if (tabSelected == CurrentSelectedTab.Exception)
                                {
                                    sMessage = iApproveCounterNoRead + ServerApplication.Strings.LoadLocalString("ExceptionNoReading", this);
                                }
                                else if (tabSelected == CurrentSelectedTab.Acceptable)
                                {
                                    sMessage = iApproveCounterNoRead + ServerApplication.Strings.LoadLocalString("AcceptableNoReading", this);
                                }
                            }
                        }

                        object oApproveFailureCounterPendingSR = GetStateValue(m_SVApproveFailureCounterPendingSR);
                        if (oApproveFailureCounterPendingSR != null)
                        {
                            iApprovePendingSR = Welririx.Core.Converter.CastToInt(oApproveFailureCounterPendingSR);
                            if (iApprovePendingSR > NullDefault.IntDefault)
                            {
                                if (tabSelected == CurrentSelectedTab.Exception)
                                {
                                    if (iApproveCounterNoRead > NullDefault.IntDefault)
                                    {
                                        sMessage = sMessage + " <br> " + iApprovePendingSR + ServerApplication.Strings.LoadLocalString("ExceptionPendingSR", this);
                                    }
                                    else
                                    {
                                        sMessage = sMessage + iApprovePendingSR + ServerApplication.Strings.LoadLocalString("ExceptionPendingSR", this);
                                    }
                                }
                                else if (tabSelected == CurrentSelectedTab.Acceptable)
                                {
                                    if (iApproveCounterNoRead > NullDefault.IntDefault)
                                    {
                                        // The Acceptable tab joins the two parts with "<br>"
                                        // without spaces, while the Exception tab uses " <br> ".
                                        sMessage = sMessage + "<br>" + iApprovePendingSR + ServerApplication.Strings.LoadLocalString("AcceptablePendingSR", this);
                                    }
                                    else
                                    {
                                        sMessage = sMessage + iApprovePendingSR + ServerApplication.Strings.LoadLocalString("AcceptablePendingSR", this);
                                    }
                                }
                            }
                        }

                        // The tab is refreshed only after a commit, so a rolled-back batch leaves
                        // the grid showing the rows as they were.
                        if (result.IsSuccess)
                        {
                            result = result + CurrentUser.GetProvider().Commit("ApproveAllReadings");
                            result = result + PopulateSelectedTab();
                        }
                        else
                        {
                            result = result + CurrentUser.GetProvider().Rollback("ApproveAllReadings");
                        }
                        // The failure message is shown whether the batch was committed or rolled
                        // back.
                        if (sMessage != NullDefault.StringDefault)
                        {
                            base.OpenMessageBox(sMessage);
                        }
                        // Both counters accumulate in state across rows, so they are reset here to
                        // make the next approve-all count from scratch.
                        SaveStateValue(m_SVApproveFailureCounterNoRead, NullDefault.IntDefault);
                        SaveStateValue(m_SVApproveFailureCounterPendingSR, NullDefault.IntDefault);
                    }
                }
            }


            return result;
        }

        /// <summary>
        /// Unapproves every reading on all pages of the exception, acceptable or approved grid,
        /// loading each reading by the key in its row. No transaction is opened here, and the
        /// selected tab is refreshed afterwards whatever the result.
        /// </summary>
        public Result OnClickUnapproveAll()
        {
            Result result = Result.Success;
            CurrentSelectedTab tabSelected = CurrentSelectedTab.Exception;
            object oTabSelected = GetStateValue(m_SVSelectedTab);
            GridState gdSelectedTabReadings = null;

            if (oTabSelected != null)
            {
                tabSelected = (CurrentSelectedTab)oTabSelected;

                if (tabSelected == CurrentSelectedTab.Exception)
                {
                    gdSelectedTabReadings = (GridState)GetControlValueContaining(m_gdException);
                }
                else if (tabSelected == CurrentSelectedTab.Acceptable)
                {
                    gdSelectedTabReadings = (GridState)GetControlValueContaining(m_gdAcceptable);
                }
                else if (tabSelected == CurrentSelectedTab.Approved)
                {
                    gdSelectedTabReadings = (GridState)GetControlValueContaining(m_gdApproved);
                }

                if (gdSelectedTabReadings != null)
                {
                    IMeterReading MeterReading = (IMeterReading)NewComponent("Welririx.AssetManagement.Water.MeterReading", CurrentUser);
                    DataViewPager pageDataSource = (DataViewPager)gdSelectedTabReadings.DataSource;
                    if (pageDataSource != null && MeterReading != null)
                    {
                        // Starts at the first page, whichever page the grid shows.
                        while (pageDataSource.PageIndex > 0) { pageDataSource.PagePrevious(); }

                        int iCount = pageDataSource.Table.DataTable.Rows.Count;
                        while (iCount > 0)
                        {
                            for (int i = 0; i < pageDataSource.Table.Rows.Count; i++)
                            {
                                // The same component is reused for every row, so it is cleared
                                // before each load to keep values from the previous reading out.
                                MeterReading.Clear();
                                int iMeterReadingKey = Welririx.Core.Converter.CastToInt(pageDataSource.Table.Rows[i][m_CurrentReadingKey]);
                                MeterReading.ReadingKey = iMeterReadingKey;
                                result = MeterReading.LoadByKey();

                                // A failed load or a no-data result ends this page's loop; the
                                // outer loop then stops only if IsSuccess is false, so a no-data
                                // result that still counts as success moves on to the next page.
                                if ((!result.IsSuccess) || (result.IsNoDataFound))
                                {
                                    break;
                                }

                                // The address key and meter position come from the loaded
                                // reading's meter, not from the grid row. A failure ends the
                                // paging like a failed load.
                                result += MeterReading.ApproveOrUnapproveMeterReading(MeterReading.ReadingKey, MeterReading.WaterMeter.Asset.Address.AddressKey, MeterReading.WaterMeter.Position,
                                                                                false);
                                // A failed unapprove ends this page, and the check after PageNext
                                // then ends the paging; readings unapproved before it are not
                                // reverted here.
                                if (!result.IsSuccess)
                                {
                                    break;
                                }

                            }
                            pageDataSource.PageNext();
                            iCount = pageDataSource.Table.DataTable.Rows.Count;
                            if (!result.IsSuccess)
                            {
                                break;
                            }
                        }
                        // Reloads the selected tab even after a failure, so the grid shows the
                        // readings as they are after the partial run.
                        result = result + PopulateSelectedTab();
                    }

                }




            }

            return result;
        }
        #endregion
    } //end of class
} //end of namespace
