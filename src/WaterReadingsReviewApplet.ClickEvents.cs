using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Data;

using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Core.Data;

using System.Web;
using Welririx.AssetManagement.Water;

using Welririx;
using Welririx.Core.Business;




namespace Welririx.MeterManagement.Water
{
	/// <summary>
	/// WaterReadingsReviewApplet - Class Definition
	/// </summary>

	public partial class WaterReadingsReviewApplet :  VisualApplet 
	{

		/// <summary>
        /// Function that undertakes the actual approve for exception or acceptable meter readings on that page.  
		/// </summary><remarks>
		/// 
		/// <para> Revision History </para>
		/// <list type="table">
		///		<listheader>
		///			<term> Version # </term>
		///			<description> Description </description>
		///			<description> Author </description>
		///			<description> Date</description>
		///		</listheader>
		/// 
		///		<item>
		///			<term> Version 8.0.0.0 </term>
		///			<description> Initial Version </description>
		///			<description> </description>
		///			<description> 7/5/05</description>
		///		</item> 
		/// </list>
		/// </remarks>
		/// <returns>Result object, success and failure cases for the operations on that function call</returns>
        public Result OnClickApproveMeterReading(params Object[] p_objKeyColumn)
        {
            Result r_result = Result.Success;
            object l_objSelectedTab = GetStateValue(m_SVSelectedTab);
            GridState l_gridState = null;
            CurrentSelectedTab l_SelectedTab = CurrentSelectedTab.Exception;
            int l_iReReadSRKey = NullDefault.IntDefault;

            if (l_objSelectedTab != null)
            {
                l_SelectedTab = (CurrentSelectedTab)l_objSelectedTab;
            }
            else
            {
                r_result += new Result(this, CommonResultCodes.System, ResultSeverity.Error, "Unable to read the Session Variable in OnClickApproveMeterReading()");
            }

            if (r_result.IsSuccess)
            {
                IWaterMeterAnalysis l_MeterAnalysis = ServerApplication.NewComponent<IWaterMeterAnalysis>();
                // The first argument is the WaterMeterAnalysisKey of the clicked row; an empty
                // argument list throws before anything is loaded.
                l_MeterAnalysis.WaterMeterAnalysisKey = Converter.CastToInt(p_objKeyColumn[0]);
                r_result += l_MeterAnalysis.LoadByKey();
                if (r_result.IsSuccess)
                {
                    if (l_SelectedTab == CurrentSelectedTab.Exception)
                    {
                        l_gridState = (GridState)(base.GetControlValueContaining(m_gdException));
                    }
                    else if (l_SelectedTab == CurrentSelectedTab.Acceptable)
                    {
                        l_gridState = (GridState)(base.GetControlValueContaining(m_gdAcceptable));
                    }

                    // The grid state is only fetched to decide whether to go on; when the selected
                    // tab is neither Exception nor Acceptable it stays null and nothing is
                    // approved or refreshed.
                    if (l_gridState != null && !r_result.IsNoDataFound)
                    {
                        List<int[]> l_UserData = new List<int[]>();
                        List<int> l_UserDataForPreSelectAccount = new List<int>();
                        IMeterReadingCollection l_coll = (IMeterReadingCollection)NewComponent(Welririx.AssetManagement.Water.MeterReadingCollection.Metadata.Moniker, CurrentUser);
                        if (l_coll != null)
                        {
              
                            IReadingReviewSetup l_ReadingReviewSetup = null;
                            string l_strMeterType = NullDefault.StringDefault;
                            if (l_MeterAnalysis.ReadingUnitType != null)
                            {
                                l_strMeterType = l_MeterAnalysis.ReadingUnitType;
                            }
                            // The setup is looked up by the meter's reading unit type, with the
                            // default string standing in when that type is null; the handler key
                            // in the next line is read from it even if this lookup added an error
                            // to the result.
                            r_result += GetReadingReviewSetupForMeterType(l_strMeterType, out l_ReadingReviewSetup);
                            // Each approval row is a fixed nine-int array in this order: current
                            // reading key, address key, position, route key, approval handler key,
                            // reading comp key, reading type, exception type, oldest account key.
                            // ApproveReadings reads it by position, so the order must match the
                            // one built in OnClickApproveSelectedRows.
                            l_UserData.Add(new Int32[] { l_MeterAnalysis.CurrentReadingKey, l_MeterAnalysis.AddressKey, l_MeterAnalysis.Position, l_MeterAnalysis.RouteKey, (l_MeterAnalysis.ReadingType==ReadingType.Cycle)? l_ReadingReviewSetup.UponCycleReadApproval.HandlerKey : l_ReadingReviewSetup.UponAdditionalReadApproval.HandlerKey, l_MeterAnalysis.ReadingCompKey, (int)l_MeterAnalysis.ReadingType, (int)ConvertStringToExceptionType(l_MeterAnalysis.Exception),l_MeterAnalysis.OldestAccountKey });
                            // Only non-cycle readings can have their address pre-selected for
                            // billing, and only when the setup for that meter type asks for it.
                            if(l_MeterAnalysis.ReadingType != ReadingType.Cycle)
                            {
                                if(l_ReadingReviewSetup.PreSelectAccountForBilling)
                                    l_UserDataForPreSelectAccount.Add(l_MeterAnalysis.AddressKey);
                            }
                            // A single-row approval uses the batch key of the loaded analysis, not
                            // the batch key kept in state that the multi-row approval uses.
                            r_result += l_MeterAnalysis.ApproveReadings(l_MeterAnalysis.BatchKey.WaterMeterReadingBatchKey, true, l_UserData);
                            // Accounts are pre-selected only after the approval succeeds, so a
                            // failed approval never leaves an address marked for billing.
                            if(r_result.IsSuccess)
                                if(l_UserDataForPreSelectAccount.Count>NullDefault.IntDefault)
                                    l_MeterAnalysis.PreSelectAccount(l_UserDataForPreSelectAccount);
                                
                        }

                        r_result += PopulateSelectedTab();

                    }

                }
            }

            if (r_result.IsSuccess)
            {
                // l_iReReadSRKey keeps its default in this method, so this block never runs.
                if (l_iReReadSRKey > NullDefault.IntDefault)
                {
                    IMeterReadingCollection l_MeterReadingCollection = NewComponent(m_METERREADINGSMoniker, CurrentUser) as IMeterReadingCollection;

                    if (l_MeterReadingCollection != null)
                    {
                        ArrayList l_approvedList = (ArrayList)(GetStateValue(m_SVApprovedAddressPositionInUserAction));
                        if (l_approvedList != null && l_approvedList.Count > 0)
                        {
                            r_result += l_MeterReadingCollection.ApproveOrUnapproveMeterReadings(l_approvedList, true);
                            // The list held in state is emptied in place, so the same stored
                            // ArrayList is empty on later postbacks.
                            l_approvedList.Clear();

                            //Refresh the grid after changes made
                            r_result += PopulateSelectedTab(l_SelectedTab, NullDefault.StringDefault);
                        }

                    }
                    else
                    {
                        r_result += new Result(this, CommonResultCodes.Unknown, ResultSeverity.Error, "MeterReading component is null in OnClickApproveMeterReading.");
                    }

                }

            }

            return r_result;
        }





