using System;
using System.Collections;
using System.Data;
using Welririx;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.CRM;

namespace Welririx.MeterManagement.Water
{
	/// <summary>
	/// WaterReadingsReviewApplet is the main Visual Applet that hosts all the applet showing Analysis Run Summary Information & Detail Records for each Meter Reading record
	/// Estimate Records & Request for re-read button will be enabled based on users security setup & selections made by the users in the child grid applet
	/// </summary>
	public partial class WaterReadingsReviewApplet: Welririx.UI.Web.VisualApplet
    {
        #region private methods

        /// <summary>
        /// Values select the action in ReReadOrEstimateSelectedRows; All lets each row's
        /// DefaultAction decide between estimate and re-read.
        /// </summary>
        private enum ActionButton
        {
            All = 0,
            Estimate = 1,
            ReRead = 2,
            CancelReRead = 3
        }

        /// <summary>
        /// Numbered from 1 so that None stays last; SelectRows and PopulateSelectedTab switch on
        /// these values.
        /// </summary>
        private enum CurrentSelectedTab
        {
            Exception = 1,
            Acceptable = 2,
            Approved = 3,
            ReaderCode = 4,
            ProblemCode = 5,
            None = 6
        }


        /// <summary>
        /// States of the summary line above the reading grids; ClearAll (0) hides every label.
        /// </summary>
        private enum LineCategoryForReadingRecords
        {
            ClearAll = 0,				//This state will show no labels in the UI
            AggregateLineWithApprove = 1, //This state will show the aggregate line with label to select all records in the grid
            AggregateLineWithUnapprove = 2, //This state will show the aggregate line with label to select all records in the grid					
            DetailLine = 3,				//The aggregate line will be hidden and each row display the number of billable, nonbillable & Estimated meter Readings. A checkbox will also be rendered on this row to indicate that this is a detail line to display the detail records.
            UnexpectedError = 4,		//Unexpected error occurred, will hide the check box on this row.
            AggregateLineWithOutApprove = 5, //This state will show the aggregate line with label to select all records in the grid with actions buttons(estimate and re-read)					
            Header = 6
        }

        private enum LineCategoryForReaderCode
        {
            ClearAll = 0,				//This state will show no labels in the UI
            DefaultLabelOnly = 1,		//This state will show the generic label for aggregate line to select all records in the grid, will hide the aggregate line
            AggregateLine = 2,			//This state will show the aggregate line with label to select all records in the grid					
            DetailLine = 3,				//The aggregate line will be hidden and each row display the number of billable, nonbillable & Estimated meter Readings. A checkbox will also be rendered on this row to indicate that this is a detail line to display the detail records.
            Indication = 4
        }

        private enum LineCategoryForProblemCode
        {
            ClearAll = 0,				//This state will show no labels in the UI
            DefaultLabelOnly = 1,		//This state will show the generic label for aggregate line to select all records in the grid, will hide the aggregate line
            AggregateLine = 2,			//This state will show the aggregate line with label to select all records in the grid					
            DetailLine = 3				//The aggregate line will be hidden and each row display the number of billable, nonbillable & Estimated meter Readings. A checkbox will also be rendered on this row to indicate that this is a detail line to display the detail records.
        }

        /// <summary>
        /// Codes passed to Result when the applet reports a failure, e.g. FAILEDOperation for a
        /// caught exception.
        /// </summary>
        public struct ResultCodesApplet
        {
            public const long NULLCompList = 0;
            public const long NULLObject = 1;
            public const long FAILEDOperation = 2;
            public const long NOTFOUNDControl = 3;
            public const long UNABLEToReadResource = 4;
        }

