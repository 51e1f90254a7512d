/*
 * Event handlers for a water meter readings review screen, sharing page state values for route,
 * cycle, compare option, batch key, selected tab, exception filter and pending estimate data. A
 * search validates the cycle and looks up the newest analysis batch matching route, cycle and
 * compare option, or reuses the batch key already held in state. It then fills the current tab and
 * its grid, or opens a Yes/No message box when a freshly found batch is more than 14 days old or
 * when no batch exists. The answer arrives later in ReAnalyzeDelegate or AnalyzeDelegate, which
 * enqueue an existing batch task or create a new analysis task and re-enable the search button.
 * Other handlers filter the exception grid, select rows, unapprove approved readings singly or in
 * bulk, and finish an estimate after its date popup closes, several of them refreshing the tab
 * through PopulateSelectedTab.
 */
namespace Welririx.MeterManagement.Water
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;

    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.Core.Data;
    using Welririx.Core.Data.Paging;
    using Welririx.Core.Prefs;

    using Welririx.Core.BatchProcessing;

    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;
    using Welririx.UI.Web.Events;

    using Welririx.MeterManagement;
    using Welririx.AssetManagement.Water;

    public partial class WaterReadingsReviewApplet : VisualApplet
    {
        #region "Events"

        /// <summary>
        /// Called on the click of search button and loads updates the necessary grids.
        /// </summary>
        /// <returns>Success or Failure</returns>
        public Result OnClickSearch()
        {
            // Initialize the result
            Result result = Result.Success;

            // Initialize the route object
            IRoute objRoute = CompList.GetByID(m_ROUTE) as IRoute;

            // Initialize variables
            IWaterMeterReadingBatch objWaterMeterAnalysisBatch = null;
            // Flags that a new pager is needed for the grids populated later in this handler;
            // OnClickFilter sets the same flag before it repopulates.
            this.isNewPagerRequired = true;
            ReadingReviewComparisonOptions eComparisonOptions = ReadingReviewComparisonOptions.Default;


            object objRouteKey = GetControlValueContaining(m_ddRouteDropDown);

            // A null route selection becomes 1, so the search goes on and DoesAnalysisRecordsExist
            // then matches only batches stored with route key 1.
            if (objRouteKey == null)
            {
                objRouteKey = 1;
            }
            // Cycle text, compare option and exclude-meters checkbox are read here; they are
            // null-checked together further down, after the cycle has already been validated.
            object objCycle = GetControlValueContaining(m_ebCycle);            
            object objComparisonOptions = GetControlValueContaining(m_ddlCompare);
            object objExcludeMeters = GetControlValueContaining(m_cbExcludeMeters);


            string sCycle = Converter.CastToString(objCycle);
            IReadingCycle readingCycleComponent = ServerApplication.NewComponent<IReadingCycle>();
            readingCycleComponent.Code = sCycle;
            result += readingCycleComponent.LoadByID();
            // The cycle is checked before anything else by loading a ReadingCycle component by its
            // code; if it does not load, a validation message is attached to the cycle box and the
            // handler returns at once, skipping the state updates and the preference saving at the
            // end.
            if (!readingCycleComponent.IsLoaded)
            {
                result += Page.AddCommand(new CmdSetValidationMsg(GetDecoratedName(m_ebCycle), (sCycle + " is an invalid value for ReadingCycle.")));
                return result;
            }
            
    
            // Missing controls or a null route component add error results; these stop
            // InitializeSearch and the batch lookup, since both run only while result is a
            // success, but the preferences at the end are still saved.
            if (objRouteKey == null || objCycle == null || objComparisonOptions == null || objExcludeMeters == null)
            {
                result += new Result(this, ResultCodesApplet.NOTFOUNDControl, (ResultSeverity)ErrorLevel.Error, "Controls are not found in OnClickSearch");
            }

            if (objRoute == null)
            {
                result += new Result(this, ResultCodesApplet.NULLObject, (ResultSeverity)ErrorLevel.Error, "Route object is null in OnClickSearch");
            }

            // Call the initialize search for setting up the state values and clearning up things
            if (result.IsSuccess)
            {
                result += InitializeSearch();
            }

            // Find if we have a valid BatchReading with the given options
            if (result.IsSuccess)
            {

                // The compare option is parsed from its text; Enum.Parse throws if the drop-down
                // value is neither a member name nor a number of ReadingReviewComparisonOptions.
                int iRouteKey = Converter.CastToInt(objRouteKey);
                eComparisonOptions = (ReadingReviewComparisonOptions)Enum.Parse(typeof(ReadingReviewComparisonOptions), Converter.CastToString(objComparisonOptions));
                // The batch is looked up again only when route, cycle or compare option differs
                // from the values held in state, or when no batch is stored yet. Otherwise the batch key stored by an earlier
                // search is reused, so repeated searches avoid the query and the staleness prompt.
                if ((iRouteKey != Converter.CastToInt(GetStateValue(m_RouteKey))) || (sCycle != Converter.CastToString(GetStateValue(m_Cycle))) || (eComparisonOptions != (ReadingReviewComparisonOptions)GetStateValue(m_CompareOption))
                    || Converter.CastToInt(GetStateValue(m_BatchKey)) <= 1)
                {
                     // The batch key is reset to 1 first and the new route, cycle and compare
                     // option are stored, so if the lookup finds nothing the key stays at 1 and
                     // the check further down opens the no-analysis prompt. Example: switching
                     // route from 5 to 7 stores 7 here; once a batch has been found, a later
                     // search with route 7 and the same cycle and option skips this block and
                     // reuses the saved key.
                     SaveStateValue(m_BatchKey, 1);
                     SaveStateValue(m_RouteKey, iRouteKey);
                     SaveStateValue(m_Cycle, sCycle);
                     SaveStateValue(m_CompareOption, (int)eComparisonOptions);

                     // The lookup's result replaces the accumulated result; when no batch is
                     // found, the stored batch key stays at 1.
                     result = DoesAnalysisRecordsExist(sCycle, eComparisonOptions, iRouteKey, out objWaterMeterAnalysisBatch);

                    if (result.IsSuccess && (!result.IsNoDataFound))
                    {
                        // A found batch's key replaces the placeholder and the load-tab flag is
                        // set.
                        SaveStateValue(m_BatchKey, objWaterMeterAnalysisBatch.WaterMeterReadingBatchKey);
                        SaveStateValue(m_LoadTab, true);
                        // Example of the age check: a batch dated 15 days ago gives BatchDate plus
                        // 14 days one day in the past, so the prompt opens; one dated 10 days ago
                        // lies 4 days ahead and passes. The check runs only on a fresh lookup, not
                        // when a stored batch key is reused.
                        DateTime dtDate = objWaterMeterAnalysisBatch.BatchDate;

                        // Give a warning message if its too old
                        if ((dtDate.AddDays(14d)) < DateTime.Now)
                        {

                            // Goto ReAnalyze
                            result = OpenMessageBox(
                                   m_ReRunAnalysis,
                                   CmdShowMessageBox.MessageBoxType.YesNo,
                                   ReAnalyzeDelegate,
                                   CmdShowMessageBox.MessageBoxButton.Yes);
                            // Returning here skips loading the grids and saving the preferences;
                            // ReAnalyzeDelegate receives the user's answer and either queues a
                            // re-analysis or shows the existing batch.
                            return result;
                        }                        
                    }
                }
            }

            // If there is a BatchReading Entry go ahead and load the grids else open a messagebox
            if (result.IsSuccess)
            {
                // A key above 1 means a batch is known, whether just found or kept in state from
                // an earlier search with the same options; 1 or less leads to the prompt offering
                // a new analysis.
                if (Converter.CastToInt(GetStateValue(m_BatchKey)) > 1)
                {
                    SaveStateValue(m_LoadTab, true);
                    // The update-status checkbox value is cast straight to bool; when checked,
                    // UpdateAnalysisForSRWOStatus is run for the stored batch key before the tab
                    // is filled.
                    bool bUpdateOperationalStatus = (bool)GetControlValueContaining(m_cbUpdateStatus);
                    if (bUpdateOperationalStatus)
                    {
                        IWaterMeterReadingBatch objWMRB = ServerApplication.NewComponent<IWaterMeterReadingBatch>();
                        result += objWMRB.UpdateAnalysisForSRWOStatus(Converter.CastToInt(GetStateValue(m_BatchKey)));
                    }
                    // The current tab's view is swapped in first, and PopulateSelectedTab is then
                    // called for it.
                    result += FillAndSwapTab(getCurrentTab());
                    result += PopulateSelectedTab();                    
                }
                else
                {
                    // AnalyzeDelegate receives the answer to this box; only Yes creates an
                    // analysis task.
                    result += OpenMessageBox(
                                    m_NoAnalysis,
                                    CmdShowMessageBox.MessageBoxType.YesNo,
                                    AnalyzeDelegate,
                                    CmdShowMessageBox.MessageBoxButton.Yes);
                }
            }

            //Persistent user selection

            CurrentUser.Preferences.Set(GetControlValContaining(m_ddlCompare), new string[] { CurrentUser.Employee.EmployeeID, "MeterManagement_Water", "ReadingReviewCompareOption" });
            // Compare option, display reading type and update-status choice are saved as
            // preferences keyed by employee ID, the MeterManagement_Water group and a setting
            // name; this runs whether or not the search succeeded, though the early returns above
            // skip it.
            CurrentUser.Preferences.Set(GetControlValueContaining("ddConditional"), new string[] { CurrentUser.Employee.EmployeeID, "MeterManagement_Water", "ReadingReviewDisplayReadingType" });
            CurrentUser.Preferences.Set(GetControlValueContaining(m_cbUpdateStatus), new string[] { CurrentUser.Employee.EmployeeID, "MeterManagement_Water", "ReadingReviewUpdateOperationalStatus" });
            return result;
        }

        /// <summary>
        /// Fills the public tabs and swaps the grid view
        /// </summary>
        /// <param name="selectedTab">Current Selected Tab</param>
        /// <returns>Success or Failure</returns>
        private Result FillAndSwapTab(CurrentSelectedTab selectedTab)
        {
            // Initialize results
            Result result = Result.Success;

            // Initialize the control url and component name
            string sControlUrl = string.Empty;
            string sComponentUrl = string.Empty;
            string sControl = string.Empty;
            string sGridControl = string.Empty;
            string sTabName = string.Empty;
            
            // Each tab maps to a tab-page name, a reading control URL, a grid component URL, a
            // container control and a grid control; a tab value outside these five cases leaves
            // all five strings empty.
            switch (selectedTab)
            { 
                case CurrentSelectedTab.Acceptable:
                    sTabName = "tpAcceptable";
                    sControlUrl = m_AcceptableReadingControlUrl;
                    sComponentUrl = m_AcceptableGridUrl;
                    sControl = m_UCCAcceptableGrid;
                    sGridControl = m_gdAcceptable;                   
                    break;
                case CurrentSelectedTab.Approved:
                    sTabName = "tpApproved";
                    sControlUrl = m_ApprovedReadingControlUrl;
                    sComponentUrl = m_ApprovedGridUrl;
                    sControl = m_UCCApprovedGrid;
                    sGridControl = m_gdApproved;                     
                    break;
                case CurrentSelectedTab.Exception:
                    sTabName = "tpException";
                    sControlUrl = m_ExceptionReadingControlUrl;
                    sComponentUrl = m_ExceptionGridUrl;
                    sControl = m_UCCExceptionGrid;
                    sGridControl = m_gdException;                    
                    break;
                case CurrentSelectedTab.ProblemCode:
                    sTabName = "tpProblemCode";
                    sControlUrl = m_ProblemcodeReadingControlUrl;
                    sComponentUrl = m_ProblemCodeGridUrl;
                    sControl = m_UCCProblemCodeGrid;
                    sGridControl = m_gdProblemCode;
                    break;
                case CurrentSelectedTab.ReaderCode:
                    sTabName = "tpReaderCode";
                    sControlUrl = m_ReadercodeReadingControlUrl;
                    sComponentUrl = m_ReaderCodeGridUrl;
                    sControl = m_UCCReaderCodeGrid;
                    sGridControl = m_gdReaderCode;                    
                    break;
            }            

            // Get the values filled
            result += FillTab("tbWaterCycleReading", sTabName, PagePath + sControlUrl);
            // FillTab loads the reading control into the named tab page of the tbWaterCycleReading
            // strip, then SwapView replaces the container's content with the grid component, with
            // both URLs resolved against PagePath; the account number column is then hidden on
            // that tab's grid.
            result += SwapView(GetDecoratedName(sControl), PagePath + sComponentUrl);
            HideAccountNoColumn(sGridControl);
           
            return result;
        }

        /// <summary>
        /// Check if there is any WaterMeterReadingBatch entry in the table based on the
        /// given options and loads the object if there is one more entry.
        /// </summary>
        /// <param name="cycle">Cycle</param>
        /// <param name="option">Comparison Option</param>
        private Result DoesAnalysisRecordsExist(string cycle, ReadingReviewComparisonOptions option, int routeKey, out IWaterMeterReadingBatch oBatch)
        {
            Result result = Result.Success;
            // oBatch is assigned a new component first, so the out parameter is set even when
            // nothing matches; callers check IsNoDataFound before using its key or date.
            oBatch = ServerApplication.NewComponent<IWaterMeterReadingBatch>();
            IWaterMeterReadingBatchCollection oBatches = ServerApplication.NewComponent<IWaterMeterReadingBatchCollection>();

            if (oBatch != null)
            {
                // Construct the query to find that object
                DBOperativeCollection operativeColl = new DBOperativeCollection();
                DBOperativeCollection orderbyColl = new DBOperativeCollection();

                // For a route above 1, batches stored under route key 1 also match: the two route
                // tests are grouped in a nested collection so that either key satisfies the route
                // part, which is combined with the cycle and compare option tests. Example: route
                // 7 gives (RouteKey 7 or RouteKey 1) with Cycle and CompareOptions; route 1 or
                // less uses RouteKey 1 alone.
                if (routeKey > 1)
                { 
                    DBOperativeCollection operativeRouteOrAllRoutes = new DBOperativeCollection();
                    operativeRouteOrAllRoutes.Add(new IDOperativeByCommonID("MeterManagement.Water", "WaterMeterReadingBatch.RouteKey", (ComparisonOperator)OperandEvaluation.Equal, routeKey));
                    operativeRouteOrAllRoutes.Add(new IDOperativeByCommonID("MeterManagement.Water", "WaterMeterReadingBatch.RouteKey", (ComparisonOperator)OperandEvaluation.Equal, 1));
                    operativeColl.Add(new IDOpNestCollection(operativeRouteOrAllRoutes, Concatinator.AND, Concatinator.OR));                    
                }
                else
                {                    
                    operativeColl.Add(new IDOperativeByCommonID("MeterManagement.Water", "WaterMeterReadingBatch.RouteKey", (ComparisonOperator)OperandEvaluation.Equal, 1));
                }

                // The compare option is matched by its integer value, the same form OnClickSearch
                // stores in state.
                operativeColl.Add(new IDOperativeByCommonID("MeterManagement.Water", "WaterMeterReadingBatch.Cycle", (ComparisonOperator)OperandEvaluation.Equal, cycle));
                operativeColl.Add(new IDOperativeByCommonID("MeterManagement.Water", "WaterMeterReadingBatch.CompareOptions", (ComparisonOperator)OperandEvaluation.Equal, (int)option));

                // Ordering by BatchDate descending puts the newest matching batch first, which is
                // the one taken below.
                orderbyColl.Add(new IDOperativeByCommonID("MeterManagement.Water", "WaterMeterReadingBatch.BatchDate", (OrderByDirection)OrderByDirectionTypes.Desc));
                // Load the object
                result = oBatches.Load(null, operativeColl, orderbyColl);

                if (result.IsSuccess && (!result.IsNoDataFound))
                {
                    // Only element 0 is used and older matching batches are ignored; when nothing
                    // is found, oBatch remains the unloaded component created above.
                    oBatch = (IWaterMeterReadingBatch)oBatches[0];
                }
            }

            return result;
        }

        /// <summary>
        /// Called on the click of filter control in exception grid, rebinds the exception grid based on the selected filter group
        /// </summary>
        /// <returns>Success or Failure</returns>
        public Result OnClickFilter()
        {
            // Initialize the final result object
            Result result = Result.Success;
            // SourceID names the clicked filter control; the exception type is the text that
            // follows gaReadingException in it.
            string sSrcId = VContext.SourceID;

            // Get the tab name
            CurrentSelectedTab eSelectedTab = CurrentSelectedTab.Exception;
            string sTagName = "gaReading" + eSelectedTab.ToString();
            // Everything up to and including the tag is stripped. Example: a source ID of
            // x_gaReadingExceptionAbc leaves Abc, which must then name a
            // ReadingReviewExceptionType member for the parse below. If the tag is absent, IndexOf
            // returns -1 and the count removed is the tag length minus one.
            string sExceptionType = sSrcId.Remove(0, sSrcId.IndexOf(sTagName) + sTagName.Length);

            // Get the actual grid
            GridState grdExceptions = (GridState)GetControlValueContaining(m_gdException);

            // Without the exception grid state nothing is filtered and an error result is
            // returned.
            if (grdExceptions != null)
            {
                string sStatus = Converter.CastToString(GetControlValueContaining(sSrcId));
                // A status of Filter stores that exception type as the filter; any other status
                // stores the None type, which clears it. Either way the filter is kept in state as
                // the string from ConvertExceptionTypeToString.
                if (sStatus.Equals("Filter"))
                {
                    ReadingReviewExceptionType eType = (ReadingReviewExceptionType)Enum.Parse(typeof(ReadingReviewExceptionType), sExceptionType);
                    SaveStateValue(m_ExceptionFilter, ConvertExceptionTypeToString(eType));
                }
                else
                {
                    SaveStateValue(m_ExceptionFilter, ConvertExceptionTypeToString(ReadingReviewExceptionType.None));
                }

                // The pager is reset as in a new search, since the set of rows shown changes, and
                // the tab is then repopulated.
                this.isNewPagerRequired = true;
                result += PopulateSelectedTab();
            }
            else
            {
                result += new Result(this, ResultCodesApplet.NOTFOUNDControl, (ResultSeverity)ErrorLevel.Error, "Unable to find the GridState in OnClickFilter() ");
            }

            return result;
        }

        /// <summary>
        /// Called on the click of select all button for selecting the rows in grid
        /// </summary>
        /// <returns>Success or Failure</returns>
        public Result OnClickSelectAll()
        {            
            Result result = Result.Success;
            string sSrcId = VContext.SourceID;
            string sFilter = NullDefault.StringDefault;            
            CurrentSelectedTab eSelectedTab = CurrentSelectedTab.Exception;
            // The selected tab is read from state rather than from the page; without it the
            // handler returns an error and selects nothing.
            object objSelectedTab = GetStateValue(m_SVSelectedTab);

            if (objSelectedTab != null)
            {
                eSelectedTab = (CurrentSelectedTab)objSelectedTab;
                // For the Exception, Acceptable and Approved tabs, the filter is the part of the
                // source ID after gaReading plus the tab name, for example gaReadingApproved;
                // SelectRows receives that text together with the tab's grid state.
                string sGridId = "gaReading" + eSelectedTab.ToString();
                switch (eSelectedTab)
                { 
                    case CurrentSelectedTab.Exception:
                        sFilter = sSrcId.Remove(0, sSrcId.IndexOf(sGridId) + sGridId.Length);
                        //Get the actual grid
                        GridState grdExceptions = (GridState)GetControlValueContaining(m_gdException);

                        if (grdExceptions != null)
                        {
                            result += SelectRows(grdExceptions, sFilter, eSelectedTab);

                        }
                        else
                        {
                            result += new Result(this, ResultCodesApplet.NOTFOUNDControl, (ResultSeverity)ErrorLevel.Error, "Unable to find the GridState in OnClickSelectAll() ");
                        }
                        break;
                    case CurrentSelectedTab.Acceptable:
                        sFilter = sSrcId.Remove(0, sSrcId.IndexOf(sGridId) + sGridId.Length);
                        GridState grdAcceptable = (GridState)GetControlValueContaining(m_gdAcceptable);
                        if (grdAcceptable != null)
                        {
                            result += SelectRows(grdAcceptable, sFilter, eSelectedTab);

                        }
                        else
                        {
                            result += new Result(this, ResultCodesApplet.NOTFOUNDControl, (ResultSeverity)ErrorLevel.Error, "Unable to find the GridState in OnClickSelectAll() ");
                        }
                        break;
                    case CurrentSelectedTab.Approved:
                        sFilter = sSrcId.Remove(0, sSrcId.IndexOf(sGridId) + sGridId.Length);
                        GridState grdApproved = (GridState)GetControlValueContaining(m_gdApproved);
                        if (grdApproved != null)
                        {
                            result += SelectRows(grdApproved, sFilter, eSelectedTab);                            
                        }
                        else
                        {
                            result += new Result(this, ResultCodesApplet.NOTFOUNDControl, (ResultSeverity)ErrorLevel.Error, "Unable to find the GridState in OnClickSelectAll() ");
                        }
                        break;
                    case CurrentSelectedTab.ReaderCode:
                        // Reader-code and problem-code tabs use aggregate-line labels instead: the
                        // filter starts two characters after lblSelectAggregateLine, so a source
                        // ID ending in that label, then two characters, then X yields X.
                        sGridId = "lblSelectAggregateLine";
                        sFilter = sSrcId.Remove(0, sSrcId.IndexOf(sGridId) + sGridId.Length + 2);
                        GridState grdReaderCode = (GridState)GetControlValueContaining(m_gdReaderCode);
                        if (grdReaderCode != null)
                        {
                            result += SelectRows(grdReaderCode, sFilter, eSelectedTab);                                                        
                        }
                        else
                        {
                            result += new Result(this, ResultCodesApplet.NOTFOUNDControl, (ResultSeverity)ErrorLevel.Error, "Unable to find the GridState in OnClickSelectAll() ");
                        }
                        break;
                    case CurrentSelectedTab.ProblemCode:
                        sGridId = "lblSelectAggregateLine";
                        sFilter = sSrcId.Remove(0, sSrcId.IndexOf(sGridId) + sGridId.Length + 2);
                        GridState grdProblemCode = (GridState)GetControlValueContaining(m_gdProblemCode);
                        if (grdProblemCode != null)
                        {
                            result += SelectRows(grdProblemCode, sFilter, eSelectedTab);
                        }
                        else
                        {
                            result += new Result(this, ResultCodesApplet.NOTFOUNDControl, (ResultSeverity)ErrorLevel.Error, "Unable to find the GridState in OnClickSelectAll() ");
                        }
                        break;
                }
            }
            else
            {                
                result += new Result(this, ResultCodesApplet.NULLObject, (ResultSeverity)ErrorLevel.Error, "Failed to retrieve CurrentSelectedTab from state in OnClickClearAll");
            }

            return result;
        }

        /// <summary>
        /// Called on the click of unapprove button at the exception for unapproving reading
        /// </summary>
        /// <param name="p_objKeyColumn">Parameter containing the key columns</param>
        public Result OnClickUnapproveMeterReading(params object[] p_objKeyColumn)
        {
            // Initialize results
            Result result = Result.Success;

            // Initialize the reading key for future use
            int iReadingKey = NullDefault.IntDefault;
            // The first parameter is the WaterMeterAnalysis key of the clicked row; the analysis
            // supplies the reading key, address key and position needed for the unapprove call.
            IWaterMeterAnalysis objMeterAnalysis = ServerApplication.NewComponent<IWaterMeterAnalysis>();
            objMeterAnalysis.WaterMeterAnalysisKey = Converter.CastToInt(p_objKeyColumn[0]);
            result += objMeterAnalysis.LoadByKey();
            if (result.IsSuccess && (!result.IsNoDataFound))
            {
                // Get the actual grid
                GridState grdApproved = (GridState)GetControlValueContaining(m_gdApproved);

                if (grdApproved != null)
                {
                    // Initialize MeterReading object 
                    iReadingKey = objMeterAnalysis.CurrentReadingKey;
                    // Load the MeterReading object based on this reading key
                    if (iReadingKey > NullDefault.IntDefault)
                    {
                        // The reading component is created by moniker; a reading key at or below
                        // NullDefault.IntDefault skips this and returns the load result unchanged.
                        IMeterReading objMeterReading = (IMeterReading)NewComponent("Welririx.AssetManagement.Water.MeterReading", CurrentUser);

                        if (objMeterReading != null)
                        {
                            objMeterReading.ReadingKey = iReadingKey;
                            // Passing false unapproves the reading; the reading is then reloaded
                            // so IsReadyToBill reflects its stored state after the call.
                            result += objMeterReading.ApproveOrUnapproveMeterReading(objMeterReading.ReadingKey, objMeterAnalysis.AddressKey, objMeterAnalysis.Position, false);
                            result += objMeterReading.LoadByKey();
                            // When the analysis's ManualReviewFlag is N and the reloaded reading
                            // is still ready to bill, the localized CanNotUnapprove text is shown
                            // with the meter ID inserted through string.Format; the tab is
                            // refreshed only if every step succeeded.
                            if (result.IsSuccess && objMeterAnalysis.ManualReviewFlag == "N" && objMeterReading.IsReadyToBill)
                            {
                                string sMessage = string.Empty;
                                result += ServerApplication.Strings.LoadLocalString(ref sMessage, this, "CanNotUnapprove");
                                result += OpenMessageBox(
                                            string.Format(sMessage, Converter.CastToString(objMeterAnalysis.ReadingMeterId))
                                           );
                            }                            
                            if (result.IsSuccess)
                            {
                                result += PopulateSelectedTab();
                            }                            
                        }
                    }
                }
                else
                {
                    // Reported only when the analysis loaded but the Approved grid state is
                    // missing.
                    result += new Result(this, ResultCodesApplet.NOTFOUNDControl, (ResultSeverity)ErrorLevel.Error, "Unable to find Approved grid control in OnClickUnapproveMeterReading");
                }
            }
            return result;
        }

        /// <summary>
        /// Called on the click of unapprove all button in the approved tab
        /// </summary>
        /// <returns>Success or Failure</returns>
        public Result OnClickUnapproveSelectedRows()
        {
            Result result = Result.Success;
            Result errorResult = Result.Success;
            
            GridState grdApproved = (GridState)GetControlValueContaining(m_gdApproved);
            if (grdApproved != null)
            {
                IMeterReadingCollection colMeterReads = NewComponent(m_METERREADINGSMoniker, CurrentUser) as IMeterReadingCollection;

                if (colMeterReads != null)
                {
                    IMeterReadingCollection colReadsToProcess = (IMeterReadingCollection)NewComponent("Welririx.AssetManagement.Water.MeterReadingCollection", CurrentUser);

                    if (colReadsToProcess != null)
                    {
                        // Keys of the grid's selected list are WaterMeterAnalysis keys; each is
                        // loaded for its current reading key, and that reading is loaded and added
                        // to colReadsToProcess. A failed or empty load, or a failed add, ends the
                        // loop, and the result then keeps the bulk call from running.
                        Hashtable ht = grdApproved.GetSelectedList();
                        foreach (DictionaryEntry de in ht)
                        {
                            IWaterMeterAnalysis wm = ServerApplication.NewComponent<IWaterMeterAnalysis>();
                            wm.WaterMeterAnalysisKey = Converter.ConvertToInt32(de.Key);
                            result += wm.LoadByKey();
                            if (!result.IsSuccess || result.IsNoDataFound)
                            {
                                break;
                            }
                            IMeterReading objMeterReading = (IMeterReading)NewComponent("Welririx.AssetManagement.Water.MeterReading", CurrentUser);
                            if (objMeterReading != null)
                            {
                                objMeterReading.ReadingKey = wm.CurrentReadingKey;
                                result = objMeterReading.LoadByKey();
                                if (!result.IsSuccess || result.IsNoDataFound)
                                {
                                    break;
                                }
                                result = colReadsToProcess.Add(objMeterReading);
                                if (!result.IsSuccess)
                                {
                                    break;
                                }
                            }
                        }
                        // All gathered readings are unapproved in one call by passing false; with
                        // no selected rows the loop adds nothing and the call still runs on the
                        // empty collection.
                        if (result.IsSuccess && !result.IsNoDataFound)
                        {
                            // Plural call version of the approve/unapprove method.
                            result = colReadsToProcess.ApproveOrUnapproveMeterReadings(false);
                        }
                        if (result.IsSuccess)
                        {
                            // The tab is refreshed only after a successful unapprove.
                            PopulateSelectedTab();
                        }
                    }
                }
                else
                {
                    // Reported only when the collection created from m_METERREADINGSMoniker is
                    // null; if the Approved grid state is missing, the method does nothing and
                    // returns success.
                    result += new Result(this, ResultCodesApplet.NULLObject, (ResultSeverity)ErrorLevel.Error, "MeterReading object is null in OnClickApproveAll");
                }                
            }                        

            result += errorResult;
            return result;
            
        }

        /// <summary>
        /// Gets the analysis collection from the selected grid state
        /// </summary>
        /// <param name="grid">Selected Grid</param>
        /// <returns>WaterMeterAnalysisCollection</returns>
        private Result GetAnalysisCollectionFromGridState(GridState grid, out IWaterMeterAnalysisCollection oAnalysisCollection)
        {
            Result result = Result.Success;
            // Builds an analysis collection from the grid's selected keys, adding each analysis
            // even if its load failed, and accumulating the load results into the return value. An
            // exception raised while reading the grid or loading replaces the result with one
            // built from code -1 and the exception message, leaving the collection with whatever
            // was added up to then.
            oAnalysisCollection = (IWaterMeterAnalysisCollection)NewComponent("Welririx.MeterManagement.Water.WaterMeterAnalysisCollection", CurrentUser);

            try
            {
                Hashtable hTable = grid.GetSelectedList();

                foreach (DictionaryEntry de in hTable)
                {
                    IWaterMeterAnalysis oAnalysis = ServerApplication.NewComponent<IWaterMeterAnalysis>();
                    oAnalysis.WaterMeterAnalysisKey = Converter.CastToInt(de.Key);
                    result += oAnalysis.LoadByKey();
                    oAnalysisCollection.Add(oAnalysis);
                }
            }
            catch (Exception ex)
            {
                result = new Result(-1L, ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Called when the estimated reading entry popup window is closed
        /// </summary>
        /// <param name="p_objReadingDate">Parameter containing ead date</param>
        /// <returns>Success or Failure</returns>
        public Result OnCloseEstimatedReadingDatePopup(params object[] p_objReadingDate)
        {
            Result result = Result.Success;
            // The popup passes the chosen date as the first parameter; a null parameter array
            // changes nothing and returns success. Convert.ToDateTime throws if the value cannot
            // be read as a date.
            if (p_objReadingDate != null)
            {
                DateTime dtEstimateReadingDate = Convert.ToDateTime(p_objReadingDate[0]);
                // The chosen date is kept in state under m_SVEstimatedReadingDate; the single-row
                // path below resets it after estimating.
                SaveStateValue(m_SVEstimatedReadingDate, dtEstimateReadingDate);
                int iKey = NullDefault.IntDefault;

                // Get the row key (Precise Key) for which the estimation needs to happen
                object objKeyColumn = GetStateValue(m_SVKeyColumn);
                // A key column saved earlier in state marks a single-row estimate; when it is
                // absent, iKey stays at NullDefault.IntDefault and the selected-rows path runs.
                if (objKeyColumn != null)
                {
                    iKey = Converter.CastToInt(objKeyColumn);
                }

                object objSelectedGridState = GetStateValue(m_SVSelectedReadingGridState);
                GridState grdSelected = null;
                if (objSelectedGridState != null)
                {
                    grdSelected = objSelectedGridState as GridState;
                }

                // If the key is found then proceed with that key else work on the selected rows (Estimate Selected Button)
                if (iKey.Equals(NullDefault.IntDefault))
                {
                    // The action to apply was stored in state as the enum's name and is parsed
                    // back; nothing happens unless both that action and the grid state are
                    // present.
                    object objActionEnum = GetStateValue(m_SVActionEnum);

                    ActionButton eAction = ActionButton.All;

                    if (grdSelected != null && objActionEnum != null)
                    {
                        eAction = (ActionButton)Enum.Parse(typeof(ActionButton), Converter.CastToString(objActionEnum));

                        IWaterMeterAnalysisCollection oAnalysisCollection = ServerApplication.NewComponent<IWaterMeterAnalysisCollection>();

                        Hashtable hTable = grdSelected.GetSelectedList();
                        foreach (DictionaryEntry de in hTable)
                        {
                            IWaterMeterAnalysis oAnalysis = ServerApplication.NewComponent<IWaterMeterAnalysis>();
                            oAnalysis.WaterMeterAnalysisKey = Converter.ConvertToInt32(de.Key);
                            result += oAnalysis.LoadByKey();

                            // Only analyses that load with data are added;
                            // ReReadOrEstimateSelectedRows then runs once for the whole collection
                            // with the parsed action, if the accumulated result is still a
                            // success.
                            if (result.IsSuccess && (!result.IsNoDataFound))
                            {
                                oAnalysisCollection.Add(oAnalysis);
                            }
                        }

                        if (result.IsSuccess)
                        {
                            result += ReReadOrEstimateSelectedRows(oAnalysisCollection, eAction);
                        }
                    }                    
                }
                else
                {
                    // Load the Actual IWaterMeterAnalysis for the selected Key
                    IWaterMeterAnalysis oWMA = ServerApplication.NewComponent<IWaterMeterAnalysis>();


                    // Estimate for exception row only if we have the grid handle
                    if (grdSelected != null && result.IsSuccess)
                    {                        
                        if (oWMA != null)
                        {
                            oWMA.WaterMeterAnalysisKey = iKey;
                            result += oWMA.LoadByKey();

                            if (result.IsSuccess && (!result.IsNoDataFound))
                            {
                                result += EstimateReading(oWMA);
                            }                            

                            // we have used the value, hence blank the value

                            // reset the state values to default
                            SaveStateValue(m_SVEstimatedReadingDate, NullDefault.DateTimeDefault);
                            // The estimated date and key column are reset right after the attempt,
                            // whether or not it succeeded, so these values do not carry over to
                            // the next popup.
                            SaveStateValue(m_SVKeyColumn, NullDefault.StringDefault);

                            if (!result.IsSuccess)
                            {
                                // A failed estimate is not returned as an error: the result is
                                // reset to success and a failure notification for the Estimate
                                // action is shown instead, and the tab is refreshed in either
                                // case.
                                result = Result.Success;
                                result += ShowFailureNotification(ActionButton.Estimate);
                            }
                            result += PopulateSelectedTab();
                        }
                    }                    
                }
            }
            return result;
        }

        /// <summary>
        /// Delegate function for ReRun the Analysis
        /// </summary>
        /// <param name="p_objButtonPressed">Parameters containig the button pressed</param>
        public Result ReAnalyzeDelegate(params object[] p_objButtonPressed)
        {
            Result result = Result.Success;

            // The handler acts only when a button answer, the current readings table in state and
            // a compare option are all present; the first parameter holds the pressed button's
            // text.
            object objReadingData = GetStateValue(m_SVCurrentReadingsDataTable);
            object objComparisonOptions = GetControlValueContaining(m_ddlCompare);

            if (p_objButtonPressed != null && objReadingData != null && objComparisonOptions != null)
            {
                string sButtonPressed = Converter.CastToString(p_objButtonPressed[0]);

                // Yes replaces the result with the outcome of EnqueueExpiredAnalysisTask; any
                // other answer fills and populates the current tab with the older batch, whose key
                // OnClickSearch already stored.
                if (sButtonPressed.Equals("Yes"))
                {
                    result = EnqueueExpiredAnalysisTask();
                }
                else
                {
                    // The Batch Analysis was old, but the user might refresh it if needed, if user answer no then show the existing analysis
                    result += FillAndSwapTab(getCurrentTab());
                     result += PopulateSelectedTab();
                }
            }
            // The search button on the navbar is re-enabled in every case, including when the
            // checks above fail.
            result += Page.AddCommand(new CmdSetInternalButtonDisabled(m_Navbar, m_btnSearch, false));
            return result;
        }

        /// <summary>
        /// Delegate function to Analyze the data considered for the search button
        /// </summary>
        /// <param name="p_objButtonPressed">Parameters containig the button pressed</param>
        public Result AnalyzeDelegate(params object[] p_objButtonPressed)
        {
            Result result = Result.Success;

            object objReadingData = GetStateValue(m_SVCurrentReadingsDataTable);
            object objComparisonOptions = GetControlValueContaining(m_ddlCompare);

            if (p_objButtonPressed != null && objReadingData != null && objComparisonOptions != null)
            {
                string sButtonPressed = Converter.CastToString(p_objButtonPressed[0]);

                // Only Yes starts a new analysis through CreateAnalyzeTask; otherwise the handler
                // just re-enables the search button below.
                if (sButtonPressed.Equals("Yes"))
                {
                    result += CreateAnalyzeTask();
                }
            }
            result += Page.AddCommand(new CmdSetInternalButtonDisabled(m_Navbar, m_btnSearch, false));            
            return result;
        }

        /// <summary>
        /// Enqueue an existing task in welririx batch that analyzes meter readings based on the lastest compare options, if fails creates a singular task
        /// </summary>
        private Result EnqueueExpiredAnalysisTask()
        {
            Result result = Result.Success;
            ITaskCollection objTaskCollection = (ITaskCollection)ServerApplication.NewComponent("Welririx.Core.BatchProcessing.TaskCollection", CurrentUser);
            DBOperativeCollection objOpCollection = new DBOperativeCollection();

            // The query selects batch tasks whose type comes from GetTaskType and whose moniker is
            // the WaterMeterAnalysis component.
            objOpCollection.Add(new IDOperativeByCommonID("Core.BatchProcessing", "Task.TaskType", (ComparisonOperator)OperandEvaluation.Equal, GetTaskType()));
            objOpCollection.Add(new IDOperativeByCommonID("Core.BatchProcessing", "Task.Moniker", (ComparisonOperator)OperandEvaluation.Equal, "Welririx.MeterManagement.Water.WaterMeterAnalysis"));

            objTaskCollection.MaxRecords = 0;
            result += objTaskCollection.Load(objOpCollection);

            // A failed load returns at once, without falling back to CreateAnalyzeTask.
            if (!result.IsSuccess)
            {
                return result;
            }
            foreach (ITask objTask in objTaskCollection)
            {
                // This loaded check is made for each task; if the collection reports it is not
                // loaded, the method returns the current result and neither enqueues nor creates a
                // task.
                if (!((IReadOnlyComponent)objTaskCollection).IsLoaded)
                    return result;

                // The first task whose Condition matches the current compare option has its
                // schedule loaded, and the first schedule is handed to BatchManagerProxy to be
                // queued; later matching tasks are ignored.
                if (IsCompareOptionMatches(objTask.Condition))
                {
                    result += objTask.Schedule.LoadByKey();
                    BatchManagerProxy.EnqueueWelririxBatchTask((ISchedule)objTask.Schedule[0]);
                    return result;
                }

            }

            // With no tasks, or none whose condition matches, a new analysis task is created
            // instead.
            return CreateAnalyzeTask();

        }
        #endregion  
    }

}