		/// <summary>
        /// Function that undertakes the actual approve for exception or acceptable meter readings on that page.  
		/// </summary><remarks>
		/// 
		/// <para> Revision History </para>
		/// <list type="table">
		///		<listheader>
		///			<term> Version # </term>
		///			<description> Description </description>
		///			<description> Author </description>
		///			<description> Date</description>
		///		</listheader>
		/// 
		///		<item>
		///			<term> Version 8.0.0.0 </term>
		///			<description> Initial Version </description>
		///			<description> </description>
		///			<description> 5/5/05</description>
		///		</item> 
		/// </list>
		/// </remarks>
		/// <returns>Result object, success and failure cases for the operations on that function call</returns>
        public Result OnClickApproveSelectedRows()
        {
            Result r_result = Result.Success;
            Result r_resultApproveFailure = Result.Success;
            List<int[]> l_UserData = new List<int[]>();
            List<int> l_UserDataForPreSelectAccount = new List<int>();
            CurrentSelectedTab l_SelectedTab = CurrentSelectedTab.Exception;
            // The batch key is unboxed straight from state; if it has never been saved this cast
            // throws instead of returning an error result.
            int l_iBatchKey = (int)GetStateValue(m_BatchKey);

            object l_objSelectedTab = GetStateValue(m_SVSelectedTab);
            GridState l_gridState = null;
            if (l_objSelectedTab != null)
            {
                l_SelectedTab = (CurrentSelectedTab)l_objSelectedTab;

                if (l_SelectedTab == CurrentSelectedTab.Exception)
                {
                    l_gridState = (GridState)(base.GetControlValueContaining(m_gdException));
                }
                else if (l_SelectedTab == CurrentSelectedTab.Acceptable)
                {
                    l_gridState = (GridState)(base.GetControlValueContaining(m_gdAcceptable));
                }
            }

            if (l_gridState != null)
            {
                IMeterReadingCollection l_MeterReadingCollection = NewComponent(m_METERREADINGSMoniker, CurrentUser) as IMeterReadingCollection;

                if (l_MeterReadingCollection != null)
                {
                    IMeterReadingCollection l_coll = (IMeterReadingCollection)NewComponent(Welririx.AssetManagement.Water.MeterReadingCollection.Metadata.Moniker, CurrentUser);
                    if (l_coll != null)
                    {

                        // The selected list is keyed by WaterMeterAnalysisKey; the values are not
                        // used here.
                        Hashtable l_selectedRows = l_gridState.GetSelectedList();

                        foreach (System.Collections.DictionaryEntry l_DE in l_selectedRows)
                        {

                            IWaterMeterAnalysis l_MeterAnalysis = ServerApplication.NewComponent<IWaterMeterAnalysis>();

                            l_MeterAnalysis.WaterMeterAnalysisKey = Converter.ConvertToInt32(l_DE.Key);
                            r_result += l_MeterAnalysis.LoadByKey();

                            // The first row that fails to load or is not found stops the whole
                            // loop, so no rows collected so far are approved, because approval
                            // below needs a successful result.
                            if (!r_result.IsSuccess || r_result.IsNoDataFound) { break; }



                            //Only Approve the request 
                            if (l_MeterAnalysis.Approve.ToUpper() == "APPROVE")
                            {

                                IReadingReviewSetup l_ReadingReviewSetup = null;
                               

                                string l_strMeterType = NullDefault.StringDefault;
                                if (l_MeterAnalysis.ReadingUnitType != null)
                                {
                                    l_strMeterType = l_MeterAnalysis.ReadingUnitType;
                                }
                                r_result += GetReadingReviewSetupForMeterType(l_strMeterType, out l_ReadingReviewSetup);
                                // Same nine-int layout as in OnClickApproveMeterReading; keep both
                                // in step.
                                l_UserData.Add(new Int32[] { l_MeterAnalysis.CurrentReadingKey, l_MeterAnalysis.AddressKey, l_MeterAnalysis.Position, l_MeterAnalysis.RouteKey, (l_MeterAnalysis.ReadingType==ReadingType.Cycle)? l_ReadingReviewSetup.UponCycleReadApproval.HandlerKey : l_ReadingReviewSetup.UponAdditionalReadApproval.HandlerKey, l_MeterAnalysis.ReadingCompKey, (int)l_MeterAnalysis.ReadingType, (int)ConvertStringToExceptionType(l_MeterAnalysis.Exception),l_MeterAnalysis.OldestAccountKey });
                                if(l_MeterAnalysis.ReadingType != ReadingType.Cycle)
                                {
                                    if(l_ReadingReviewSetup.PreSelectAccountForBilling)
                                        l_UserDataForPreSelectAccount.Add(l_MeterAnalysis.AddressKey);
                                }
                            }
                            else
                            {
                                string l_strOtherActions = l_MeterAnalysis.OtherAction;
                                // Rows whose other action is "CANCEL RE-READ" are counted as
                                // blocked by a pending service request; all other rows that cannot
                                // be approved are counted as having no reading.
                                if (l_strOtherActions.ToUpper().Equals("CANCEL RE-READ"))
                                {
                                    // The counters live in page state so the message can be built
                                    // after the loop; they start from null or from 0 because they
                                    // are reset to the default at the end of every call.
                                    object l_objFailurePendingSR = GetStateValue(m_SVApproveFailureCounterPendingSR);
                                    if (l_objFailurePendingSR != null)
                                    {
                                        int l_iCounter = Converter.CastToInt(l_objFailurePendingSR);
                                        l_iCounter++;
                                        SaveStateValue(m_SVApproveFailureCounterPendingSR, l_iCounter);
                                    }
                                    else
                                    {
                                        SaveStateValue(m_SVApproveFailureCounterPendingSR, 1);
                                    }
                                    
                                }
                                else
                                {

                                    object l_objFailureNoRead = GetStateValue(m_SVApproveFailureCounterNoRead);
                                    if (l_objFailureNoRead != null)
                                    {
                                        int l_iCounter = Converter.CastToInt(l_objFailureNoRead);
                                        l_iCounter++;
                                        SaveStateValue(m_SVApproveFailureCounterNoRead, l_iCounter);
                                    }
                                    else
                                    {
                                        SaveStateValue(m_SVApproveFailureCounterNoRead, 1);
                                    }
                                    
                                    
                                   
                                }
                            }
                        }

                        if (r_result.IsSuccess)
                            if (l_UserData.Count > 0)
                            {
                                IWaterMeterAnalysis l_MeterAnalysis = ServerApplication.NewComponent<IWaterMeterAnalysis>();
                                // All collected rows go through one ApproveReadings call with the
                                // batch key from state, so either the whole set is passed or none
                                // of it is.
                                r_result += l_MeterAnalysis.ApproveReadings(l_iBatchKey, true, l_UserData);
                                if (r_result.IsSuccess)
                                    if (l_UserDataForPreSelectAccount.Count > NullDefault.IntDefault)
                                        l_MeterAnalysis.PreSelectAccount(l_UserDataForPreSelectAccount);
                            }
                        
                        // The grid is refreshed only after a successful approval, so on failure
                        // the user still sees the rows they selected.
                        if(r_result.IsSuccess)
                            PopulateSelectedTab();


                        //Show message Box for readings which cannot be approved
                        object l_objFailureCounterNoRead = GetStateValue(m_SVApproveFailureCounterNoRead);
                        object l_objFailureCounterPendingSR = GetStateValue(m_SVApproveFailureCounterPendingSR);
                        int l_iFailureCounterNoRead = NullDefault.IntDefault;
                        int l_iFailureCounterPendingSR = NullDefault.IntDefault;
                        string l_strMessage = NullDefault.StringDefault;
                        
                        if (l_objFailureCounterNoRead != null)
                        {
                            l_iFailureCounterNoRead = Converter.CastToInt(l_objFailureCounterNoRead);
                            if (l_iFailureCounterNoRead > NullDefault.IntDefault)
                            {
                                if (l_SelectedTab == CurrentSelectedTab.Exception)
                                {
                                    // The number comes first and the localized text follows, e.g.
                                    // 3 rows give "3" plus the "ExceptionNoReading" text.
                                    l_strMessage = l_iFailureCounterNoRead + ServerApplication.Strings.LoadLocalString("ExceptionNoReading", this);
                                }
                                else if (l_SelectedTab == CurrentSelectedTab.Acceptable)
                                {
                                    l_strMessage = l_iFailureCounterNoRead + ServerApplication.Strings.LoadLocalString("AcceptableNoReading", this);
                                }
                            }
                        }



                        if (l_objFailureCounterPendingSR != null)
                        {
                            l_iFailureCounterPendingSR = Converter.CastToInt(l_objFailureCounterPendingSR);
                            if (l_iFailureCounterPendingSR > NullDefault.IntDefault)
                            {
                                if (l_SelectedTab == CurrentSelectedTab.Exception)
                                {
                                    // A line break is added only when a no-reading line is already
                                    // in the message, so a message with only pending-request rows
                                    // does not start with a break.
                                    if (l_iFailureCounterNoRead > NullDefault.IntDefault)
                                    {
                                        l_strMessage = l_strMessage + " <br> " + l_iFailureCounterPendingSR + Welririx.Core.ServerApplication.Strings.LoadLocalString("ExceptionPendingSR", this);
                                    }
                                    else
                                    {
                                        l_strMessage = l_strMessage + l_iFailureCounterPendingSR + Welririx.Core.ServerApplication.Strings.LoadLocalString("ExceptionPendingSR", this);
                                    }
                                }
                                else if (l_SelectedTab == CurrentSelectedTab.Acceptable)
                                {
                                    if (l_iFailureCounterNoRead > NullDefault.IntDefault)
                                    {
                                        l_strMessage = l_strMessage + "<br>" + l_iFailureCounterPendingSR + Welririx.Core.ServerApplication.Strings.LoadLocalString("AcceptablePendingSR", this);
                                    }
                                    else
                                    {
                                        l_strMessage = l_strMessage + l_iFailureCounterPendingSR + Welririx.Core.ServerApplication.Strings.LoadLocalString("AcceptablePendingSR", this);
                                    }
                                }
                            }


                        }

                        // The box opens only when at least one counter was above the default and
                        // the tab was Exception or Acceptable; otherwise the message stays as the
                        // default string.
                        if (l_strMessage != NullDefault.StringDefault)
                        {
                            
                            base.OpenMessageBox(l_strMessage);
                        }

                    }
                }
                else
                {
                    r_result += new Result(this, CommonResultCodes.Unknown, ResultSeverity.Error, "MeterReading object is null in OnClickApproveAll");
                }
            }

            // Both counters are reset on every exit, including when no grid state was found, so
            // counts never carry over to the next click.
            SaveStateValue(m_SVApproveFailureCounterNoRead, NullDefault.IntDefault);
            SaveStateValue(m_SVApproveFailureCounterPendingSR, NullDefault.IntDefault);

            r_result += r_resultApproveFailure;
            return r_result;
        }

