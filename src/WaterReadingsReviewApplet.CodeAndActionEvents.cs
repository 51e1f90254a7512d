using System;
using System.Collections;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Business;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;


namespace Welririx.MeterManagement.Water
{
	public partial class WaterReadingsReviewApplet : Welririx.UI.Web.VisualApplet
	{

		#region OnClickDefaultActionLink

		/// <summary>
		/// This method is used to execute default action i.e., 
		/// estimate reading or allow reread depending upon the field value.
		/// </summary>
		/// <param name="p_objKeyColumn"> array of Meter Analysis Keys </param>
		/// <returns>Welririx Result</returns>
		public Result OnClickDefaultActionLink(params object[] p_objKeyColumn)
		{

			Result oResult = Result.Success;
			GridState oGridState = this.GetControlValueContaining(m_gdException) as GridState;
			int nFailureCount = NullDefault.IntDefault;

			if (oResult.IsSuccess == true)
			{
				try
				{
					// Check if input parameters are available.
					if (p_objKeyColumn != null)
					{

						//create new instance of WaterMeterAnalysis component
						IWaterMeterAnalysis oWMA = (IWaterMeterAnalysis)NewComponent(
							"Welririx.MeterManagement.Water.WaterMeterAnalysis",
							CurrentUser);
						// retrieve batch key from state object
						int nBatchKey = (int)this.GetStateValue(m_BatchKey);

						if (oResult.IsSuccess == true)
						{
							//Select the current analysis 
							oWMA.WaterMeterAnalysisKey = Converter.CastToInt(p_objKeyColumn[0]);
							oResult = oWMA.LoadByKey();

							if (oResult.IsSuccess && (oResult.IsNoDataFound == false))
							{
								String strDefautAction = NullDefault.StringDefault;
								//if the DefAction equals Estimate, 
								//check the current reading is empty
								strDefautAction = oWMA.DefaultAction;
								if (strDefautAction.ToUpper().Equals("ESTIMATE"))
								{
									// A current reading equal to the integer default cast to
									// double means there is no reading. In that case the user is
									// asked for an estimate date instead of estimating at once.
									if (oWMA.CurrentReading.Equals((double)NullDefault.IntDefault))
									{

										// The popup's OK handler resumes the estimate. It depends
										// on the key, the popup flag and the grid state that are
										// saved next, so these three values must stay in step with
										// the popup.
										oResult += this.OpenModalWindow(this.PagePath + m_EstimatedReadingDatePageUrl, 400, 286, "Estimated Reading Date");
										this.SaveStateValue(m_SVKeyColumn, p_objKeyColumn[0]);
										this.SaveStateValue(m_SVIsCalledFromPopup, true);
										this.SaveStateValue(m_SVSelectedReadingGridState, oGridState);
									}
									else
									{
										// A default date marks the estimate as having no date
										// chosen by the user.
										this.SaveStateValue(m_SVEstimatedReadingDate, NullDefault.DateTimeDefault);
										oResult += this.EstimateReading(oWMA);
									}
								}
								// if Default action is Reread
								else if (strDefautAction.ToUpper().Equals("RE-READ"))
								{
									int nReReadFailureCount = NullDefault.IntDefault;

									// if the ReRead is empty 
									// Meter is not empty
									if (oWMA.ReRead == NullDefault.StringDefault &&
										(oWMA.CurrentMeterId != NullDefault.StringDefault))
									{
										oResult += AddReReadRequest(oWMA, out nReReadFailureCount);
									}
									else
									{
										object oReReadFailureCount = this.GetStateValue(m_SVReReadFailureCounter);

										if (oReReadFailureCount != null)
										{
											// The counter persists in state across clicks, so
											// repeated blocked re-reads accumulate.
											nFailureCount = Converter.CastToInt(oReReadFailureCount);
											nFailureCount = nFailureCount + 1;
											this.SaveStateValue(m_SVReReadFailureCounter, nFailureCount);
										}
										else
										{
											this.SaveStateValue(m_SVReReadFailureCounter, 1);
										}
									}
								}
								// The failure notice appears when the action failed, or when a
								// re-read counter that was already in state has just been raised.
								// The first blocked re-read only writes 1 to state and does not
								// raise nFailureCount, so no notice shows for it.
								if (oResult.IsSuccess == false || (nFailureCount > NullDefault.IntDefault))
								{
									if (strDefautAction.ToUpper().Equals("ESTIMATE"))
									{
										// The failed result is replaced with Success, so the
										// caller sees only the notification and not the original
										// error.
										oResult = Result.Success;
										oResult += ShowFailureNotification(ActionButton.Estimate);
									}
									else
									{
										oResult = Result.Success;
										oResult += ShowFailureNotification(ActionButton.ReRead);
									}
								}
							}
							// The tab is refreshed whenever the analysis loaded, even after a
							// failure notice.
							oResult += this.PopulateSelectedTab();
						}
					}
				}
				catch (Exception oExp)
				{
					oResult += new Result(this,
						ResultCodesApplet.FAILEDOperation,
						ResultSeverity.Critical,
						"Error occurred while performing DefaultAction",
						oExp);
				}
			}
			return oResult;
		}
		#endregion


