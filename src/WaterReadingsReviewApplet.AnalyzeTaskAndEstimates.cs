/*
 * Builds and starts a manual batch run that analyses water meter readings for the route, reading
 * cycle and comparison option chosen on the page, and also handles tab selection, estimated
 * readings and re-read service requests for the review grid. CreateAnalyzeTask adds a time
 * schedule, then a task named by GetTaskName and carrying the XML from
 * GetTaskConfigConditionString, then a schedule tied to that task and to the server from
 * GetServer, and finally queues it and opens the batch status applet. GetTaskConfigCondition reads
 * the page controls into a WaterMeterReadingsBatchConfig, and both the serialized task condition
 * and IsCompareOptionMatches use it. AddEstimatedReading depends on EstimateReading to fill in
 * reading and usage values, and both it and AddReReadRequest write failures onto the analysis row
 * and count them in page state. Results from each step are combined with +=, so each later
 * IsSuccess check covers every earlier step.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

using Welririx.CRM;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.BatchProcessing;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Resources;
using Welririx.AssetManagement.Water;

namespace Welririx.MeterManagement.Water
{
    public partial class WaterReadingsReviewApplet:VisualApplet
    {
        /// <summary>
        /// Each record is added only after the previous step succeeds, in this order: time
        /// schedule, task, task condition, schedule, queue and status applet. If a step fails, the
        /// combined result is returned and records already added stay as they are.
        /// </summary>
        private Result CreateAnalyzeTask()
        {
            Result oResult = Result.Success;

            ISchedule oSchedule = (ISchedule)this.NewComponent("Welririx.Core.BatchProcessing.Schedule", this.CurrentUser);
            ITask oTask = (ITask)this.NewComponent("Welririx.Core.BatchProcessing.Task", this.CurrentUser);

            oTask.TaskName = (string)this.GetControlValue(this.GetStateValue("TaskPageDecoratorID") + "ebTaskName");
            // A manual batch schedule whose start and next run dates are both the moment it is
            // created.
            oSchedule.TimeSchedule.ScheduleType = Welririx.Resources.TimeScheduleType.ManualBatch;
            oSchedule.TimeSchedule.NextScheduleDate = DateTime.Now;
            oSchedule.TimeSchedule.StartingDate = DateTime.Now;
            oResult = oSchedule.TimeSchedule.Add();
            if (oResult.IsSuccess)
            {
                // The key is kept in a local because it is written back into the schedule's time
                // schedule after the task has been added.
                int iTimeScheduleKey = oSchedule.TimeSchedule.TimeScheduleKey;

                // The name built from the page selections replaces the one read from the task page
                // control just above, so the saved name has the form
                // WMeterReview<cycle>-<route>-<option>.
                oTask.TaskName= this.GetTaskName();
                oTask.Moniker = "Welririx.MeterManagement.Water.WaterMeterAnalysis";
                // This is an empty string when no batch task entry named
                // WaterMeterReadingReviewRun is configured.
                oTask.TaskType = this.GetTaskType(); 
                oTask.UccappletName = "WaterMeterReadingRunTaskApplet";

                oResult += oTask.Add();
                if (oResult.IsSuccess)
                {
                    // The condition is saved by a separate Update after Add. It holds the
                    // serialized route, cycle, comparison option and exclude-meters flag that the
                    // batch run reads.
                    oTask.Condition = GetTaskConfigConditionString();
                    oResult += oTask.Update();
                    oSchedule.Task.TaskKey = oTask.TaskKey;
                    oSchedule.TimeSchedule.TimeScheduleKey = iTimeScheduleKey;
                    oSchedule.ScheduleStatus = BatchScheduleStatus.Ready;
                    // GetServer returns 0 when the server collection is empty.
                    oSchedule.Server.ServerKey = this.GetServer();

                    // The schedule is added only once the task's condition is saved, and queued
                    // only once it is added.
                    if (oResult.IsSuccess)
                    {
                        oResult += oSchedule.Add();
                    }
                    if (oResult.IsSuccess)
                    {
                        // Queuing happens only after the schedule row exists, because the queued
                        // object is the schedule itself.
                        BatchManagerProxy.EnqueueWelririxBatchTask(oSchedule);

                        // The status applet receives the new task key and the chosen server key.
                        oResult += this.CallChildApplet("Welririx.Core.BatchProcessing.BatchManagerStatusApplet", null, oTask.TaskKey, oSchedule.Server.ServerKey, true);
                    }
                }
            
            }

            return oResult;
       }

        /// <summary>
        /// Searches the BATCHPROCESSING config for the task entry named WaterMeterReadingReviewRun,
        /// ignoring case, and returns the numeric value of its TaskType as text. For example, an
        /// entry whose TaskType has the value 5 gives "5". The first match wins, and when no entry
        /// matches the result is an empty string.
        /// </summary>
        private string GetTaskType()
        {
            string sTask = "WaterMeterReadingReviewRun";
            string sTaskType = string.Empty;
            BatchProcessingConfig Config =
                    ServerApplication.ConfigContext.GetConfig("BATCHPROCESSING") as BatchProcessingConfig;
            TasksConfigElement Tasks = Config.Tasks;
            foreach (TaskConfigElement task in Tasks)
            {
                if (task.Name.Equals(sTask, StringComparison.OrdinalIgnoreCase))
                {
                    sTaskType = ((int)task.TaskType).ToString();
                    break;
                }

            }

            return sTaskType;
        }
        /// <summary>
        /// Returns the key of the first server flagged as default. If none is flagged, it returns
        /// the key of the first server in the collection, and if there are no servers it returns 0.
        /// </summary>
        private int GetServer()
        {
            int serverKey = 0;
            IServerCollection oServerCollection = ServerApplication.NewComponent("Welririx.Core.BatchProcessing.ServerCollection", this.CurrentUser) as IServerCollection;
            oServerCollection.Load();
            if (oServerCollection != null)
            {
                foreach (IServer oServer in oServerCollection)
                {
                    if (oServer.IsDefault)
                    {
                        serverKey = oServer.ServerKey;
                        break;
                    }
                }
                // If no server is marked default, the first server, if any, is used. A key of 0 is
                // taken to mean that none was found.
                if (serverKey == 0 && oServerCollection.Count > 0)
                {
                    serverKey = oServerCollection[0].ServerKey;
                }
            }
            return serverKey;
        }

        /// <summary>
        /// Deserializes a stored task condition and compares it with the current page selection. It
        /// returns true only when the route key and reading cycle are equal and the stored
        /// comparison options contain the option now selected. A null or empty condition returns
        /// false.
        /// </summary>
        private bool IsCompareOptionMatches(string condition)
        {
            bool bResult = false;
            StringReader oStringReader = null;
            if (!string.IsNullOrEmpty(condition))
            {
                XmlSerializer oXmlSerializer = new XmlSerializer(typeof(WaterMeterReadingsBatchConfig));
                oStringReader = new StringReader(condition);
                XmlReaderSettings oXmlReaderSettings = new XmlReaderSettings();
                // Turning off DTD processing and removing the resolver stops the reader from
                // expanding document type definitions or fetching external resources while it
                // reads the condition text.
                oXmlReaderSettings.DtdProcessing = DtdProcessing.Prohibit;
                oXmlReaderSettings.XmlResolver = null;
                XmlReader oXmlReader = XmlReader.Create(oStringReader, oXmlReaderSettings);
                WaterMeterReadingsBatchConfig config = (WaterMeterReadingsBatchConfig)oXmlSerializer.Deserialize(oXmlReader);

                WaterMeterReadingsBatchConfig oSelectedTaskConfig = GetTaskConfigCondition();
                if ((oSelectedTaskConfig.routeKey == config.routeKey) && (oSelectedTaskConfig.MeterReadingCycle == config.MeterReadingCycle))
                {
                    // Only the first entry of the current selection is checked, because
                    // GetTaskConfigCondition always builds a list with exactly one option.
                    if (config.comparisonOptions.Contains(oSelectedTaskConfig.comparisonOptions[0]))
                    {
                        bResult = true;
                    }
                }
            }
            return bResult;
        }

        /// <summary>
        /// Builds the task name from the comparison option key, route key and reading cycle on the
        /// page. The same three selections also go into the task condition.
        /// </summary>
        private string GetTaskName()
        {
            string sResult = string.Empty;

            Int32 iCompareOptionKey = Converter.CastToInt(this.GetControlValueContaining(m_ddlCompare));
            int iRouteKey = Converter.CastToInt(this.GetControlValueContaining(m_ddRouteDropDown));
            string sReadingCycle = Converter.CastToString(this.GetControlValueContaining(m_ebCycle));
            
            // For example, cycle "A1", route 12 and option key 3 give "WMeterReviewA1-12-3".
            sResult = "WMeterReview" + sReadingCycle + "-" + iRouteKey.ToString() +"-"+iCompareOptionKey.ToString();
            return sResult;
        }

        /// <summary>
        /// Reads the comparison option, route, reading cycle and exclude-meters flag from the page
        /// controls into a new config. CreateAnalyzeTask uses it through the serialized condition,
        /// and IsCompareOptionMatches uses it directly.
        /// </summary>
        private WaterMeterReadingsBatchConfig GetTaskConfigCondition()
        {
            Result oResult = Result.Success;
            WaterMeterReadingsBatchConfig taskConfigMeterread = new WaterMeterReadingsBatchConfig();
            

            object objComapare = this.GetControlValueContaining(m_ddlCompare);
            Int32 iRouteKey = Converter.CastToInt(this.GetControlValueContaining(m_ddRouteDropDown));
           
            string sReadingCycle = Converter.CastToString(this.GetControlValueContaining(m_ebCycle));
            ReadingReviewComparisonOptions oReadingReviewComparisonOptions;
 
            // Enum.Parse accepts either a member name or its numeric text, such as "2". Any other
            // text throws, and a null value throws too.
            oReadingReviewComparisonOptions = (ReadingReviewComparisonOptions)Enum.Parse(typeof(ReadingReviewComparisonOptions), Converter.CastToString(objComapare));

            List<ReadingReviewComparisonOptions> lstComparisonOptions = new List<ReadingReviewComparisonOptions>();

            lstComparisonOptions.Add(oReadingReviewComparisonOptions);

            taskConfigMeterread.comparisonOptions = lstComparisonOptions;
            // Unboxing with (bool) throws if the control value is null or is not a boolean.
            taskConfigMeterread.excludeMeters = (bool)this.GetControlValueContaining(m_cbExcludeMeters);
            taskConfigMeterread.MeterReadingCycle = sReadingCycle;
            taskConfigMeterread.routeKey = iRouteKey;

            return (taskConfigMeterread);
        }

        /// <summary>
        /// Turns the current page selection into XML text, in the same shape that
        /// IsCompareOptionMatches deserializes. CreateAnalyzeTask stores this text as the task
        /// condition.
        /// </summary>
        private string GetTaskConfigConditionString()
        {
            XmlSerializer ser = new XmlSerializer(typeof(WaterMeterReadingsBatchConfig));
            StringBuilder oStringBuilder = new StringBuilder();
            StringWriter stringWriter = new StringWriter(oStringBuilder);

            ser.Serialize(stringWriter, GetTaskConfigCondition());
            return oStringBuilder.ToString();
        }

        /// <summary>
        /// Handles the closing of the reading review confirmation dialog. The selected tab is
        /// repopulated only when the first argument is exactly "Yes" (case-sensitive) and page
        /// state holds a current readings table and a comparison option is selected.
        /// </summary>
        public Result OnReadingReviewConfirmationClose(params object[] p_objButtonPressed)
        {
            Result oResult = Result.Success;

            object state = this.GetStateValue(m_SVCurrentReadingsDataTable);
            object objcompareOption = this.GetControlValueContaining(m_ddlCompare);
            //Only if the view state is not empty
            if (p_objButtonPressed != null && state != null && objcompareOption != null)
            {
                string strButtonPressed = Converter.CastToString(p_objButtonPressed[0]);

                if (strButtonPressed.Equals("Yes"))
                {
                    oResult = PopulateSelectedTab();
                }
               
            }
            // The search button is re-enabled on every path, whether or not the tab was
            // repopulated.
            oResult += this.Page.AddCommand(new CmdSetInternalButtonDisabled(m_Navbar, m_btnSearch, false));
            return oResult;
        }


        /// <summary>
        /// Each tab handler records which tab is selected. This one also resets the
        /// accepted-readings flag to "N".
        /// </summary>
        public Result OnSelectAcceptableTab(params object[] p_objAcceptableTab)
        {
            Result oResult = Result.Success;
            this.SaveStateValue(m_SVSelectedTab, CurrentSelectedTab.Acceptable);
            this.SaveStateValue(m_SVHasNewReadingsBeenAccepted, "N");
            return oResult;
        }

        /// <summary>
        /// The approved-readings flag is reset to "F", not "N" as the other tabs use.
        /// </summary>
        public Result OnSelectApprovedTab(params object[] p_objApprovedTab)
        {
            Result oResult = Result.Success;
            this.SaveStateValue(m_SVSelectedTab, CurrentSelectedTab.Approved);
            this.SaveStateValue(m_SVHasNewReadingsBeenApproved, "F");
            return oResult;
        }

        public Result OnSelectExceptionTab(params object[] p_objExceptionTab)
        {
            Result oResult = Result.Success;
            this.SaveStateValue(m_SVSelectedTab, CurrentSelectedTab.Exception);
            // Resets the unapproved-readings flag that belongs to the exception tab.
            this.SaveStateValue(m_SVHasNewReadingsBeenUnApproved, "N");
            return oResult;
        }

        public Result OnSelectReaderCodeTab(params object[] p_objReaderCodeTab)
        {
            Result oResult = Result.Success;
            this.SaveStateValue(m_SVSelectedTab, CurrentSelectedTab.ReaderCode);
            return oResult;
        }

        public Result OnSelectProblemCodeTab(params object[] p_objProblemCodeTab)
        {
            Result oResult = Result.Success;
            this.SaveStateValue(m_SVSelectedTab, CurrentSelectedTab.ProblemCode);
            return oResult;
        }

        public Result DummyMethod()
        {
            Result oResult = Result.Success;
            return oResult;
        
        }

        /// <summary>
        /// Adding estimated reading 
        /// </summary>
         private Result AddEstimatedReading(IWaterMeterAnalysis oAnalysis, DateTime dtEstimatedReadingDate)
        {	
            // Builds a cycle reading at the given date for the analysed meter's asset, address and
            // position, and lets EstimateReading fill in reading and usage. If that succeeds, the
            // reading is added as an estimate. If estimation fails or an exception is thrown, the
            // message is written to the analysis row and the estimate failure counter in page
            // state goes up by one.
            Result oResult= Result.Success;

            try
            {
                IMeterReading oMeterReadingToAdd = this.NewComponent(m_METERREADINGMoniker, CurrentUser) as IMeterReading;
                IRoute oRoute = this.CompList.GetByID(m_ROUTE) as IRoute;
                // A missing reading or route component gives an error result, and the steps below
                // are skipped.
                if (oMeterReadingToAdd == null || oRoute == null)
                {
                    oResult += new Result(this, ResultCodesApplet.NULLObject, ResultSeverity.Error, "MeterReading/Route component is null in AddEstimatedReading");
                }
                if (oResult.IsSuccess)
                {
                    try
                    {
                        oMeterReadingToAdd.ReadingDateTime = dtEstimatedReadingDate;
                        oMeterReadingToAdd.WaterMeter.AssetKey = oAnalysis.ReadingCompKey;
                        oMeterReadingToAdd.WaterMeter.Address.AddressKey = oAnalysis.AddressKey;
                        oMeterReadingToAdd.WaterMeter.Position = oAnalysis.Position;
                        oMeterReadingToAdd.IsCycle = true;

                        
                        // EstimateReading writes Reading, Usage and BillableUsage directly onto
                        // this same reading object before it is added.
                        oResult += this.EstimateReading(oMeterReadingToAdd);

                        if(oResult.IsSuccess)
                        {										
                            oMeterReadingToAdd.IsEstimate = true;
                            oMeterReadingToAdd.IsNoRead= false;
                            oResult += oMeterReadingToAdd.Add(false,false);
                        }
                        else
                        {
                            //If the estimation fails then update the Reading review analysis with the exception to indicate that it failed for this reason.
                            oAnalysis.ExceptionDescription = oResult.Description;
                            // The failure text is saved on the analysis row so the review grid can
                            // show why this meter was not estimated.
                            oResult += oAnalysis.Update();
						
                            //Only update the counter after the exception is set on the row
                            object oFailureCounter = this.GetStateValue(m_SVEstimateFailureCounter);
                            // The counter starts at 1 when page state has none yet, and otherwise
                            // goes up by one; for example, a stored 2 becomes 3.
                            if(oFailureCounter != null)
                            {
                                int iFailureCounter = Converter.CastToInt(oFailureCounter);
                                iFailureCounter++;	
                                this.SaveStateValue(m_SVEstimateFailureCounter, iFailureCounter);
                            }
                            else
                            {
                                this.SaveStateValue(m_SVEstimateFailureCounter, 1);
                            }
                        }
                    }
                    catch (Exception oException)
                    {
                        // Same record-and-count steps as the failed-estimate branch, plus an error
                        // result that carries the exception.
                        oAnalysis.ExceptionDescription = oException.Message;
                        oResult += oAnalysis.Update();

                        //Only update the counter after the exception is set on the row
                        object oFailureCounter = this.GetStateValue(m_SVEstimateFailureCounter);
                        if(oFailureCounter != null)
                        {
                            int iFailureCounter = Converter.CastToInt(oFailureCounter);
                            iFailureCounter++;	
                            this.SaveStateValue(m_SVEstimateFailureCounter, iFailureCounter);
                        }
                        else
                        {
                            this.SaveStateValue(m_SVEstimateFailureCounter, 1);
                        }
				
                        oResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, "Error occurred while adding EstimatedReading", oException);
                    }
                }
            }
            catch (Exception oException)
            {
                //ALWAYS SET RESULT OBJECT TO MAIN CLASS
                oResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, "Error occurred while adding EstimatedReading", oException);
            }
            return oResult;
        }

        /// <summary>
        /// Estimates a reading from the first usage estimation setup's default single-cycle rule
        /// group. The new reading is the previous reading plus the estimated usage. Dual-read
        /// meters get a second evaluation for the high register. If the usage does not exceed
        /// NullDefault.IntDefault, an error result is added and the reading is left unchanged.
        /// </summary>
        private Result EstimateReading(IMeterReading p_objMeterReadingToGetEstimateDate)
        {
            Result oResult = Result.Success;
            if (p_objMeterReadingToGetEstimateDate != null)
            {
                //get usage estimation setup
                IUsageEstimationSetupCollection oUsageEstimationSetupCollection =
                    this.NewComponent(m_USAGEESTIMATIONSETUPSMoniker, CurrentUser) as IUsageEstimationSetupCollection;
                if (oUsageEstimationSetupCollection != null)
                {
                    oResult += oUsageEstimationSetupCollection.Load();
                    if (oResult.IsSuccess)
                    {
                        if (oUsageEstimationSetupCollection.Count > 0)
                        {
                            // Only the first setup in the collection is used, even when more are
                            // loaded.
                            IUsageEstimationSetup oUsageEstimationSetup = oUsageEstimationSetupCollection[0] as IUsageEstimationSetup;

                            //output params
                            double estimationRuleUsage = NullDefault.DoubleDefault;
                            bool estimationRuleSuccess = NullDefault.BoolDefault;
                            string estimationMessage = NullDefault.StringDefault;
                            
                            IUsageEstimateHistory oEstimateHistory =
                                this.NewComponent("Welririx.MeterManagement.Water.UsageEstimateHistory", CurrentUser) as IUsageEstimateHistory;

                            IMeterReading oPreviousMeterReading = this.NewComponent("Welririx.AssetManagement.Water.MeterReading", CurrentUser) as IMeterReading;
                            // The reading being estimated is copied into a second object, which
                            // then loads the previous reading. That reading's Reading and
                            // HighReading are the base the estimated usage is added to.
                            oResult += oPreviousMeterReading.CopyFrom(p_objMeterReadingToGetEstimateDate);
                            oResult += oPreviousMeterReading.GetPreviousReading(true);
                            
                            //we need to identify the highest priority rule group to get usage estimate
                            if (oEstimateHistory != null)
                            {
                                //get usage and highusage

                                if (p_objMeterReadingToGetEstimateDate.WaterMeter.UnitType.Configuration == MeterRegisterConfig.DualRead)
                                {
                                    
                                    // The first argument is false for the normal register and true
                                    // for the high register. The estimated usage comes back
                                    // through the ref parameter.
                                    oResult += oUsageEstimationSetup.DefaultSingleCycleRuleGroup.EvaluateEstimatedUsage(false,
                                                                        p_objMeterReadingToGetEstimateDate.WaterMeter.Address.AddressKey,
                                                                        p_objMeterReadingToGetEstimateDate.WaterMeter.Position,
                                                                        p_objMeterReadingToGetEstimateDate,
                                                                        ref estimationRuleUsage,
                                                                        ref estimationRuleSuccess,
                                                                        ref estimationMessage);

                                    if (oResult.IsSuccess && estimationRuleUsage > NullDefault.IntDefault)
                                    {
                                        //estimate reading
                                        p_objMeterReadingToGetEstimateDate.Reading = oPreviousMeterReading.Reading + estimationRuleUsage;
                                        p_objMeterReadingToGetEstimateDate.Usage = estimationRuleUsage;
                                        p_objMeterReadingToGetEstimateDate.BillableUsage = estimationRuleUsage;
                                        p_objMeterReadingToGetEstimateDate.IsNoRead = false;


                                        //Evaluate High Usage
                                        estimationRuleUsage = NullDefault.DoubleDefault;
                                        estimationRuleSuccess = NullDefault.BoolDefault;
                                        estimationMessage = NullDefault.StringDefault;

                                        oResult += oUsageEstimationSetup.DefaultSingleCycleRuleGroup.EvaluateEstimatedUsage(true,
                                                                        p_objMeterReadingToGetEstimateDate.WaterMeter.Address.AddressKey,
                                                                        p_objMeterReadingToGetEstimateDate.WaterMeter.Position,
                                                                        p_objMeterReadingToGetEstimateDate,
                                                                        ref estimationRuleUsage,
                                                                        ref estimationRuleSuccess,
                                                                        ref estimationMessage);
                                        
                                        // If the high-register usage does not pass this check, the
                                        // normal-register values already set are kept and no error
                                        // is added.
                                        if (oResult.IsSuccess && estimationRuleUsage > NullDefault.IntDefault)
                                        {
                                            //estimate reading
                                            p_objMeterReadingToGetEstimateDate.HighReading = oPreviousMeterReading.HighReading + estimationRuleUsage;
                                            p_objMeterReadingToGetEstimateDate.HighUsage = estimationRuleUsage;
                                            p_objMeterReadingToGetEstimateDate.HighBillableUsage = estimationRuleUsage;
                                        }
                                    }
                                    else
                                    {
                                        oResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error,
                                                              "EvaluateEstimatedUsage has problem in internal implementations. usage was found to be Zero ");
                                    }

                                }
                                else
                                {
                                    // Meters that are not dual-read get only the normal-register
                                    // evaluation.
                                    oResult += oUsageEstimationSetup.DefaultSingleCycleRuleGroup.EvaluateEstimatedUsage(false,
                                                                        p_objMeterReadingToGetEstimateDate.WaterMeter.Address.AddressKey,
                                                                        p_objMeterReadingToGetEstimateDate.WaterMeter.Position,
                                                                        p_objMeterReadingToGetEstimateDate,
                                                                        ref estimationRuleUsage,
                                                                        ref estimationRuleSuccess,
                                                                        ref estimationMessage);
                                    if (oResult.IsSuccess && estimationRuleUsage > NullDefault.IntDefault)
                                    {
                                        //estimate reading
                                        p_objMeterReadingToGetEstimateDate.Reading = oPreviousMeterReading.Reading + estimationRuleUsage;
                                        p_objMeterReadingToGetEstimateDate.Usage = estimationRuleUsage;
                                        p_objMeterReadingToGetEstimateDate.BillableUsage = estimationRuleUsage;
                                        p_objMeterReadingToGetEstimateDate.IsNoRead = false;
                                    }
                                    else
                                    {
                                        oResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error,
                                                              "EvaluateEstimatedUsage has problem in internal implementations. usage was found to be Zero ");
                                    }
                                }
                            }
                            else
                            {
                                oResult += new Result(this, ResultCodesApplet.NULLObject, ResultSeverity.Error, "UsageEstimateHistory component is null in EstimateReading().");
                            }
                        }
                        else
                        {
                            oResult += new Result(this, ResultCodesApplet.NULLObject, ResultSeverity.Error, "UsageEstimateHistory component is null in EstimateReading().");
                        }
                    }
                    else
                    {
                        oResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, "UsageEstimation Setup load failed in EstimateReading().");
                    }
                }
                else
                {
                    oResult += new Result(this, ResultCodesApplet.NULLObject, ResultSeverity.Error, "MeterManagement.Water.UsageEstimationSetup component is null in EstimateReading().");
                }
            }
            else
            {
                oResult += new Result(this, ResultCodesApplet.NULLObject, ResultSeverity.Error, "MeterReading component is null in OnClickEstimateReading().");
            }
            return oResult;
        }


        /// <summary>
        /// Inside the "AddCSR" transaction, adds a re-read service request. Its type, priority and
        /// responsibility come from the reading review setup for the meter's unit type. On success
        /// the analysis row is marked as awaiting the re-read. The transaction is committed only if
        /// every step succeeded and is otherwise rolled back. The out parameter gets the new
        /// request number, or NullDefault.IntDefault when no request was added.
        /// </summary>
        private Result AddReReadRequest(IWaterMeterAnalysis oAnalysis, out int p_iReReadRequestNo)
        {
            Result oResult = Result.Success;
            int iBatchKey= (int)this.GetStateValue(m_BatchKey);
            IServiceRequest oSR = this.NewComponent(m_SERVICEREQUESTMoniker, CurrentUser) as IServiceRequest;
            IReadingReviewSetup oReadingReviewSetup = null;
            int iReReadRequestNo = NullDefault.IntDefault;
            string transactionID = "AddCSR";
            oResult += oSR.BeginTransaction(transactionID);

            try
            {

                if (oSR != null)
                {
                    string ReadingUnitType = NullDefault.StringDefault;
                    // A null unit type is replaced by NullDefault.StringDefault before the setup
                    // lookup.
                    if (oAnalysis.ReadingUnitType != null)
                    {
                        ReadingUnitType = oAnalysis.ReadingUnitType;

                    }
                    oResult += GetReadingReviewSetupForMeterType(ReadingUnitType ,out oReadingReviewSetup);
                   
                    if (oResult.IsSuccess)
                    {
                        oSR.Address.AddressKey = oAnalysis.AddressKey;
                        oSR.InitiatedDateTime = System.DateTime.Today;
                        oSR.TakenBy = CurrentUser.Employee;
                        oSR.ScheduledStartDateTime = System.DateTime.Today;

                        //Set to asset key instead of the old oSR.MeterKey
                        oSR.Asset.AssetKey = oAnalysis.ReadingCompKey;

                        // Priority and responsibility are both taken from the re-read request type
                        // in the setup, not set separately.
                        oSR.RequestType = oReadingReviewSetup.RereadRequestType;
                        oSR.Priority = oReadingReviewSetup.RereadRequestType.Priority;
                        oSR.Responsibility = oReadingReviewSetup.RereadRequestType.Responsibility;
                        // The request is charged to the oldest account recorded on the analysis
                        // row.
                        oSR.Account.AccountKey = oAnalysis.OldestAccountKey;
                        oResult += oSR.AddReadingReviewReReadServiceRequest(oAnalysis.AddressKey, oAnalysis.Position);
                    }
                }
                else
                {
                    oResult += new Result(this, ResultCodesApplet.NULLObject, ResultSeverity.Error, "ServiceRequest component is null in AddReReadRequest");
                }
                if (oResult.IsSuccess)
                {
                    iReReadRequestNo = oSR.ServiceRequestNumber;
                    if (oAnalysis.IsLoaded)
                    {
                        // The row is matched on route, address and position. OTHERACTION is set to
                        // the cancel-re-read value, and REREAD gets text such as "4711 Pending"
                        // for request 4711. The request number is stored, and ISREREADRESOLVED is
                        // set to 'N'.
                        string strSql = string.Format("UPDATE METERMANAGEMENT_WATER.WATERMETERANALYSIS " +
                                                    "SET DEFAULTACTION='{0}',OTHERACTION='{1}',APPROVE='{2}',REREAD='{3}',REREADSERVICEREQUESTNO={4},ISREREADRESOLVED='{5}' " +
                                                    "WHERE\tROUTEKEY={6} AND ADDRESSKEY= {7} AND POSITION={8}",
                                                    NullDefault.StringDefault, m_sCANCELREREAD, NullDefault.StringDefault, iReReadRequestNo + " Pending", iReReadRequestNo, "N", oAnalysis.RouteKey, oAnalysis.AddressKey, oAnalysis.Position);
                        oResult += DataServices.ExecSQLNonSelect(CurrentUser.GetProvider(), strSql, null);
                    }
                }
                else
                {
                    // The failure text is written to the analysis row before the re-read failure
                    // counter goes up, which starts at 1 when page state has none.
                    oAnalysis.ExceptionDescription = oResult.Description;
                    oResult += oAnalysis.Update();
                    //Only update the counter after the exception is set on the row
                    object oFailureCounter = this.GetStateValue(m_SVReReadFailureCounter);
                    if (oFailureCounter != null)
                    {
                        int iFailureCounter = Converter.CastToInt(oFailureCounter);
                        iFailureCounter++;
                        this.SaveStateValue(m_SVReReadFailureCounter, iFailureCounter);
                    }
                    else
                    {
                        this.SaveStateValue(m_SVReReadFailureCounter, 1);
                    }
                }
                // Commit or rollback depends on the combined result, which includes the analysis
                // row update above.
                if (oResult.IsSuccess)
                {
                    oResult += oSR.CommitTransaction(transactionID);
                }
                else
                {
                    oResult += oSR.RollBackTransaction(transactionID);
                }


            }
            catch (Exception oException)
            {
                // On an exception the transaction is rolled back first, and then the message is
                // recorded on the analysis row.
                oResult += oSR.RollBackTransaction(transactionID);
                oAnalysis.ExceptionDescription = oException.Message;
                oResult += oAnalysis.Update();
                //ALWAYS SET RESULT OBJECT TO MAIN CLASS
                oResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, "Error occurred while adding a Reread request", oException);
            }
            p_iReReadRequestNo = iReReadRequestNo; 
            return oResult;
        }


        /// <summary>
        /// Copies CompareReading, CurrentReading and CurrentUsage from the row as text, using
        /// NullDefault.StringDefault for DBNull. The returned result is always Success. Any error
        /// while reading the row is written to the row through UpdateErrorDesciption.
        /// </summary>
        private Result AssignColorsToMeterReadingColumns(IReadingReviewSetup p_objReadingReviewSetup,
                                                         ReadingReviewExceptionType p_enReadingReviewExceptionType,
                                                         DataRow p_drMeterReadingInfo,
                                                         out string p_sColoredCurrentUsage,
                                                         out string p_sColoredCurrentReading,
                                                         out string p_sColoredCompareReading)
        {
            Result oResult = Result.Success;
            string sReading = NullDefault.StringDefault;
            string sReadingCompare = NullDefault.StringDefault;
            string sUsage = NullDefault.StringDefault;
            try
            {
                if (p_drMeterReadingInfo["CompareReading"] != System.DBNull.Value)
                {
                    sReadingCompare = Converter.CastToString(p_drMeterReadingInfo["CompareReading"]);
                }

                if (p_drMeterReadingInfo["CurrentReading"] != System.DBNull.Value)
                {
                    sReading = Converter.CastToString(p_drMeterReadingInfo["CurrentReading"]);
                }
                if (p_drMeterReadingInfo["CurrentUsage"] != System.DBNull.Value)
                {

                    sUsage = Converter.CastToString(p_drMeterReadingInfo["CurrentUsage"]);
                }
            }
            catch (Exception oException)
            {
                UpdateErrorDesciption(p_drMeterReadingInfo, "Error in AssignColorsToMeterReadingColumns Method. " + oException.Message);
            }


            // The out parameters are assigned after the try block, so they get values even when
            // reading the row throws; C# requires every out parameter to be set before the method
            // returns.
            p_sColoredCurrentUsage = sUsage;
            p_sColoredCurrentReading = sReading;
            p_sColoredCompareReading = sReadingCompare;
            return oResult;
        }
    }
}