        /// <summary>
        /// Function that undertakes the clearing the search results of the selected tab on that page. 
        /// </summary><remarks>
        /// 
        /// <para> Revision History </para>
        /// <list type="table">
        ///		<listheader>
        ///			<term> Version # </term>
        ///			<description> Description </description>
        ///			<description> Author </description>
        ///			<description> Date</description>
        ///		</listheader>
        /// 
        ///		<item>
        ///			<term> Version 8.0.0.0 </term>
        ///			<description> Initial Version </description>
        ///			<description> </description>
        ///			<description> 5/5/05</description>
        ///		</item> 
        /// </list>
        /// </remarks>
        /// <returns>Result object, success and failure cases for the operations on that function call</returns>
        public Result OnClickClearAll()
        {
            Result r_result = Result.Success;

            CurrentSelectedTab l_SelectedTab = CurrentSelectedTab.Exception;
            object l_oSelectedTab = GetStateValue(m_SVSelectedTab);

            if (l_oSelectedTab != null)
            {
                l_SelectedTab = (CurrentSelectedTab)l_oSelectedTab;
                GridState l_gridState = null;
                // Only the grid of the current tab has its selections cleared; the other tabs keep
                // theirs. A tab with no case here does nothing and still returns success.
                switch (l_SelectedTab)
                {
                    case CurrentSelectedTab.Exception:
                        l_gridState = (GridState)(GetControlValueContaining(m_gdException));
                        if (l_gridState != null)
                        {
                            r_result += l_gridState.ClearSelections();
                        }
                        else
                        {
                            r_result += new Result(this, CommonResultCodes.UIMethodFailure, ResultSeverity.Error, "Unable to find the GridState OnClickClearAll() ");
                        }
                        break;
                    case CurrentSelectedTab.Acceptable:
                        l_gridState = (GridState)(GetControlValueContaining(m_gdAcceptable));
                        if (l_gridState != null)
                        {
                            r_result += l_gridState.ClearSelections();
                        }
                        else
                        {
                            r_result += new Result(this, CommonResultCodes.UIMethodFailure, ResultSeverity.Error, "Unable to find the GridState OnClickClearAll() ");
                        }
                        break;
                    case CurrentSelectedTab.Approved:
                        l_gridState = (GridState)(GetControlValueContaining(m_gdApproved));
                        if (l_gridState != null)
                        {
                            r_result += l_gridState.ClearSelections();
                        }
                        else
                        {
                            r_result += new Result(this, CommonResultCodes.UIMethodFailure, ResultSeverity.Error, "Unable to find the GridState OnClickClearAll() ");
                        }
                        break;
                    case CurrentSelectedTab.ReaderCode:
                        l_gridState = (GridState)(GetControlValueContaining(m_gdReaderCode));
                        if (l_gridState != null)
                        {
                            r_result += l_gridState.ClearSelections();
                        }
                        else
                        {
                            r_result += new Result(this, CommonResultCodes.UIMethodFailure, ResultSeverity.Error, "Unable to find the GridState OnClickClearAll() ");
                        }

                       
                        break;
                    case CurrentSelectedTab.ProblemCode:
                        l_gridState = (GridState)(GetControlValueContaining(m_gdProblemCode));
                        if (l_gridState != null)
                        {
                            r_result += l_gridState.ClearSelections();
                        }
                        else
                        {
                            r_result += new Result(this, CommonResultCodes.UIMethodFailure, ResultSeverity.Error, "Unable to find the GridState OnClickClearAll() ");
                        }

                        break;
                }
            }
            else
            {
                r_result += new Result(this, CommonResultCodes.Unknown, ResultSeverity.Error, "Failed to retrieve CurrentSelectedTab from state in OnClickClearAll");
            }
            return r_result;
        }