		#region OnClickReaderCodeServiceRequestLink
		/// <summary>
		/// This method is invoked when the user clicks on 'Create' or 
		/// 'OpenServiceRequestNo' of DefaultServiceRequest grid.
		/// </summary>
		/// <param name="p_objKeyColumn">array of Meter Analysis keys</param>
		public Result OnClickReaderCodeServiceRequestLink(object[] p_objKeyColumn)
		{
			Result oResult = Result.Success;

			IWaterMeterAnalysis oWMA = ServerApplication.NewComponent<IWaterMeterAnalysis>();
			GridState oGridState = this.GetControlValueContaining(m_gdReaderCode) as GridState;

			if (oGridState != null)
			{
				Hashtable oHashSelectedRows = oGridState.GetSelectedList();

				if (oHashSelectedRows != null)
				{
					try
					{
						// Add Service Request
						foreach (DictionaryEntry de in oHashSelectedRows)
						{
							oWMA.WaterMeterAnalysisKey = Converter.CastToInt(de.Key);
							oResult += oWMA.LoadByKey();
							if (oResult.IsSuccess && (oResult.IsNoDataFound == false))
							{
								if (oWMA.SerReq.ToUpper().Equals("CREATE"))
								{
									// Each row set to Create gets its own request, and the tab is
									// refreshed after every one.
									oResult += oWMA.AddReaderCodeServiceRequest();
									oResult += this.PopulateSelectedTab();
								}
								// Test if the SR Number is not empty if so open in a new window
								else if (!(oWMA.SerReq.Equals(NullDefault.StringDefault)))
								{
									// Splitting for the C/E/E SR entered in DB as '111223 (C/E/E)'
									string[] aSplitSR = oWMA.SerReq.Split(' ');
									// Only the text before the first space is used as the number.
									// For example, "111223 (C/E/E)" gives 111223.
									int nSR = Converter.CastToInt(aSplitSR[0]);
									// The reading key is saved so that SRViewerDelegate can re-run
									// the analysis for this reading when the viewer closes.
									this.SaveStateValue(m_CurrentReadingKey, oWMA.CurrentReadingKey);
									oResult += this.CallChildApplet("Welririx.CRM.SRInfoViewerChildApplet",
										new EventDelegate(this.SRViewerDelegate),
										nSR);
									// Only the first existing request is opened. The remaining
									// selected rows are not visited after that.
									break;// only selected records only
								}
							}
						}
					}
					catch (Exception oExp)
					{
						oResult += new Result(this,
							ResultCodesApplet.FAILEDOperation,
							ResultSeverity.Critical,
							"Error occurred while performing DefaultServiceRequest.",
							oExp);
					}
				}
			}
			return oResult;
		}
		#endregion


		#region OnClickReaderCodeWOLink
		public Result OnClickReaderCodeWOLink(object[] p_objKeyColumn)
		{
			Result oResult = Result.Success;
			GridState oGridState = this.GetControlValueContaining(m_gdReaderCode) as GridState;
			IWaterMeterAnalysis oWMA = ServerApplication.NewComponent<IWaterMeterAnalysis>();

			if (oGridState != null)
			{
				Hashtable oHashSelectedRows = oGridState.GetSelectedList();
				if (oHashSelectedRows != null)
				{
					try
					{
						// Add Work Order
						foreach (DictionaryEntry de in oHashSelectedRows)
						{
							oWMA.WaterMeterAnalysisKey = Converter.CastToInt(de.Key);
							oResult += oWMA.LoadByKey();

							if ((oResult.IsNoDataFound == false) && (oResult.IsSuccess == true))
							{
								if (oWMA.WorkOrder.ToUpper().Equals("CREATE"))
								{
									oResult += oWMA.AddReaderCodeWorkOrderRequest();
									oResult += this.PopulateSelectedTab();
								}
								// Test if the WO Number is not empty if so open in a new window
								else if (!(oWMA.WorkOrder.Equals(NullDefault.StringDefault)))
								{
									// Splitting for the C/E/E WO entered in DB as '111223 (C/E/E)'
									string[] aSplitWO = oWMA.WorkOrder.Split(' ');
									// The number is the token before the first space. For example,
									// "111223 (C/E/E)" gives 111223.
									int nWO = Converter.CastToInt(aSplitWO[0]);
									this.SaveStateValue(m_CurrentReadingKey, oWMA.CurrentReadingKey);
									oResult += this.CallChildApplet("Welririx.WorkManagement.WorkOrderViewerApplet",
										new EventDelegate(this.SRViewerDelegate),
										nWO);
									
									// Only one work order viewer is opened per click.
									break; //only selected results
								}
							}
						}
					}
					catch (Exception oExp)
					{
						oResult += new Result(this,
							ResultCodesApplet.FAILEDOperation,
							ResultSeverity.Critical,
							"Error occurred while performing DefaultServiceRequest.",
							oExp);
					}
				}
			}
			return oResult;
		}
		# endregion
	