        /// <summary>
        /// Three paths: refresh the existing pager, replace it when isNewPagerRequired is set, or
        /// attach a first pager to the grid. Both replacing paths reset isNewPagerRequired so the
        /// next call only refreshes.
        /// </summary>
        private Result LoadOrRefreshGrid(string gridName, string select, string from, string where, string orderby, Welririx.UI.Web.Controls.GridState.RenderDelegate renderDelegeate, ReadingReviewExceptionType exceptionTypeFilter)
        {
            Result result = Welririx.Core.Result.Success;

            //get the grid
            Grid grid = (Grid)FindControl(gridName);

            //get the grid state
            GridState gridState = (GridState)GetControlValueContaining(gridName);
            // Refreshing keeps the old query, so a change to select/from/where/orderby only takes
            // effect when isNewPagerRequired is true.
            if (gridState != null && gridState.DataSource != null && !isNewPagerRequired)
            {
                //there is an existing datasource, allow the grid to continue to summarize and refresh
                IPager freeFormPager = gridState.DataSource as IPager;
                // The cast with as gives null if the data source is not an IPager, and this call
                // would then throw.
                freeFormPager.RefreshPage(); //force refresh of datasource

                gridState.ClearSelections(); //clear selected rows

                // The result is assigned here, not added, so earlier failures in this call are
                // dropped.
                result = gridState.Refresh(true); //this suspends client side event handling so you don't get the indexchange event firing/refreshing the grid again
            }
            else if (gridState != null && gridState.DataSource != null && isNewPagerRequired)
            {
                result += gridState.ClearData();
                IPager freeFormPager = new FreeFormPager(select, from, where, orderby, CurrentUser.GetProvider());
                gridState.AddData(freeFormPager);
                gridState.OnRender = renderDelegeate;
                isNewPagerRequired = false;
            }
            else if (grid != null)
            {
                //no existing datasource, add data
                IPager freeFormPager = new FreeFormPager(select, from, where, orderby, CurrentUser.GetProvider());
                // Used only when no grid state exists yet; if the grid is also missing, nothing is
                // loaded and Success is returned.
                result = grid.AddData(freeFormPager);

                grid.State.OnRender = renderDelegeate;
                isNewPagerRequired = false;
            }

            return result;
        }


        /// <summary>
        /// ReReadOrEstimateSelectedRows: Estimate & ReRead meter readings based on the button clicked & record selections being made
        /// </summary>
        private Result ReReadOrEstimateSelectedRows(IWaterMeterAnalysisCollection oAnalysisCollection, ActionButton p_enActionButton)
        {
            // Per-row failures are collected here and returned with the failure notice.
            Result result = Welririx.Core.Result.Success;

            //ArrayList to track cancelled and rejected reads
            ArrayList arlRemovedRowIndices = new ArrayList();

            // Each row runs in its own try block, so one failing row does not stop the rest.
            foreach(IWaterMeterAnalysis oAnalysis in oAnalysisCollection)
            {
                try
                {
                    
                    //Setting values to local variables
                    string sDefaultAction = oAnalysis.DefaultAction;
                    string sOtherAction = oAnalysis.OtherAction;
                    int iReReadRequestNo = NullDefault.IntDefault;

                    int iCurrentReadingKey = oAnalysis.CurrentReadingKey;
                    int iAddressKey = oAnalysis.AddressKey;
                    int iPosition = oAnalysis.Position;
                    string sRouteId = oAnalysis.RouteId;

                    //Estimate Record
                    if ((p_enActionButton == ActionButton.All && sDefaultAction.ToUpper().Equals("ESTIMATE")) || p_enActionButton == ActionButton.Estimate)
                    {
                        result += EstimateReading(oAnalysis);
                    }
                    else if (!(((p_enActionButton == ActionButton.ReRead) ||
                                (p_enActionButton == ActionButton.All)) &&
                                (sOtherAction.ToUpper().Equals("CANCEL RE-READ") && !IsReReadServiceRequestResolved(oAnalysis))))
                    {
                    }
                    else
                    {
                        continue;
                    }

                    //Cancel SR & ReRead Record
                    if (((p_enActionButton == ActionButton.All) && sDefaultAction.ToUpper().Equals("RE-READ")) || p_enActionButton == ActionButton.ReRead)
                    {
                        //Check if meter is present
                        if (oAnalysis.CurrentMeterId != NullDefault.StringDefault)
                        {
                            //Creating re-read request
                            if (oAnalysis.ReRead == NullDefault.StringDefault || IsReReadServiceRequestResolved(oAnalysis))
                            {
                                result += AddReReadRequest(oAnalysis, out iReReadRequestNo);
                            }
                        }
                        else
                        {
                            // A row without a meter cannot be re-read; it is counted so
                            // ShowFailureNotification can report it.
                            object objValue = GetStateValue(m_SVReReadFailureCounter);

							if(objValue != null)
							{
								int iFailureCounter = Converter.CastToInt(objValue);
								iFailureCounter = iFailureCounter + 1;
								SaveStateValue(m_SVReReadFailureCounter, iFailureCounter);
							}
							else
							{
								SaveStateValue(m_SVReReadFailureCounter, 1);
							}
                        }
                    }
                }
                catch (Exception exception)
                {
					result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, "Error occurred while Estimating/ReRead records",exception);
                }
            }