        /// <summary>
        /// Function that undertakes the clearing the search results. 
        /// </summary><remarks>
        /// 
        /// <para> Revision History </para>
        /// <list type="table">
        ///		<listheader>
        ///			<term> Version # </term>
        ///			<description> Description </description>
        ///			<description> Author </description>
        ///			<description> Date</description>
        ///		</listheader>
        /// 
        ///		<item>
        ///			<term> Version 8.0.0.0 </term>
        ///			<description> Initial Version </description>
        ///			<description> </description>
        ///			<description> 5/5/05</description>
        ///		</item> 
        /// </list>
        /// </remarks>
        /// <returns>Result object, success and failure cases for the operations on that function call</returns>
        public Result OnClickClear()
        {
            Result r_result = Result.Success;
            // Asks for a new pager so the grids start again from the first page after the filters
            // are cleared.
            isNewPagerRequired = true;

            object l_objExceptionSearch = GetStateValue(m_SVExceptionDataTable);
            object l_objAcceptableSearch = GetStateValue(m_SVAcceptableDataTable);
            object l_objApprovedSearch = GetStateValue(m_SVApprovedDataTable);
            object l_objReaderCodeSearch = GetStateValue(m_SVReaderCodeDataTable);
            object l_objProblemCodeSearch = GetStateValue(m_SVProblemCodeDataTable);

            // The cached tables are emptied only when all five are in state; if any one is missing
            // none are cleared, but the filters below are still reset.
            if (l_objExceptionSearch != null && l_objAcceptableSearch != null && l_objApprovedSearch != null && l_objReaderCodeSearch != null && l_objProblemCodeSearch != null)
            {
                DataTable l_dTExceptionSearch = (DataTable)l_objExceptionSearch;
                DataTable l_dTAcceptableSearch = (DataTable)l_objAcceptableSearch;
                DataTable l_dTApprovedSearch = (DataTable)l_objApprovedSearch;
                DataTable l_dTReaderCodeSearch = (DataTable)l_objReaderCodeSearch;
                DataTable l_dTProblemCodeSearch = (DataTable)l_objProblemCodeSearch;
                try
                {
                    l_dTExceptionSearch.Rows.Clear();
                    l_dTAcceptableSearch.Rows.Clear();
                    l_dTApprovedSearch.Rows.Clear();
                    l_dTReaderCodeSearch.Rows.Clear();
                    l_dTProblemCodeSearch.Rows.Clear();


                    // AcceptChanges commits the cleared rows so the tables hold no pending
                    // deletions when they are read again.
                    l_dTExceptionSearch.AcceptChanges();
                    l_dTAcceptableSearch.AcceptChanges();
                    l_dTApprovedSearch.AcceptChanges();
                    l_dTReaderCodeSearch.AcceptChanges();
                    l_dTProblemCodeSearch.AcceptChanges();
                }
                catch (Exception ex)
                {
                    r_result += new Result(this, CommonResultCodes.System, ResultSeverity.Error, "Error occurred while initializing Search in ReInitializeSearch", ex);
                }
            }
            this.SetControlValueContaining(m_ebCycle, NullDefault.StringDefault);//Cycle
            this.SetControlValueContaining(m_cbExcludeMeters, NullDefault.BoolDefault);//Exclude Unread,Closed,Non-Radio Meters
            this.SetControlValueContaining(m_cbUpdateStatus, NullDefault.BoolDefault);//Update Exceptions with No Unapproved Readings

            r_result += PopulateRouteDropDown(NullDefault.StringDefault, NullDefault.StringDefault);

            // Route, batch, cycle and compare option all go back to 1 and the exception filter
            // goes back to Standard; the next grid fill reads these values from state.
            SaveStateValue(m_RouteKey, 1);
            SaveStateValue(m_BatchKey, 1);
            SaveStateValue(m_Cycle, 1);
            SaveStateValue(m_CompareOption, 1);
            SaveStateValue(m_ExceptionFilter, ConvertExceptionTypeToString(ReadingReviewExceptionType.Standard));

            CurrentSelectedTab l_SelectedTab = CurrentSelectedTab.Exception;
            object l_objSelectedTab = GetStateValue(m_SVSelectedTab);

            if (l_objSelectedTab != null)
            {
                l_SelectedTab = (CurrentSelectedTab)l_objSelectedTab;
                // Only the tab in view is filled again; other tabs are filled from the cleared
                // tables when they are next opened.
                r_result += PopulateSelectedTab(l_SelectedTab, NullDefault.StringDefault);
            }
            
            return r_result;
        }