		/// <summary>
		/// This method is invoked by the SR and WO viewer delegates to update the view
		/// </summary>
	   	private Result RunAnalysisToUpdateSRWOStatus(DBOperativeCollection oWhere)
		{

			Result oResult = Result.Success;
			ArrayList oRowKeyArray = new ArrayList();

			IWaterMeterAnalysisCollection oIWMAColl = (IWaterMeterAnalysisCollection)NewComponent(
				"Welririx.MeterManagement.Water.WaterMeterAnalysisCollection",
				CurrentUser);

			
 			if (oIWMAColl != null && oWhere !=null && oRowKeyArray != null)
 			{
				oResult = oIWMAColl.Load(oWhere);

				if (oResult.IsSuccess == true && oResult.IsNoDataFound == false)
				{
					// add key columns of retrieved data to the arraylist
					foreach (IWaterMeterAnalysis oWMA in oIWMAColl)
					{
						// The keys are captured before the re-run, so the delete step removes
						// exactly the rows that existed beforehand.
						oRowKeyArray.Add(oWMA.WaterMeterAnalysisKey);
					}

					//running Analysis to update the status 
					var analysisPerMeterPosition = from p in oIWMAColl.Cast<IWaterMeterAnalysis>()
						group    p by new
						{
							p.BatchKey.WaterMeterReadingBatchKey,
							p.AddressKey,
							p.Position
						}
						into g
						select g.First();

					var uniqueWMAList = analysisPerMeterPosition.ToList();


					foreach (IWaterMeterAnalysis wma in uniqueWMAList)
					{
						// The loop stops at the first failed run, and in that case no rows are
						// deleted.
						oResult += wma.RunSingleMeter(wma.BatchKey, wma);

						if (oResult.IsSuccess == false)
							break;
					}

					if (oResult.IsSuccess == true)
					{

						IWaterMeterAnalysis oWMA = (IWaterMeterAnalysis)NewComponent(
							"Welririx.MeterManagement.Water.WaterMeterAnalysis", 
							CurrentUser);

						if (oWMA !=null)
						{

							// Delete all the rows that were evaluated currently 
							foreach (int nRowKey in oRowKeyArray)
							{
								// One component is reused for every delete, so it is cleared
								// before each load to avoid carrying over fields.
								oWMA.Clear();
								oWMA.WaterMeterAnalysisKey = nRowKey;
								oResult = oWMA.LoadByKey();

								// Deleting stops at the first row that fails to load or no longer
								// exists.
								if (oResult.IsSuccess == false || oResult.IsNoDataFound == true)
									break;
								// Delete all the rows whose keys are stored in the
								// data array list, 
								oResult = oWMA.Delete();

								if (oResult.IsSuccess == false)
									break;
							} // for
						}// if check for new instance of IWMA
					} // reanalysis success

					if (oResult.IsSuccess)
					{
						// The pager is rebuilt because the set of rows has changed.
						this.isNewPagerRequired = true;
						PopulateSelectedTab();
					}
				} // end of check loading of IWMAColl
 			} // if check on the objects

			return oResult;
		}
		
		#region Delegates to the SR and WO creation