            //Initializing value to default for subsequent attempt
            SaveStateValue(m_SVEstimatedReadingDate, NullDefault.DateTimeDefault);


            // Show the failure message to the user
            result += ShowFailureNotification(p_enActionButton);

            // The tab is reloaded after the actions so the grid shows the changed rows.
            result +=  PopulateSelectedTab();
            
            return result;
        }

        /// <summary>
        /// Throws ResultException if the service request cannot be loaded; callers catch it per
        /// row.
        /// </summary>
        private bool IsReReadServiceRequestResolved(IWaterMeterAnalysis oAnalysis)
        {
            bool isResolved = false;

            IServiceRequest oServiceRequest = NewComponent<IServiceRequest>();
            oServiceRequest.ServiceRequestNumber = oAnalysis.ReReadServiceRequestNo;

            Result result = oServiceRequest.LoadByKey();
            if(result.HasFailed)
                throw new ResultException("Unexpected error while attempting to load the service request.",result);
                        
            //Checking if the SR is resolved
            if(oServiceRequest.IsResolved == true)
            {
                isResolved = true;
            }

            return isResolved;
        }

        /// <summary>
        /// Sets various state variables to their default values.
        /// </summary>
        private Result InitializeSearch()
        {
            // Clears the five tab tables and the approved keys, and loads the review setup before
            // a new search.
            Result result = Result.Success;

            //Assigning initial value to these state variables so that user will be able to interact with applet upon Navigating to previous steps
            SaveStateValue(m_SVHasNewReadingsBeenApproved, "Y");
            SaveStateValue(m_SVHasNewReadingsBeenUnApproved, "Y");
            SaveStateValue(m_SVHasNewReadingsBeenAccepted, "Y");
            SaveStateValue(m_ExceptionFilter, ConvertExceptionTypeToString(ReadingReviewExceptionType.noException));


            //Getting state variable values
            object objExceptionTable = GetStateValue(m_SVExceptionDataTable);
            object objAcceptableTable = GetStateValue(m_SVAcceptableDataTable);
            object objApprovedTable = GetStateValue(m_SVApprovedDataTable);
            object objReaderCodeTable = GetStateValue(m_SVReaderCodeDataTable);
            object objProblemCodeTable = GetStateValue(m_SVProblemCodeDataTable);

            // Locate the IReadingReviewSetupCollection collection value component. Load the collection.
            IReadingReviewSetupCollection iReadingReviewSetupCollection = CompList.GetByID(m_READINGREVIEWSETUPS) as IReadingReviewSetupCollection;
            if (iReadingReviewSetupCollection != null)
            {
                result += iReadingReviewSetupCollection.Load();
            }
            else
            {
                result += new Result(this, ResultCodesApplet.NULLCompList, ResultSeverity.Error, "ReadingReviewSetupCollection object is null in ReIntializeSearch");
            }

            // Locate the IReadingReviewSetup object and load the default setup.
            IReadingReviewSetup iReadingReviewSetup = CompList.GetByID(m_READINGREVIEWSETUPDefault) as IReadingReviewSetup;
            if (iReadingReviewSetup != null)
            {
                result += iReadingReviewSetup.LoadDefaultSetup();
            }
            else
            {
                result += new Result(this, ResultCodesApplet.NULLCompList, ResultSeverity.Error, "ReadingReviewSetup object is null in ReInitializeSearch");
            }
            
            // Failures from the setup loads skip all the resets below, including the counters and
            // tables.
            if (result.IsSuccess)
            {
                //Even if there are no setup records in the Database, we need to assign default value to these keys so that the search will work.
                if(result.IsNoDataFound)
                {
                    // With no stored setup, key 1001 is loaded so the search still has setup
                    // values.
                    iReadingReviewSetup.Clear();
                    iReadingReviewSetup.ReadingReviewSUKey = 1001;
					iReadingReviewSetup.Load();
                }

                //Initializing these values to default
                SaveStateValue(m_SVEstimateFailureCounter, NullDefault.IntDefault);
                SaveStateValue(m_SVReReadFailureCounter, NullDefault.IntDefault);
                
				//Assigning initial values to these variables to disable the toolbar buttons
                if(objExceptionTable != null && objAcceptableTable != null && objApprovedTable != null && objReaderCodeTable != null && objProblemCodeTable != null)
                {
                    DataTable dttException = (DataTable)objExceptionTable;
                    DataTable dttAcceptable = (DataTable)objAcceptableTable;
                    DataTable dttApproved = (DataTable)objApprovedTable;
                    DataTable dttReaderCode = (DataTable)objReaderCodeTable;
                    DataTable dttProblemCode = (DataTable)objProblemCodeTable;
                    try
                    {
                        dttException.Rows.Clear();
                        dttAcceptable.Rows.Clear();
                        dttApproved.Rows.Clear();
                        dttReaderCode.Rows.Clear();
                        dttProblemCode.Rows.Clear();	//Clearing rows to load the search again.
                        
                        // AcceptChanges discards the deleted-row markers so the tables start with
                        // no pending changes.
                        dttException.AcceptChanges();
                        dttAcceptable.AcceptChanges();
                        dttApproved.AcceptChanges();
                        dttReaderCode.AcceptChanges();
                        dttProblemCode.AcceptChanges();

                        ArrayList alApprovedKeys = (ArrayList)GetStateValue(m_SVApprovedReadingKeysInSearch);
                        if (alApprovedKeys != null)
                        {
                            alApprovedKeys.Clear();
                        }


                    }
                    catch(Exception excp)
                    {
						result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, "Error occurred while initializing Search in ReInitializeSearch", excp);
                    }
                }    
                else
                {
                    // Uses the literal code 100 rather than a ResultCodesApplet value.
                    result += new Result(this, 100, ResultSeverity.Error, "Null table reference in InitializeDataTables().");
                }
            }
            return result;
        }

        /// <summary>
        /// SelectRows:  Goes through grid (m_gsSelection.Data.Count) and selects rows based on the keys in each grid record. 
        /// </summary>
        private Result SelectRows(GridState p_gsSelection, string p_sSelectedExceptionType, CurrentSelectedTab p_enSelectedTab)
        {
            // Walks every page of the pager and selects matching rows by WaterMeterAnalysisKey.
            // The pager ends on its last page.
            Result result = Result.Success;

            //Pager initialization
            DataViewPager pageDataSource = (DataViewPager)p_gsSelection.DataSource;
			
            // get number of rows on this pager
            int iTotalRows = pageDataSource.Table.DataTable.Rows.Count;
            
            // Iterate each page
            if (pageDataSource != null)
            {
                // The loop ends when the current page is empty or HasMoreRecords is false.
                while (iTotalRows > 0)
                {
                    //Iterate each row on the page
                    for (int i = 0; i < p_gsSelection.Data.Count; i++)
                    {
                        //Exception Tab & No Specific Exception to reload the grid
                        if (p_sSelectedExceptionType.Equals(NullDefault.StringDefault) || p_sSelectedExceptionType.Equals(m_sNOEXCEPTION) || p_sSelectedExceptionType.Equals(m_ExceptionFilter))
                        {
                            //Selecting the row
                            result += p_gsSelection.SelectRowByKey(Converter.CastToInt(p_gsSelection.Data[i]["WaterMeterAnalysisKey"]), true);
                        }
                        //Selecting Reader Code Exception Record Rows to be selected, if the Record has blank Reader Code
                        else if (p_enSelectedTab == CurrentSelectedTab.ReaderCode)
                        {
                            // On the reader code tab, an empty type selects all rows; otherwise
                            // the ReaderCode must match exactly.
                            if (p_sSelectedExceptionType.Length == 0 || p_sSelectedExceptionType == (string)p_gsSelection.Data[i]["ReaderCode"])
                            {
                                //Selecting the row
                                result += p_gsSelection.SelectRowByKey(Converter.CastToInt(p_gsSelection.Data[i]["WaterMeterAnalysisKey"]), true);
                            }
                        }
                        //Selecting Problem Code Exception Record Rows to be selected, if the Record has blank Problem Code
                        else if (p_enSelectedTab == CurrentSelectedTab.ProblemCode)
                        {	
                            if (p_sSelectedExceptionType.Length == 0 || p_sSelectedExceptionType == (string)p_gsSelection.Data[i]["ProblemCode"])
                            {
                                //Selecting the row
                                result += p_gsSelection.SelectRowByKey(Converter.CastToInt(p_gsSelection.Data[i]["WaterMeterAnalysisKey"]), true);
                            }
                        }
                        else
                        {
                            //Convert the Selected Exception Type to Enum
                            ReadingReviewExceptionType exceptionType = (ReadingReviewExceptionType)Enum.Parse(typeof(ReadingReviewExceptionType), p_sSelectedExceptionType);
                            
                            //Selecting the Row, if the exception is as same as the selected one
                            if (p_gsSelection.Data[i]["Exception"].ToString() == ConvertExceptionTypeToString(exceptionType))
                            {
                                //Selecting the row
                                result += p_gsSelection.SelectRowByKey(Converter.CastToInt(p_gsSelection.Data[i]["WaterMeterAnalysisKey"]), true);
                            }
                        }
                    } // for loop

                    //Navigating to the Next Page
                    if (pageDataSource.HasMoreRecords == true)
                    {
                        pageDataSource.PageNext();
                        iTotalRows = pageDataSource.Table.DataTable.Rows.Count;
                    }
                    else
                    {
                        iTotalRows = 0;
                    }

                } // while
            }
            return result;
        }


        /// <summary>
        /// This method shows the Notification Pane to alert the user of the failures in Estimating & Re-reading process
        /// </summary>
        /// <param name="p_enActionButton">Action button that was clicked</param>
        private Result ShowFailureNotification(ActionButton p_enActionButton)
        {
            // Builds a message from the two failure counters that matches the clicked button, then
            // resets both counters.
            Result result = Result.Success;
            
            object objEstimateValue = GetStateValue(m_SVEstimateFailureCounter);
            object objReReadValue = GetStateValue(m_SVReReadFailureCounter);

            if (objEstimateValue != null || objReReadValue != null)
            {
                int iEstimateCounter = Converter.CastToInt(objEstimateValue);
                int iReReadCounter = Converter.CastToInt(objReReadValue);

                string strMessage = NullDefault.StringDefault;

                switch (p_enActionButton)
                {
                    case ActionButton.All:
                    case ActionButton.CancelReRead:
                        // A counter shows only if it is above the IntDefault reset value, e.g. 3
                        // failed re-reads give one line for re-reads.
                        if (iEstimateCounter > NullDefault.IntDefault)
                        {
                            strMessage = ServerApplication.Strings.LoadLocalString("ThereWere", this);
                            strMessage += iEstimateCounter + ServerApplication.Strings.LoadLocalString("UnsuccessfullEstimate", this) + "<br>";
                        }
                        if (iReReadCounter > NullDefault.IntDefault)
                        {
                            strMessage += ServerApplication.Strings.LoadLocalString("ThereWere", this);
                            strMessage += iReReadCounter + ServerApplication.Strings.LoadLocalString("UnsuccessfullReread", this) + "<br>";
                        }
                        break;
                    case ActionButton.Estimate:
                        if (iEstimateCounter > NullDefault.IntDefault)
                        {
                            strMessage = ServerApplication.Strings.LoadLocalString("ThereWere", this);
                            strMessage += iEstimateCounter + ServerApplication.Strings.LoadLocalString("UnsuccessfullEstimate", this) + "<br>";
                        }
                        break;
                    case ActionButton.ReRead:
                        if (iReReadCounter > NullDefault.IntDefault)
                        {
                            strMessage = ServerApplication.Strings.LoadLocalString("ThereWere", this);
                            strMessage += iReReadCounter + ServerApplication.Strings.LoadLocalString("UnsuccessfullReread", this) + "<br>";
                        }
                        break;
                }

                //Displaying Message Box
                if (!strMessage.Equals(NullDefault.StringDefault))
                {
                    // The box opens only when at least one counter produced text.
                    result += this.OpenMessageBox(strMessage);
                }

                //Reinitializing failure counters
                SaveStateValue(m_SVEstimateFailureCounter, NullDefault.IntDefault);
                SaveStateValue(m_SVReReadFailureCounter, NullDefault.IntDefault);
            }
            return result;
        }


        /// <summary>
        /// UpdateErrorDesciption: This method will update the Exception field with 
        ///                       'Unknown Exception' text & update ExceptionDescription to error messages.
        /// </summary>
        private void UpdateErrorDesciption(DataRow p_drRow, string p_sMessage)
        {
            // Only the first error is kept; a row that already has a description is left as it is.
            if (Converter.CastToString(p_drRow["ExceptionDescription"]) == NullDefault.StringDefault)
            {
                // AcceptChanges keeps the row from showing as modified.
                p_drRow["Exception"] = m_sUNEXPECTEDERROR;
                p_drRow["ExceptionDescription"] = p_sMessage;
                //Accepting Changes to the Table, so that the changes take effect in Changes too
                p_drRow.AcceptChanges();
            }
        }


        /// <summary>
        /// HideAccountNoColumn
        /// </summary>
        private void HideAccountNoColumn(string gridName)
        {
            //get the grid
            Grid grid = FindControl<Grid>(gridName);
            // The oldest-account column is hidden for users without the Billing licence.
            if (grid != null && !CurrentUser.HasLicense("Billing"))
            {
                grid.Columns["OldestAccountNo"].HideAlways = true;
            }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// OnClickRecentRun
        /// </summary>
        public Result OnClickRecentRun()
        {
            Result result = Result.Success;

            result += CallChildApplet("Welririx.MeterManagement.Water.AnalysisRunPopupApplet", new EventDelegate(RecentRunDelegate), null);

            return result;
        }

        /// <summary>
        /// Expects exactly five keys from the popup: cycle, route, compare option, batch key and
        /// route key. Any other count is ignored.
        /// </summary>
        public Result RecentRunDelegate(params object[] keys)
        {
            Result result = Result.Success;

            if (keys.Length == 5)
            {
                if (keys[0] != null)
                {
                    result += SetControlValueContaining(m_ebCycle, keys[0]);
                    SaveStateValue(m_Cycle, keys[0]);
                }

                if (keys[1] != null)
                {
                    // keys[0] is used without a null check, so a route without a cycle throws
                    // here.
                    result += PopulateRouteDropDown(keys[0].ToString(), keys[1].ToString());
                    SaveStateValue(m_RouteKey, (int)keys[4]);
                }
                else
                {
                    result += PopulateRouteDropDown(keys[0].ToString(), NullDefault.StringDefault);
                    // Route key 1 means all routes; PopulateSelectedTab adds a route filter only
                    // for keys above 1.
                    SaveStateValue(m_RouteKey, 1);
                }

                if (keys[2] != null)
                {
                    SetControlValueContaining(m_ddlCompare, (int)keys[2]);
                    SaveStateValue(m_CompareOption, keys[2]);

                }

                if (keys[3] != null)
                {
                    SaveStateValue(m_BatchKey, (int)keys[3]);
                }
            }

            return result;
        }

        #endregion

        /// <summary>
        	/// Perform tab specific operations by calling various methods.
			/// </summary>
			/// <param name="p_enSelectedTabName">Selected Tab Name</param>
			/// <param name="p_sTabId">This variable is null when invoking the method from PopulateSearch method.</param>
		private Result PopulateSelectedTab(CurrentSelectedTab p_enSelectedTabName, string p_sTabId)
        {
            // Builds the WHERE clause from the route, cycle choice and exception filter, then
            // loads only the requested tab.
            Result result = Result.Success;

            //Getting State variables
            int iRouteKey = (int)GetStateValue(m_RouteKey);
            bool bExcludeMeters = (bool) GetControlValueContaining(m_cbExcludeMeters);

            //Initializing variables
            string strSelect = "Select * ";
            string strFrom = " from metermanagement_water.watermeteranalysis";
            string strOrderby = " order by routeid, indexno";
            string strWhere = string.Empty;
            int iBatchKey = (int)GetStateValue(m_BatchKey);

            string strAnd = string.Empty;
            // Route and batch keys are ints pasted into the SQL; the text values are only enum
            // names or dialect expressions.
            if (iRouteKey > 1)
            {
                strAnd = " and routekey = " + iRouteKey;
            }


            string sDisplayReadingType = Converter.CastToString(GetControlValueContaining("ddConditional"));
            switch(sDisplayReadingType)
            {
                case m_Cycle:
                    // The Cycle choice keeps only rows of reading type 1, with null treated as 1.
                    strAnd += " and batchkey = " + iBatchKey + " And " + Dialect.RenderNullExpression("ReadingType", (int)ReadingType.Cycle) + " = " + (int)ReadingType.Cycle + " ";
                    break;

                case "Both":
                    // Batch keys of 1 or below match only on batchkey, with no ParentKey lookup.
                    if(iBatchKey > 1)
                    {
                        strAnd += " and (" + 
                            "         batchkey = " + iBatchKey +
                            "         Or ParentKey = " + iBatchKey + 
                            "      )";
                    }
                    else
                    {
                        strAnd += " and batchkey = " + iBatchKey;
                    }
                    break;

                case "Additional":	//Additional Readings
					
                    if (iBatchKey > 1)
                    {
                        strAnd += " and ( " + 
                            "        ParentKey = " + iBatchKey +			//Additional Readings
                            "        Or ( BatchKey = " + iBatchKey + "\tAnd ReadingType = " + (int)ReadingType.Additional + " ) " +
                            "      )";
                    }
                    else
                    {
                        strAnd += " and batchkey = " + iBatchKey;
                    }
                    break;
            }



            //Check for the Exception Filter
            object objExceptionTypeFilter = GetStateValue(m_ExceptionFilter);
            ReadingReviewExceptionType exceptionTypeFilter = ConvertStringToExceptionType(Converter.CastToString(objExceptionTypeFilter));
            // A specific exception filter takes priority; the exclude-meters checkbox only applies
            // when there is no filter.
            if (exceptionTypeFilter != ReadingReviewExceptionType.noException)
            {
                //Add filter by Exception
                strAnd += " and exception = '" + ConvertExceptionTypeToString(exceptionTypeFilter) + "'";
            }
            else if (bExcludeMeters)
            {
                //Exclude Exception Records
                strAnd += " and exception != '" + ConvertExceptionTypeToString(ReadingReviewExceptionType.Exception) + "'";
            }

            switch (p_enSelectedTabName)
            {
                case CurrentSelectedTab.Exception:
                    if ((bool)GetStateValue(m_LoadTab) && result.IsSuccess)
                    {
                        result += SwapGridSummary(CurrentSelectedTab.Exception);

                        strWhere = " EXCEPTIONTYPE = " + (int)ReadingReviewExceptionType.Exception + strAnd;
                        // Leaves out analyses whose current reading is already flagged ready, with
                        // a null key treated as 0.
                        strWhere = strWhere + " AND " + Dialect.RenderNullExpression("CURRENTREADINGKEY", 0) + 
                            @" NOT IN(SELECT READINGKEY FROM AssetManagement_Water.METERREADING METERREADING WHERE " + Dialect.RenderUpperExpression("READYFLAG", "'Y'") + ")" ;

                        result += LoadOrRefreshGrid(m_gdException, strSelect, strFrom, strWhere, strOrderby, new GridState.RenderDelegate(ExceptionDelegate), exceptionTypeFilter);

                        if (result.IsSuccess)
                        {
                            GroupBox gbGridException = (GroupBox)FindControl("gbGridException");
                            result += GetBreakupOfExceptionTypes("gaReadingException", CurrentSelectedTab.Exception, gbGridException, exceptionTypeFilter);
                        }
                    }
                    break;

                case CurrentSelectedTab.Acceptable:
                    if ((bool)GetStateValue(m_LoadTab) && result.IsSuccess)
                    {
                        result += SwapGridSummary(CurrentSelectedTab.Acceptable);

                        strWhere = "EXCEPTIONTYPE = " + (int)ReadingReviewExceptionType.noException + strAnd;                     
                        strWhere = strWhere + " AND " + Dialect.RenderNullExpression("CURRENTREADINGKEY", 0) + 
                            @" NOT IN(SELECT READINGKEY FROM AssetManagement_Water.METERREADING METERREADING WHERE " + Dialect.RenderUpperExpression("READYFLAG", "'Y'") + ")" ;

                        result += LoadOrRefreshGrid(m_gdAcceptable, strSelect, strFrom, strWhere, strOrderby, new GridState.RenderDelegate(AcceptableDelegate), exceptionTypeFilter);

                        if (result.IsSuccess)
                        {
                            GroupBox gbGridAcceptable = (GroupBox)FindControl("gbGridAcceptable");
                            result += GetBreakupOfExceptionTypes("gaReadingAcceptable", CurrentSelectedTab.Acceptable, gbGridAcceptable, exceptionTypeFilter);
                        }
                    }
                    break;

                case CurrentSelectedTab.Approved:
                    if ((bool)GetStateValue(m_LoadTab) && result.IsSuccess)
                    {
                        result += SwapGridSummary(CurrentSelectedTab.Approved);

                        // The approved tab keeps readings that are already ready, so it has no
                        // READYFLAG filter.
                        strWhere = " EXCEPTIONTYPE = " + (int)ReadingReviewExceptionType.approvedRecords + strAnd;
                        result += LoadOrRefreshGrid(m_gdApproved, strSelect, strFrom, strWhere, strOrderby, new GridState.RenderDelegate(ApprovedDelegate), exceptionTypeFilter);

                        if (result.IsSuccess)
                        {
                            GroupBox gbGridApproved = (GroupBox)FindControl("gbGridApproved");
                            result += GetBreakupOfExceptionTypes("gaReadingApproved", CurrentSelectedTab.Approved, gbGridApproved, exceptionTypeFilter);
                        }
                    }
                    break;

                case CurrentSelectedTab.ReaderCode:
                    if ((bool)GetStateValue(m_LoadTab) && result.IsSuccess)
                    {
                        result += SwapGridSummary(CurrentSelectedTab.ReaderCode);

                        strWhere = " EXCEPTIONTYPE = " + (int)ReadingReviewExceptionType.readerCode + strAnd;
                        result += LoadOrRefreshGrid(m_gdReaderCode, strSelect, strFrom, strWhere, strOrderby, new GridState.RenderDelegate(ReaderCodesDelegate), exceptionTypeFilter);

                        if (result.IsSuccess)
                        {                            
                            GroupBox gbGridReaderCode =  (GroupBox)FindControl("gbGridReaderCode");
                            // need to enable button before load breakups,
                            // because breakdown will need check ReadingKey on return.
                            result += EnableButtonsOnGroupBox(gbGridReaderCode, true);
                            
                            DataTable dtReaderCode = new DataTable();
                            int iReaderCodeExceptions = NullDefault.IntDefault;
                                                        
                            // The buttons are enabled before the breakdown loads and disabled
                            // again when there are no reader code exceptions.
                            result += LoadExceptionReaderCodes((int)ReadingReviewExceptionType.readerCode, strAnd, ref dtReaderCode, out iReaderCodeExceptions);
                            if(result.IsSuccess && iReaderCodeExceptions > 0)
                            {
                                result += GetBreakupOfReaderCodes(dtReaderCode, iReaderCodeExceptions);
                            }
                            else
                            {
                                // if there is not readerCode exception, then disable button.
                                result += EnableButtonsOnGroupBox(gbGridReaderCode, false);
                            }
                        }
                    }
                    break;

                case CurrentSelectedTab.ProblemCode:
                    if ((bool)GetStateValue(m_LoadTab) && result.IsSuccess)
                    {
                        result += SwapGridSummary(CurrentSelectedTab.ProblemCode);

                        strWhere = " EXCEPTIONTYPE = " + (int)ReadingReviewExceptionType.problemCode + strAnd;
                        result += LoadOrRefreshGrid(m_gdProblemCode, strSelect, strFrom, strWhere, strOrderby, new GridState.RenderDelegate(ProblemCodesDelegate), exceptionTypeFilter);


                        if (result.IsSuccess)
                        {
                            GroupBox gbGridProblemCode =  (GroupBox)FindControl("gbGridProblemCode");
                            // need to enable button before load breakups,
                            // because breakdown will need check ReadingKey on return.
                            result += EnableButtonsOnGroupBox(gbGridProblemCode, true);
                            
                            DataTable dtProblemCode = new DataTable();
                            int iProblemCodeExceptions = NullDefault.IntDefault;
                            result += LoadExceptionProblemCodes((int)ReadingReviewExceptionType.problemCode, strAnd, ref dtProblemCode, out iProblemCodeExceptions);
                            
                            if(result.IsSuccess && iProblemCodeExceptions > 0)
                            {
                                result += GetBreakupOfProblemCodes(dtProblemCode, iProblemCodeExceptions);
                            }
                            else
                            {
                                // if there is not problemCode exception, then disable button.
                                result += EnableButtonsOnGroupBox(gbGridProblemCode, false);
                            }
                        }
                    }
                    break;
            }

            return result;
        }

	}
	
}