        /// <summary>
        /// Function that undertakes the closing the applet. 
        /// </summary><remarks>
        /// 
        /// <para> Revision History </para>
        /// <list type="table">
        ///		<listheader>
        ///			<term> Version # </term>
        ///			<description> Description </description>
        ///			<description> Author </description>
        ///			<description> Date</description>
        ///		</listheader>
        /// 
        ///		<item>
        ///			<term> Version 8.0.0.0 </term>
        ///			<description> Initial Version </description>
        ///			<description> </description>
        ///			<description> 5/5/05</description>
        ///		</item> 
        /// </list>
        /// </remarks>
        /// <returns>Result object, success and failure cases for the operations on that function call</returns>
        public Result OnClickClose()
        {
            Result r_result = Result.Success;
            r_result += CloseView();
            return r_result;
        }

        /// <summary>
        /// Function that undertakes the actual operation of creating a reader code SR for the currently selected row of the reader code grid.  
        /// </summary><remarks>
        /// 
        /// <para> Revision History </para>
        /// <list type="table">
        ///		<listheader>
        ///			<term> Version # </term>
        ///			<description> Description </description>
        ///			<description> Author </description>
        ///			<description> Date</description>
        ///		</listheader>
        /// 
        ///		<item>
        ///			<term> Version 8.0.0.0 </term>
        ///			<description> Initial Version </description>
        ///			<description> </description>
        ///			<description> 23/5/05</description>
        ///		</item> 
        /// </list>
        /// </remarks>
        /// <returns>Result object, success and failure cases for the operations on that function call</returns>
        public Result OnClickCreateReaderCodeSRButton()
        {
            Result r_result = Result.Success;
            GridState l_gridState = GetControlValueContaining(m_gdReaderCode) as GridState;
            if (l_gridState != null)
            {
                Hashtable l_selectedRows = l_gridState.GetSelectedList();
                IWaterMeterAnalysisCollection l_reviewCollection = (IWaterMeterAnalysisCollection)NewComponent(WaterMeterAnalysisCollection.Metadata.Moniker, CurrentUser);
                DBOperativeCollection l_SROperativeCollection = new DBOperativeCollection();
                // One analysis object is used again for every row; each LoadByKey replaces its
                // fields before they are read.
                IWaterMeterAnalysis l_MeterAnalysis = ServerApplication.NewComponent<IWaterMeterAnalysis>();
                if (l_reviewCollection != null && l_SROperativeCollection != null)
                {
                    foreach (System.Collections.DictionaryEntry l_DE in l_selectedRows)
                    {
                        l_MeterAnalysis.WaterMeterAnalysisKey = Converter.CastToInt(l_DE.Key);
                        r_result += l_MeterAnalysis.LoadByKey();
                        // The operative collection is cleared on each row but nothing is ever
                        // added to it in this method.
                        l_SROperativeCollection.Clear();

                        // Once any row fails, the result is no longer a success, so no later rows
                        // create requests, though they are still loaded.
                        if (r_result.IsSuccess && !r_result.IsNoDataFound)
                        {
                            string l_strSerReq = l_MeterAnalysis.SerReq;

                            if (l_strSerReq.ToUpper().Equals("CREATE"))
                            {
                                // A request is created only when the reader-code search table is
                                // still in page state; after a session loss the rows are skipped
                                // with no error.
                                object l_objReaderCodeSearch = GetStateValue(m_SVReaderCodeDataTable);

                                if (l_objReaderCodeSearch != null)
                                {
                                    try
                                    {
                                        r_result += l_MeterAnalysis.AddReaderCodeServiceRequest();
                                    }
                                    catch (Exception ex)
                                    {
                                        r_result += new Result(this, CommonResultCodes.System, ResultSeverity.Error, "", ex);
                                    }

                                }
                            }
                        }

                    }
                }
            
                    // On failure the message joins the localized failure text with the joined
                    // result description; the grid is refreshed in either case.
                    if (!r_result.IsSuccess)
                    {
                        r_result += OpenMessageBox(ServerApplication.Strings.LoadLocalString("UnsuccessfullSR", this) + " <br> " + r_result.Description);
                    }
                    r_result += PopulateSelectedTab();
                
            }

            return r_result;
        }