		/// <summary>
		/// This method is invoked on closing of the Window 
		/// opened for Creating the Service request. 
		/// </summary>
		/// <param name="keys">array of keys, in this case it is SR Key</param>
		public Result SRViewerDelegate(params object[] keys)
		{
			Result oResult = Result.Success;
			int nCurrentReadingKey = Converter.ConvertToInt32(this.GetStateValue(m_CurrentReadingKey));

			// Nothing is re-run unless the stored key is greater than 1.
			if (nCurrentReadingKey > 1)
			{
				DBOperativeCollection oWhere = new DBOperativeCollection();

				oWhere.Add(new
					IDOperativeByCommonID("MeterManagement.Water",
					"WaterMeterAnalysis." + "CurrentReadingKey" ,
					ComparisonOperator.EqualsTo,
					nCurrentReadingKey));

				oResult = RunAnalysisToUpdateSRWOStatus(oWhere);
			}
			return oResult;
		}

		public Result ReReadSRViewerDelegate(params object[] keys)
		{
			Result oResult = Result.Success;
			// This slot holds the SR number saved by OnZoomSRViewer, not a reading key. The filter
			// below therefore matches ReReadServiceRequestNo.
			int nSRNo = Converter.ConvertToInt32(this.GetStateValue(m_CurrentReadingKey));
			
			if (nSRNo > 1)
			{
				DBOperativeCollection oWhere = new DBOperativeCollection();
				oWhere.Add(new
					IDOperativeByCommonID("MeterManagement.Water",
					"WaterMeterAnalysis." + "ReReadServiceRequestNo" ,
					ComparisonOperator.EqualsTo,
					nSRNo));

				oResult = RunAnalysisToUpdateSRWOStatus(oWhere);
			}
		   return oResult;
	    }// ReReadSRViewerDelegate

		/// <summary>
		/// On Zoom SRViewer
		/// </summary>
		/// <param name="keys">array of keys, in this case it is SR Key</param>
		public Result OnZoomSRViewer(params object[] keys)
		{
			Result oResult = Result.Success;

			// check to confirm that keys have not missed anything
			if (keys.Length > 0)
			{
				int nSRNo = Converter.ConvertToInt32(keys[0]); 
				// The SR number is stored in the reading-key slot so that ReReadSRViewerDelegate
				// can read it when the viewer closes.
				this.SaveStateValue(m_CurrentReadingKey, nSRNo);
				oResult += this.CallChildApplet("Welririx.CRM.SRInfoViewerChildApplet",
					new EventDelegate(this.ReReadSRViewerDelegate),
					nSRNo);
			}
			return oResult;
		}
		#endregion

		public Result OnClickProblemCodeServiceRequestLink(object[] p_objKeyColumn)
		{
			Result oResult = Result.Success;
			try
			{
				// Only the first key is used, so the array must hold at least one element.
				int nKey = Converter.CastToInt(p_objKeyColumn[0]);
				IWaterMeterAnalysis oWMA = ServerApplication.NewComponent<IWaterMeterAnalysis>();
				oWMA.WaterMeterAnalysisKey = nKey;
				oResult += oWMA.LoadByKey();
				if (oResult.IsSuccess && (oResult.IsNoDataFound == false))
				{
					// Test if SR Number is set to Create hence creating a new SR
					if (oWMA.SerReq.ToUpper().Equals("CREATE"))
					{
						oResult += oWMA.AddProblemCodeServiceRequest();
						this.PopulateSelectedTab();
					}
						// Test if the SR Number is not empty if so open in a new window
					else if (!(oWMA.SerReq.Equals(NullDefault.StringDefault)))
					{
						// Splitting for the C/E/E SR entered in DB as '111223 (C/E/E)'
						string[] aSplitSR = oWMA.SerReq.Split(' ');
						int nSR = Converter.CastToInt(aSplitSR[0]);

						this.SaveStateValue(m_CurrentReadingKey, oWMA.CurrentReadingKey);

						oResult += this.CallChildApplet("Welririx.CRM.SRInfoViewerChildApplet",
							new EventDelegate(this.SRViewerDelegate),
							nSR);
					}
				}
			}
			catch (Exception oExp)
			{
				oResult += new Result(this,
					ResultCodesApplet.FAILEDOperation,
					ResultSeverity.Critical,
					"Error occurred while performing DefaultServiceRequest.",
					oExp);
			}
			return oResult;
		}