        /// <summary>
        /// Function that undertakes the actual operation of creating a reader code SR for the particular row that has been selected in the reader code grid.  
        /// </summary><remarks>
        /// 
        /// <para> Revision History </para>
        /// <list type="table">
        ///		<listheader>
        ///			<term> Version # </term>
        ///			<description> Description </description>
        ///			<description> Author </description>
        ///			<description> Date</description>
        ///		</listheader>
        /// 
        ///		<item>
        ///			<term> Version 8.0.0.0 </term>
        ///			<description> Initial Version </description>
        ///			<description> </description>
        ///			<description> 23/5/05</description>
        ///		</item> 
        /// </list>
        /// </remarks>
        /// <returns>Result object, success and failure cases for the operations on that function call</returns>
        public Result OnClickCreateReaderCodeSRLink()
        {
            Result r_result = Result.Success;
            string l_strSourId = VContext.SourceID;
            // The reader code is the text after "lblRCSR" in the id of the clicked control;
            // "lblRCSR" is 7 characters long, so an id ending in "lblRCSR12" gives "12". If the
            // marker is missing, IndexOf returns -1 and the start is 6.
            string l_strReaderCode = l_strSourId.Substring(l_strSourId.IndexOf("lblRCSR")+7, l_strSourId.Length - (l_strSourId.IndexOf("lblRCSR")+7));
            GridState l_gridState = GetControlValueContaining(m_gdReaderCode) as GridState;
            IWaterMeterAnalysis l_WaterMeterAnalysis = ServerApplication.NewComponent<IWaterMeterAnalysis>();
            if (l_gridState != null)
            {
                Hashtable l_selectedRows = l_gridState.GetSelectedList();
                if (l_selectedRows != null)
                {
                    try
                    {
                        foreach (System.Collections.DictionaryEntry l_DE in l_selectedRows)
                        {
                            l_WaterMeterAnalysis.WaterMeterAnalysisKey = Converter.CastToInt(l_DE.Key);
                            r_result += l_WaterMeterAnalysis.LoadByKey();

                            // Across all selected rows, only those whose reader code matches the
                            // clicked link and whose SerReq column reads "CREATE" get a service
                            // request.
                            if (r_result.IsSuccess && !r_result.IsNoDataFound && l_WaterMeterAnalysis.ReaderCode == l_strReaderCode && l_WaterMeterAnalysis.SerReq.ToUpper().Equals("CREATE"))
                            {
                                r_result += l_WaterMeterAnalysis.AddReaderCodeServiceRequest();
                            }


                        }
                    }
                    catch (Exception ex)
                    {
                        r_result += new Result(this, CommonResultCodes.System, ResultSeverity.Error, "", ex);
                    }


                   
                }
                if (!r_result.IsSuccess)
                {
                    r_result += OpenMessageBox(ServerApplication.Strings.LoadLocalString("UnsuccessfullSR", this) + " <br> " + r_result.Description);
                }
                r_result += PopulateSelectedTab();
            }

            return r_result;
        }

        /// <summary>
        /// Function that undertakes the actual operation of creating a work order for the currently selected row of the reader code grid.  
        /// </summary><remarks>
        /// 
        /// <para> Revision History </para>
        /// <list type="table">
        ///		<listheader>
        ///			<term> Version # </term>
        ///			<description> Description </description>
        ///			<description> Author </description>
        ///			<description> Date</description>
        ///		</listheader>
        /// 
        ///		<item>
        ///			<term> Version 8.0.0.0 </term>
        ///			<description> Initial Version </description>
        ///			<description> </description>
        ///			<description> 23/5/05</description>
        ///		</item> 
        /// </list>
        /// </remarks>
        /// <returns>Result object, success and failure cases for the operations on that function call</returns>
        public Result OnClickCreateReaderCodeWOButton()
        {
            Result r_result = Result.Success;
            GridState l_gridState = GetControlValueContaining(m_gdReaderCode) as GridState;
            IWaterMeterAnalysis l_WaterMeterAnalysis = ServerApplication.NewComponent<IWaterMeterAnalysis>();
            
            if (l_gridState != null)
            {



                Hashtable l_selectedRows = l_gridState.GetSelectedList();
                foreach (System.Collections.DictionaryEntry l_DE in l_selectedRows)
                {
                    l_WaterMeterAnalysis.WaterMeterAnalysisKey = Converter.CastToInt(l_DE.Key);
                    r_result += l_WaterMeterAnalysis.LoadByKey();

                    if (r_result.IsSuccess && !r_result.IsNoDataFound)
                    {

                        string l_strWorkOrder = l_WaterMeterAnalysis.WorkOrder;

                        // A work order is created only for rows whose WorkOrder column reads
                        // "CREATE" in any case.
                        if (l_strWorkOrder.ToUpper().Equals("CREATE"))
                        {
                            object l_objReaderCodeSearch = GetStateValue(m_SVReaderCodeDataTable);

                            if (l_objReaderCodeSearch != null)
                            {
                                r_result += l_WaterMeterAnalysis.AddReaderCodeWorkOrderRequest();
                            }
                        }
                    }
                }

                // Unlike the service request button, the grid is refreshed only on success; on
                // failure only the message box is shown.
                if (r_result.IsSuccess)
                {
                    r_result += PopulateSelectedTab();
                }
                else
                {
                    r_result += OpenMessageBox(ServerApplication.Strings.LoadLocalString("UnsuccessfullWO", this) + " <br>" + r_result.Description);
                }
            }
            return r_result;
        }

        /// <summary>
        /// Function that undertakes the actual operation of creating a work order for the particular row that has been selected in the reader code grid.  
        /// </summary><remarks>
        /// 
        /// <para> Revision History </para>
        /// <list type="table">
        ///		<listheader>
        ///			<term> Version # </term>
        ///			<description> Description </description>
        ///			<description> Author </description>
        ///			<description> Date</description>
        ///		</listheader>
        /// 
        ///		<item>
        ///			<term> Version 8.0.0.0 </term>
        ///			<description> Initial Version </description>
        ///			<description> </description>
        ///			<description> 23/5/05</description>
        ///		</item>
        ///		
        ///		<item>
        ///			<term> Version 8.2.0.0 </term>
        ///			<description> WO issue with more than 1 int's</description>
        ///			<description> </description>
        ///			<description> 9/10/05</description>
        ///		</item>
        /// </list>
        /// </remarks>
        /// <returns>Result object, success and failure cases for the operations on that function call</returns>
        public Result OnClickCreateReaderCodeWOLink()
        {
            Result r_result = Result.Success;
            string l_strSourId = VContext.SourceID;
            // Looks for the same "lblRCSR" marker as the service request link, so the work order
            // link control id must also hold that text before the reader code.
            string l_strReaderCode = l_strSourId.Substring(l_strSourId.IndexOf("lblRCSR")+7, l_strSourId.Length-(l_strSourId.IndexOf("lblRCSR")+7));
            GridState l_gridState = GetControlValueContaining(m_gdReaderCode) as GridState;
            IWaterMeterAnalysis l_WaterMeterAnalysis = ServerApplication.NewComponent<IWaterMeterAnalysis>();
            if (l_gridState != null)
            {
                Hashtable l_selectedRows = l_gridState.GetSelectedList();
                if (l_selectedRows != null)
                {
                    try
                    {
                        foreach (System.Collections.DictionaryEntry l_DE in l_selectedRows)
                        {
                            // The loop stops before loading the next row once any earlier row has
                            // failed or was not found.
                            if(!r_result.IsSuccess || r_result.IsNoDataFound) break;
                            l_WaterMeterAnalysis.WaterMeterAnalysisKey = Converter.CastToInt(l_DE.Key);
                            r_result += l_WaterMeterAnalysis.LoadByKey();

                            if (r_result.IsSuccess && !r_result.IsNoDataFound && l_WaterMeterAnalysis.WorkOrder.ToUpper().Equals("CREATE") && l_WaterMeterAnalysis.ReaderCode == l_strReaderCode)
                            {
                                r_result += l_WaterMeterAnalysis.AddReaderCodeWorkOrderRequest();
                            }

                        }


                    }
                    catch (Exception ex)
                    {
                        r_result += new Result(this, CommonResultCodes.System, ResultSeverity.Error, "", ex);
                    }
                    
                }
                if (!r_result.IsSuccess)
                {
                    r_result += OpenMessageBox(ServerApplication.Strings.LoadLocalString("UnsuccessfullWO", this) + " <br>" + r_result.Description);
                }
                r_result += PopulateSelectedTab();
            }
            return r_result;
        }

        /// <summary>
        /// Function that undertakes the opening of the current usage details details applet.  
        /// </summary><remarks>
        /// 
        /// <para> Revision History </para>
        /// <list type="table">
        ///		<listheader>
        ///			<term> Version # </term>
        ///			<description> Description </description>
        ///			<description> Author </description>
        ///			<description> Date</description>
        ///		</listheader>
        /// 
        ///		<item>
        ///			<term> Version 8.0.0.0 </term>
        ///			<description> Initial Version </description>
        ///			<description> </description>
        ///			<description> 5/5/05</description>
        ///		</item> 
        /// </list>
        /// </remarks>
        /// <returns>Result object, success and failure cases for the operations on that function call</returns>
        public Result OnClickCurrentUsage(params Object[] p_objReadingKeys)
        {
            Result r_result = Result.Success;
            // The last argument picks the view: true for current usage, false for compare usage,
            // for the same reading key.
            r_result += CallChildApplet(m_USAGEREADINGSDETAILApplet, null, p_objReadingKeys[0], true);
            return r_result;
        }

        /// <summary>
        /// Function that undertakes the opening of the current usage details details applet.  
        /// </summary><remarks>
        /// 
        /// <para> Revision History </para>
        /// <list type="table">
        ///		<listheader>
        ///			<term> Version # </term>
        ///			<description> Description </description>
        ///			<description> Author </description>
        ///			<description> Date</description>
        ///		</listheader>
        /// 
        ///		<item>
        ///			<term> Version 8.0.0.0 </term>
        ///			<description> Initial Version </description>
        ///			<description> </description>
        ///			<description> 5/5/05</description>
        ///		</item> 
        /// </list>
        /// </remarks>
        /// <returns>Result object, success and failure cases for the operations on that function call</returns>
        public Result OnClickCompareUsage(params Object[] p_objReadingKeys)
        {
            Result r_result = Result.Success;
            r_result += CallChildApplet(m_USAGEREADINGSDETAILApplet, null, p_objReadingKeys[0], false);
            return r_result;
        }