		public Result OnClickProblemCodeWOLink(object[] p_objKeyColumn)
		{
			Result oResult = Result.Success;
			try
			{
				int nKey = Converter.CastToInt(p_objKeyColumn[0]);
				IWaterMeterAnalysis oWMA = ServerApplication.NewComponent<IWaterMeterAnalysis>();
				oWMA.WaterMeterAnalysisKey = nKey;
				oResult += oWMA.LoadByKey();
				if (oResult.IsSuccess && (oResult.IsNoDataFound == false))
				{
					// Test if WO Number is set to Create hence creating a new WO
					if (oWMA.WorkOrder.ToUpper().Equals("CREATE"))
					{
						oResult += oWMA.AddProblemCodeWorkOrderRequest();
						oResult += this.PopulateSelectedTab();
					}
						// Test if the WO Number is not empty if so open in a new window
					else if (!(oWMA.WorkOrder.Equals(NullDefault.StringDefault)))
					{
						// Splitting for the C/E/E WO entered in DB as '111223 (C/E/E)'
						string[] aSplitWO = oWMA.WorkOrder.Split(' ');
						int nWO = Converter.CastToInt(aSplitWO[0]);
						this.SaveStateValue(m_CurrentReadingKey, oWMA.CurrentReadingKey);
						oResult += this.CallChildApplet("Welririx.WorkManagement.WorkOrderViewerApplet",
							new EventDelegate(this.SRViewerDelegate),
							nWO);
					}
				}
			}
			catch (Exception oExp)
			{
				oResult += new Result(this,
					ResultCodesApplet.FAILEDOperation,
					ResultSeverity.Critical,
					"Error occurred while creating Workorder.",
					oExp);
			}
			return oResult;
		}

		/// <summary>
		/// This method is used to create service request of problem 
		/// code lists can be performed on multiple rows.
		/// </summary>
		public Result OnClickCreateProblemCodeSRButton()
		{
			Result oResult = Result.Success;
			GridState oGridState = this.GetControlValueContaining(m_gdProblemCode) as GridState;

			if (oGridState != null)
			{
				IWaterMeterAnalysisCollection oWMAColl;
				// Loads the analysis rows behind the grid's current state into oWMAColl.
				oResult = GetAnalysisCollectionFromGridState(oGridState, out oWMAColl);
				ArrayList arrSR = new ArrayList();

				if (oWMAColl != null && oResult.IsSuccess)
				{
					foreach(IWaterMeterAnalysis oWMA in oWMAColl)
					{
						// Rows are deduplicated by address and position, with a key such as
						// "12_3". Only the first row for each meter position can create a request.
						string strAddKey =  oWMA.AddressKey.ToString();
						string strPosNo = oWMA.Position.ToString();

						if(!arrSR.Contains(strAddKey + "_" + strPosNo))
						{
							arrSR.Add(strAddKey + "_" + strPosNo);
							string strSerReq = oWMA.SerReq;

							if (strSerReq.ToUpper().Equals("CREATE"))
							{

								// Requests are created only when the problem code table has been
								// stored in state.
								object oProblemCodeTable = this.GetStateValue(m_SVProblemCodeDataTable);
		
								if(oProblemCodeTable != null)
								{					
									try
									{
										oResult += oWMA.AddProblemCodeServiceRequest();
									}
									catch (Exception oExp)
									{
										// Exceptions are folded into the result so the loop
										// continues with the next meter position.
										oResult += new Result(this,
											ResultCodesApplet.FAILEDOperation,
											ResultSeverity.Critical,
											"",
											oExp);
									}
								}
							}
						}
					}
				}
				
				// Failures are reported in one message box that carries the accumulated
				// description. The tab is refreshed afterwards in all cases.
				if (!oResult.IsSuccess)
				{
					oResult += this.OpenMessageBox(
						ServerApplication.Strings.LoadLocalString("UnsuccessfullSR", this) + " <br> " 
						+ oResult.Description);
				}
			
				// Update state (estimated only states)
				oResult += this.PopulateSelectedTab();
			}
			return oResult;
		}