        /// <summary>
        /// Function that undertakes the opening of the current meter reading details applet.  
        /// </summary><remarks>
        /// 
        /// <para> Revision History </para>
        /// <list type="table">
        ///		<listheader>
        ///			<term> Version # </term>
        ///			<description> Description </description>
        ///			<description> Author </description>
        ///			<description> Date</description>
        ///		</listheader>
        /// 
        ///		<item>
        ///			<term> Version 8.0.0.0 </term>
        ///			<description> Initial Version </description>
        ///			<description> </description>
        ///			<description> 5/5/05</description>
        ///		</item> 
        /// </list>
        /// </remarks>
        /// <returns>Result object, success and failure cases for the operations on that function call</returns>
        public Result OnClickMeterReading(params Object[] p_objReadingKeys)
        {
            Result r_result = Result.Success;
           
            // The detail applet gets the default value in the first key slot and the clicked
            // reading key in the second.
            r_result += CallChildApplet(m_METERREADINGSDETAILApplet, null, NullDefault.IntDefault, Converter.CastToInt(p_objReadingKeys[0]));
            return r_result;
        }

		/// <summary>
        /// Function that undertakes action for selected rows of the exception grid according to the default action of the each meter. 
		/// </summary><remarks>
		/// 
		/// <para> Revision History </para>
		/// <list type="table">
		///		<listheader>
		///			<term> Version # </term>
		///			<description> Description </description>
		///			<description> Author </description>
		///			<description> Date</description>
		///		</listheader>
		/// 
		///		<item>
		///			<term> Version 8.0.0.0 </term>
		///			<description> Initial Version </description>
		///			<description> </description>
		///			<description> 5/5/05</description>
		///		</item> 
		/// </list>
		/// </remarks>
		/// <returns>Result object, success and failure cases for the operations on that function call</returns>
        public Result OnClickDefaultActionButton()
        {
            return processEstimateOrRereadAction(ActionButton.All);
        }

        /// <summary>
        /// Function that undertakes actions on a selected meter. 
        /// </summary><remarks>
        /// 
        /// <para> Revision History </para>
        /// <list type="table">
        ///		<listheader>
        ///			<term> Version # </term>
        ///			<description> Description </description>
        ///			<description> Author </description>
        ///			<description> Date</description>
        ///		</listheader>
        /// 
        ///		<item>
        ///			<term> Version 8.0.0.0 </term>
        ///			<description> Initial Version </description>
        ///			<description> </description>
        ///			<description> 5/5/05</description>
        ///		</item> 
        /// </list>
        /// </remarks>
        /// <returns>Result object, success and failure cases for the operations on that function call</returns>
        private Result processEstimateOrRereadAction(ActionButton actionbutton)
        {
            Result r_result = Result.Success;
            bool l_bPopup = false;
            
            IWaterMeterAnalysisCollection l_MeterCollectionForEstNRReReadOrEst = ServerApplication.NewComponent<IWaterMeterAnalysisCollection>();
            // The Exception grid is only a starting value; GetGridStateInCurrentSelectedTab may
            // replace it with the grid of the tab in view, and its result decides whether to go
            // on.
            GridState l_gridState = GetControlValueContaining(m_gdException) as GridState;
            r_result+=GetGridStateInCurrentSelectedTab(ref l_gridState);
            
            if (r_result.IsSuccess)
            {
                Hashtable l_selectedRows = l_gridState.GetSelectedList();
                foreach (System.Collections.DictionaryEntry l_DE in l_selectedRows)
                {
                    IWaterMeterAnalysis l_MeterAnalysis = ServerApplication.NewComponent<IWaterMeterAnalysis>();

                    l_MeterAnalysis.WaterMeterAnalysisKey = Converter.ConvertToInt32(l_DE.Key);
                    r_result += l_MeterAnalysis.LoadByKey();
                    if (!r_result.IsSuccess || r_result.IsNoDataFound) {break;}
                    string l_defAction = l_MeterAnalysis.DefaultAction;
                    int l_iCurrReadingKey = l_MeterAnalysis.CurrentReadingKey;
                   
                    // Each row is added to the collection before the estimate check, so the row
                    // that opens the pop-up is already in the collection too.
                    r_result += l_MeterCollectionForEstNRReReadOrEst.Add(l_MeterAnalysis);
                    // An estimate is needed when the meter's default action is "ESTIMATE" or the
                    // Estimate button was pressed; with no current reading there is no date to
                    // estimate from, so a date has to be asked for.
                    if (l_defAction.ToUpper().Equals("ESTIMATE") || actionbutton == ActionButton.Estimate)
                    {
                        if (l_iCurrReadingKey == NullDefault.IntDefault)
                        {
                            l_bPopup = true;
                            // The first row needing a date stops the loop, so later selected rows
                            // are not loaded here; the saved grid state lets the pop-up handler
                            // work through the full selection again.
                            break;
                        }
                    }
                }
               
                if (l_bPopup == true)
                {
                    // The pop-up runs as a separate page, so the flag, grid state and action are
                    // saved in state for the postback that comes after the date is entered;
                    // nothing is estimated or re-read in this call.
                    r_result += OpenModalWindow(base.PagePath + m_EstimatedReadingDatePageUrl, 400, 286, "Estimated Reading Date");
                    SaveStateValue(m_SVIsCalledFromPopup, true);
                    SaveStateValue(m_SVSelectedReadingGridState, l_gridState);
					
                    SaveStateValue(m_SVActionEnum, actionbutton);
                }
                else
                {
                    // With no date needed, all collected rows are processed at once with the
                    // chosen action.
                    r_result += ReReadOrEstimateSelectedRows(l_MeterCollectionForEstNRReReadOrEst, actionbutton);
                }
                
            }

            return r_result;
        }
    }


}