		/// <summary>
		/// This Method is used to create service requests for the selected
		/// rows of the clicked problem code in the Problem code tab.
		/// </summary>
		public Result OnClickCreateProblemCodeSRLink()
		{
			Result oResult = Result.Success;
			string strID=VContext.SourceID;
			// The problem code is the part of the clicked control's ID after "lblSR". Adding 5
			// skips that prefix, so an ID ending "lblSRP01" gives "P01".
			int index=strID.IndexOf("lblSR")+5;
			int length=strID.Length-index;
			string strProCode= strID.Substring(index,length);
			GridState oGridState =this.GetControlValueContaining(m_gdProblemCode) as GridState;
			IWaterMeterAnalysis oWMA=ServerApplication.NewComponent<IWaterMeterAnalysis>();
			
			if (oGridState!= null)
			{
				// get selected keyColumn values from the grid
				Hashtable oHashSelectedRows = oGridState.GetSelectedList();

				if (oHashSelectedRows != null)
				{
					try
					{
						// set key for SR and load with key col
						// Error check exists in load
						foreach (DictionaryEntry de in oHashSelectedRows)
						{
							oWMA.WaterMeterAnalysisKey = Converter.CastToInt(de.Key);
							oResult += oWMA.LoadByKey();

							// Only selected rows whose problem code matches the clicked label are
							// processed.
							if (oResult.IsSuccess && (oResult.IsNoDataFound == false) &&
								oWMA.ProblemCode==strProCode)
							{
								// Test if condition on SR is set to "Create" hence creating an SR
								if (oWMA.SerReq.ToUpper().Equals("CREATE"))
								{
									oResult += oWMA.AddProblemCodeServiceRequest();
								}
							}
						}
					}
					catch (Exception oExp)
					{
						oResult += new Result(this,
							ResultCodesApplet.FAILEDOperation,
							ResultSeverity.Critical,
							"",
							oExp);
					}
				}
				if (!oResult.IsSuccess)
				{
					oResult += this.OpenMessageBox(
						ServerApplication.Strings.LoadLocalString("UnsuccessfullSR", this)+" <br> "
						+oResult.Description);
				}
				// Update state (estimated only states)
				oResult +=PopulateSelectedTab();

			}
			return oResult;
		}

		/// <summary>
		/// This method is used to create WO of problem
		/// code lists can be performed on all rows.
		/// </summary>
		public Result OnClickCreateProblemCodeWOButton()
		{
			Result oResult = Result.Success;
			GridState oGridState = this.GetControlValueContaining(m_gdProblemCode) as GridState;

			if (oGridState != null)
			{
				IWaterMeterAnalysisCollection oWMAColl;
				oResult = GetAnalysisCollectionFromGridState(oGridState, out oWMAColl);

				if (oResult.IsSuccess && oWMAColl != null)
				{
					ArrayList arrWO = new ArrayList();

					foreach(IWaterMeterAnalysis oWMA in oWMAColl)
					{
						// Rows are deduplicated on address and position, as in the SR button, so
						// one work order is made per meter position.
						string strAddKey =  oWMA.AddressKey.ToString();
						string strPosNo = oWMA.Position.ToString();
						// This value is read but not used below.
						string strRouteId = oWMA.RouteId;
						
						if(!arrWO.Contains(strAddKey + "_" + strPosNo))
						{
							arrWO.Add(strAddKey + "_" + strPosNo);
							string strWORec = oWMA.WorkOrder;

							if (strWORec.ToUpper().Equals("CREATE"))
							{

								// Work orders are created only when the problem code table is
								// present in state.
								object oProblemCodeTable = this.GetStateValue(m_SVProblemCodeDataTable);
		
								if(oProblemCodeTable != null)
								{					
									try
									{
										oResult += oWMA.AddProblemCodeWorkOrderRequest();
									}
									catch (Exception oExp)
									{
										oResult += new Result(this,
											ResultCodesApplet.FAILEDOperation,
											ResultSeverity.Critical,
											"",
											oExp);
									}
								}
							} //if 
						}
					}
				}

				if (!oResult.IsSuccess)
				{
					oResult += this.OpenMessageBox(
						ServerApplication.Strings.LoadLocalString("UnsuccessfullWO", this) + " <br>"  + oResult.Description);
				}
			
				// Update state (estimated only states)
				oResult += this.PopulateSelectedTab();
			}
			return oResult;
		}

		/// <summary>
		/// This Method is used to create work orders for the selected
		/// rows of the clicked problem code in the Problem code tab.
		/// </summary>
		public Result OnClickCreateProblemCodeWOLink()
		{
			Result oResult = Result.Success;
			string strID=VContext.SourceID;
			// The problem code comes from the control ID after "lblSR", for example "lblSRP01"
			// gives "P01".
			int index=strID.IndexOf("lblSR")+5;
			int length=strID.Length-index;
			string strProCode= strID.Substring(index,length);
			GridState oGridState =this.GetControlValueContaining(m_gdProblemCode) as GridState;
			IWaterMeterAnalysis oWMA=ServerApplication.NewComponent<IWaterMeterAnalysis>();
     
			if (oGridState != null)
			{
				Hashtable oHashSelectedRows = oGridState.GetSelectedList();

				if (oHashSelectedRows != null)
				{
					try
					{
						foreach (DictionaryEntry de in oHashSelectedRows)
						{
							// Processing stops at the first failure or missing row. The check is
							// made before the next load, so the results seen so far decide it.
							if (!oResult.IsSuccess || oResult.IsNoDataFound == true)
								break;
							
							oWMA.WaterMeterAnalysisKey = Converter.CastToInt(de.Key);
							oResult += oWMA.LoadByKey();
							
							// A work order is created only for rows that are set to Create and
							// that match the clicked problem code.
							if (oResult.IsSuccess && (oResult.IsNoDataFound == false) &&
								oWMA.WorkOrder.ToUpper().Equals("CREATE") && (oWMA.ProblemCode==strProCode))
							{

								oResult += oWMA.AddProblemCodeWorkOrderRequest();
							}
						}
					}
					catch (Exception oExp)
					{
						oResult += new Result(this,
							ResultCodesApplet.FAILEDOperation,
							ResultSeverity.Critical,
							"",
							oExp);
					}
				}
				if (!oResult.IsSuccess)
				{
					oResult += this.OpenMessageBox(
						ServerApplication.Strings.LoadLocalString("UnsuccessfullWO", this) +" <br>"
						+oResult.Description);
				}
				// Update state (estimated only states)
				oResult += this.PopulateSelectedTab();
			}
			return oResult;
		}

		/// <summary>
		/// This method is used to estimate readings. Estimate can be done
		///  on multiple rows lists can be estimated on this tab.
		/// </summary>
		public Result OnClickEstimateSelectedRows()
		{
			// Shares the code path with re-read, and the action button selects which of the two is
			// done.
			return this.processEstimateOrRereadAction(
				ActionButton.Estimate);
		}

		/// <summary>
		/// This method is invoked when the user clicks Ok button on EstimatedReadingDate screen
		/// </summary>
		public Result OnClickOkEstimatedReadingDate()
		{
			Result oResult = Result.Success;

			// Closes the date popup and passes the entered date to
			// OnCloseEstimatedReadingDatePopup.
			oResult += this.CloseModalView(
				"OnCloseEstimatedReadingDatePopup",
				this.GetControlValueContaining(m_ebEstimatedReadingDate));

			return oResult;
		}

		#region OnClickOtherActionLink
		/// <summary>
		/// This method performs "Other Action" when user clicks "Other Action" link.
		/// </summary>
		/// <param name="p_objKeyColumn">Meter analysis object</param>
		public Result OnClickOtherActionLink(params object[] p_objKeyColumn)
		{
			Result oResult = Result.Success;
			int nReReadFailureCount = NullDefault.IntDefault;
			GridState oGridState = this.GetControlValueContaining(m_gdException) as GridState;
			// Replaces the exception grid state with the grid state of the tab that is currently
			// selected.
			oResult += GetGridStateInCurrentSelectedTab(ref oGridState);

			if (oResult.IsSuccess == true)
			{
				IWaterMeterAnalysis oWMA = ServerApplication.NewComponent<IWaterMeterAnalysis>();

				if (p_objKeyColumn != null && oWMA != null)
				{
					string strOtherAction = NullDefault.StringDefault;
					oWMA.WaterMeterAnalysisKey = Converter.ConvertToInt32(p_objKeyColumn[0]);
					// The load result is not checked before the action is read, so a missing row
					// leaves the component's default values in place.
					oResult += oWMA.LoadByKey();
					strOtherAction = oWMA.OtherAction;

					if (strOtherAction.ToUpper().Equals("ESTIMATE"))
					{
						// Here the date prompt depends on the current reading key being the
						// default, not on the reading value.
						if (oWMA.CurrentReadingKey.Equals(NullDefault.IntDefault))
						{
							oResult += this.OpenModalWindow(
								this.PagePath + m_EstimatedReadingDatePageUrl,
								400, 286,
								"Estimated Reading Date");

							this.SaveStateValue(m_SVKeyColumn, p_objKeyColumn[0]);
							this.SaveStateValue(m_SVIsCalledFromPopup, true);
							this.SaveStateValue(m_SVSelectedReadingGridState, oGridState);
						}
						else
						{
							this.SaveStateValue(m_SVEstimatedReadingDate, NullDefault.DateTimeDefault);
							oResult += this.EstimateReading(oWMA);
						}
					}
					else if (strOtherAction.ToUpper().Equals("CANCEL RE-READ"))
					{
						// Cancelling runs no failure counter. A failed result still leads to the
						// re-read notice below.
						oResult += this.CancelReReadRequest(oWMA);
					}
					else if (strOtherAction.ToUpper().Equals("RE-READ"))
					{
						int nAddFailureCount = NullDefault.IntDefault;

						if ((oWMA.ReRead == NullDefault.StringDefault) && (oWMA.CurrentMeterId != NullDefault.StringDefault))
						{
							oResult += AddReReadRequest(oWMA, out nAddFailureCount);
						}
						else
						{
							object oReReadFailureCount = this.GetStateValue(m_SVReReadFailureCounter);

							if (oReReadFailureCount != null)
							{
								nReReadFailureCount = Converter.CastToInt(oReReadFailureCount);
								nReReadFailureCount = nReReadFailureCount + 1;
								this.SaveStateValue(m_SVReReadFailureCounter, nReReadFailureCount);
							}
							else
							{
								this.SaveStateValue(m_SVReReadFailureCounter, 1);
							}
						}
					}

					// The notice appears on failure, or when an existing counter in state was
					// raised. A first blocked attempt only sets the counter to 1.
					if (oResult.IsSuccess == false || (nReReadFailureCount > NullDefault.IntDefault))
					{
						if (strOtherAction.ToUpper().Equals("ESTIMATE"))
						{
							oResult = Result.Success;
							oResult += ShowFailureNotification(ActionButton.Estimate);
						}
						else
						{
							oResult = Result.Success;
							oResult += ShowFailureNotification(ActionButton.ReRead);
						}
					}
					oResult += this.PopulateSelectedTab();
				}
			}
			return oResult;
		}
		#endregion

		/// <summary>
		/// This method is used to reread readings. Reread can
		/// be performed on multiple rows. 
		/// </summary>
		public Result OnClickReReadSelectedRows()
		{
			Result oResult = Result.Success;
  
			GridState oGridState = this.GetControlValueContaining(m_gdException) as GridState;

			IWaterMeterAnalysisCollection oWMAColl = ServerApplication.NewComponent<IWaterMeterAnalysisCollection>();
			oResult += GetGridStateInCurrentSelectedTab(ref oGridState);
			// The selected list is read before the result is checked, so oGridState must not be
			// null here.
			Hashtable oSelectedList = oGridState.GetSelectedList();

			if (oResult.IsSuccess == true)
			{
				if (oSelectedList != null)
				{
					foreach(DictionaryEntry de in oSelectedList)
					{
						// A new component is made for each row because each one is added to the
						// collection.
						IWaterMeterAnalysis oWMA = ServerApplication.NewComponent<IWaterMeterAnalysis>();
						oWMA.WaterMeterAnalysisKey = Converter.CastToInt(de.Key);
						oResult += oWMA.LoadByKey();
						
						if (oResult.IsSuccess && (oResult.IsNoDataFound == false))
							oWMAColl.Add(oWMA);
					}
					// Rows that failed to load are left out, but their failures remain in oResult
					// when the re-read is processed.
					oResult += ReReadOrEstimateSelectedRows(oWMAColl, ActionButton.ReRead);
				}
			}
			return oResult;
		}

		/// <summary>
		/// This method is used to callback the LoadData applet to populate
		/// the selected tab
		/// </summary>
		private Result PopulateSelectedTab()
		{
			Result oResult = Result.Success;
			object[] objParam = new object[1];

			// gets the current selected tab
			CurrentSelectedTab eCurrSelectedTab =(CurrentSelectedTab)this.GetStateValue(m_SVSelectedTab);
			switch(eCurrSelectedTab)
			{
				case CurrentSelectedTab.Acceptable:
					objParam[0]="tpAcceptable";
					// callback the OnSelectAcceptableTab with the tab name
					oResult = this.OnSelectAcceptableTab(objParam);
					oResult += this.PopulateSelectedTab(CurrentSelectedTab.Acceptable, (String)objParam[0]);
					break;

				case CurrentSelectedTab.Approved:
					objParam[0]="tpApproved";
					oResult = this.OnSelectApprovedTab(objParam);
					oResult += this.PopulateSelectedTab(CurrentSelectedTab.Approved, (String)objParam[0]);
					break;

				case CurrentSelectedTab.Exception:
					objParam[0]="tpException";
					oResult = this.OnSelectExceptionTab(objParam);
					oResult += this.PopulateSelectedTab(CurrentSelectedTab.Exception, (String)objParam[0]);
					break;
				case CurrentSelectedTab.ProblemCode:
					objParam[0]="tpProblemCode";
					oResult = this.OnSelectProblemCodeTab(objParam);
					oResult += this.PopulateSelectedTab(CurrentSelectedTab.ProblemCode, (String)objParam[0]);
					break;
				case CurrentSelectedTab.ReaderCode:
					objParam[0]="tpReaderCode";
					oResult = this.OnSelectReaderCodeTab(objParam);
					oResult += this.PopulateSelectedTab(CurrentSelectedTab.ReaderCode, (String)objParam[0]);
					break;
			}
			return oResult;
		}
	}
}
