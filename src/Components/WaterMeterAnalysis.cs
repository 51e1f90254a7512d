namespace Welririx.MeterManagement.Water
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Xml;
    using System.Xml.Serialization;
    using Welririx.AssetManagement.Water;
    using Welririx.Core;
    using Welririx.Core.BatchProcessing;
    using Welririx.Core.Business;
    using Welririx.Core.Data;
    using Welririx.CRM;
    using Welririx.WorkManagement;

    /// <summary>
    /// One row of a water meter analysis (metermanagement_water.watermeteranalysis), and the
    /// analysis itself: the batch task runs it for a cycle with Run, the review screen re-runs it
    /// for one meter position with RunSingleMeter.
    /// </summary>
    public class WaterMeterAnalysis : BusinessComponent, IWaterMeterAnalysis, IBatchRunnable, IMeterReadingAnalysis
    {
        private const string m_sTRANSACTION = "WaterMeterAnalysis";

        protected override string TableName { get { return "metermanagement_water.watermeteranalysis"; } }

        protected override string KeyColumn { get { return "watermeteranalysiskey"; } }

        #region Columns

        public int WaterMeterAnalysisKey { get; set; }

        /// <summary>The key of the batch (analysis run) of the row.</summary>
        public int BatchKey { get; set; }

        public ReadingType ReadingType { get; set; }

        /// <summary>The category of the row (ReadingReviewExceptionType: Exception, noException, approvedRecords, problemCode, readerCode).</summary>
        public int ExceptionType { get; set; }

        /// <summary>The description of the exception found ("High Usage", ...).</summary>
        public string Exception { get; set; }

        /// <summary>The error met while working the row.</summary>
        public string ExceptionDescription { get; set; }

        /// <summary>The current usage in percent of the compare usage.</summary>
        public double? UsagePercentage { get; set; }

        public int RouteKey { get; set; }
        public string RouteId { get; set; }
        public string SequenceNo { get; set; }
        public int IndexNo { get; set; }
        public int AddressKey { get; set; }
        public string Address { get; set; }
        public int Position { get; set; }

        /// <summary>The asset key of the meter that was read (the meter at the position when there is no reading).</summary>
        public int ReadingCompKey { get; set; }
        public string ReadingUnitType { get; set; }
        public string ReadingMeterId { get; set; }

        /// <summary>The meter now installed at the position; null when there is none.</summary>
        public string CurrentMeterId { get; set; }

        public int CurrentReadingKey { get; set; }
        public double? CurrentReading { get; set; }
        public double? CurrentHighReading { get; set; }
        public double? CurrentUsage { get; set; }
        public double? CurrentHighUsage { get; set; }
        public double? CurrentBillable { get; set; }
        public DateTime CurrentReadingDate { get; set; }
        public string CurrentFieldNotes { get; set; }
        public string CurrentEstimatedFlag { get; set; }
        public string CurrentUsageReadingKeys { get; set; }

        public int CompareReadingKey { get; set; }
        public double? CompareReading { get; set; }
        public double? CompareHighReading { get; set; }
        public double? CompareUsage { get; set; }
        public double? CompareBillable { get; set; }
        public string CompareEstimatedFlag { get; set; }
        public string CompareUsageReadingKeys { get; set; }

        public string NoReadFlag { get; set; }
        public string AuditFlag { get; set; }
        public string ReaderCode { get; set; }
        public string ProblemCode { get; set; }
        public int? ReaderCodeBackColor { get; set; }
        public int? ReaderCodeTextColor { get; set; }
        public int? ProblemCodeBackColor { get; set; }
        public int? ProblemCodeTextColor { get; set; }

        public int OldestAccountKey { get; set; }
        public string OldestAccountNo { get; set; }

        public string IsReadingApproved { get; set; }
        public string ManualReviewFlag { get; set; }

        public string DefaultAction { get; set; }
        public string OtherAction { get; set; }
        public string Approve { get; set; }
        public string ReRead { get; set; }
        public int ReReadServiceRequestNo { get; set; }
        public string IsRereadResolved { get; set; }

        /// <summary>"Create" when a service request can be raised for the code, else "number (status)" of the one raised.</summary>
        public string SerReq { get; set; }

        /// <summary>"Create" when a work order can be raised for the code, else "number (status)" of the one raised.</summary>
        public string WorkOrder { get; set; }

        #endregion

        IWaterMeterReadingBatch IWaterMeterAnalysis.BatchKey
        {
            get
            {
                WaterMeterReadingBatch oBatch = new WaterMeterReadingBatch();
                oBatch.WaterMeterReadingBatchKey = BatchKey;
                return oBatch;
            }
        }

        double IWaterMeterAnalysis.CurrentReading
        {
            get { return CurrentReading ?? NullDefault.DoubleDefault; }
        }

        #region Analysis

        /// <summary>
        /// The batch task: analyses the cycle (and route) that the condition names
        /// (a WaterMeterReadingsBatchConfig as XML) with its first compare option, as a new batch.
        /// </summary>
        public Result Run(string p_sCondition)
        {
            Result result = Result.Success;
            WaterMeterReadingsBatchConfig oConfig = null;
            try
            {
                XmlSerializer oSerializer = new XmlSerializer(typeof(WaterMeterReadingsBatchConfig));
                XmlReaderSettings oSettings = new XmlReaderSettings();
                oSettings.DtdProcessing = DtdProcessing.Prohibit;
                oSettings.XmlResolver = null;
                using (XmlReader oReader = XmlReader.Create(new StringReader(p_sCondition ?? NullDefault.StringDefault), oSettings))
                {
                    oConfig = (WaterMeterReadingsBatchConfig)oSerializer.Deserialize(oReader);
                }
            }
            catch (System.Exception ex)
            {
                return new Result(this, 1, ResultSeverity.Error, "The condition of the water meter analysis task cannot be read: " + ex.Message, ex);
            }

            WaterMeterReadingBatch oBatch = new WaterMeterReadingBatch();
            oBatch.BatchDate = DateTime.Now;
            oBatch.Cycle = oConfig.MeterReadingCycle;
            oBatch.RouteKey = oConfig.routeKey > 1 ? oConfig.routeKey : 1;
            oBatch.CompareOptions = (int)(oConfig.comparisonOptions != null && oConfig.comparisonOptions.Count > 0
                ? oConfig.comparisonOptions[0] : ReadingReviewComparisonOptions.Default);
            oBatch.ExcludeMeters = oConfig.excludeMeters;

            result += GetProvider().BeginTransaction(m_sTRANSACTION);
            if (!result.IsSuccess)
            {
                return result;
            }
            try
            {
                result += oBatch.Add();
                List<WaterMeterAnalysis> lstRows = null;
                if (result.IsSuccess)
                {
                    result += new WaterMeterAnalyzer(oBatch, GetProvider()).Analyze(NullDefault.IntDefault, NullDefault.IntDefault, out lstRows);
                }
                if (result.IsSuccess)
                {
                    foreach (WaterMeterAnalysis oRow in lstRows)
                    {
                        result += oRow.Add();
                        if (!result.IsSuccess)
                        {
                            break;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                result += new Result(this, 2, ResultSeverity.Error, "Error running the water meter analysis: " + ex.Message, ex);
            }

            if (result.IsSuccess)
            {
                result += GetProvider().Commit(m_sTRANSACTION);
            }
            else
            {
                GetProvider().Rollback(m_sTRANSACTION);
            }
            return result;
        }

        /// <summary>
        /// Analyses the meter position of the analysis row again in the batch and writes a new row
        /// for it (the caller deletes the old one).
        /// </summary>
        public Result RunSingleMeter(IWaterMeterReadingBatch p_objBatch, IWaterMeterAnalysis p_objAnalysis)
        {
            Result result = Result.Success;
            List<WaterMeterAnalysis> lstRows = null;
            result += AnalyzePosition(p_objBatch.WaterMeterReadingBatchKey, p_objAnalysis.AddressKey, p_objAnalysis.Position, out lstRows);
            if (result.IsSuccess)
            {
                foreach (WaterMeterAnalysis oRow in lstRows)
                {
                    result += oRow.Add();
                }
            }
            return result;
        }

        /// <summary>
        /// Brings the analysis rows of the reading up to the reading's present state: every row
        /// whose current reading it is, or of its meter position, is analysed again in its batch
        /// and rewritten in place (deleted when the batch now leaves the position out).
        /// </summary>
        public Result UpdateAnalysisRecords(int p_iReadingKey)
        {
            Result result = Result.Success;
            DBParameterCollection parameters = new DBParameterCollection();
            string sReadingKey = parameters.AddValue(p_iReadingKey);
            string sCondition = "currentreadingkey = " + sReadingKey
                + " OR (addresskey, position) IN (SELECT addresskey, position FROM assetmanagement_water.meterreading WHERE readingkey = " + sReadingKey + ")";
            WaterMeterAnalysisCollection oRows = new WaterMeterAnalysisCollection();
            result += oRows.LoadByCondition(sCondition, parameters);
            if (!result.IsSuccess || result.IsNoDataFound)
            {
                return result.IsSuccess ? Result.Success : result;
            }

            result += GetProvider().BeginTransaction(m_sTRANSACTION);
            if (!result.IsSuccess)
            {
                return result;
            }
            foreach (WaterMeterAnalysis oRow in oRows)
            {
                List<WaterMeterAnalysis> lstRows = null;
                result += AnalyzePosition(oRow.BatchKey, oRow.AddressKey, oRow.Position, out lstRows);
                if (!result.IsSuccess)
                {
                    break;
                }
                if (lstRows.Count == 0)
                {
                    result += oRow.Delete();
                }
                else
                {
                    WaterMeterAnalysis oNewRow = lstRows[0];
                    oNewRow.WaterMeterAnalysisKey = oRow.WaterMeterAnalysisKey;
                    result += oNewRow.Update();
                }
                if (!result.IsSuccess)
                {
                    break;
                }
            }
            if (result.IsSuccess)
            {
                result += GetProvider().Commit(m_sTRANSACTION);
            }
            else
            {
                GetProvider().Rollback(m_sTRANSACTION);
            }
            return result;
        }

        /// <summary>The row (none when left out) of the meter position in the batch, worked out again.</summary>
        private Result AnalyzePosition(int p_iBatchKey, int p_iAddressKey, int p_iPosition, out List<WaterMeterAnalysis> p_lstRows)
        {
            Result result = Result.Success;
            p_lstRows = null;
            WaterMeterReadingBatch oBatch = new WaterMeterReadingBatch();
            oBatch.WaterMeterReadingBatchKey = p_iBatchKey;
            result += oBatch.LoadByKey();
            if (result.IsSuccess && !oBatch.IsLoaded)
            {
                result += new Result(this, 1, ResultSeverity.Error, "Analysis batch " + p_iBatchKey + " not found.");
            }
            if (result.IsSuccess)
            {
                result += new WaterMeterAnalyzer(oBatch, GetProvider()).Analyze(p_iAddressKey, p_iPosition, out p_lstRows);
            }
            return result.IsSuccess ? Result.Success : result;
        }

        #endregion

        #region Approval

        /// <summary>
        /// Approves (or unapproves) the readings: the meter reading component sets the reading ready
        /// to bill (or not), and its analysis rows follow (UpdateAnalysisRecords): approved rows move
        /// to the Approved category. Each entry: reading key, address key, position, route key,
        /// approval handler key, reading component key, reading type, exception type, oldest account key.
        /// </summary>
        public Result ApproveReadings(int p_iBatchKey, bool p_bApprove, List<int[]> p_lstReadings)
        {
            Result result = Result.Success;
            result += GetProvider().BeginTransaction(m_sTRANSACTION);
            if (!result.IsSuccess)
            {
                return result;
            }
            foreach (int[] aReading in p_lstReadings)
            {
                IMeterReading oReading = ServerApplication.NewComponent<IMeterReading>();
                Result approveResult = oReading.ApproveOrUnapproveMeterReading(aReading[0], aReading[1], aReading[2], p_bApprove);
                if (approveResult.IsSuccess && approveResult.IsNoDataFound)
                {
                    approveResult += new Result(this, 1, ResultSeverity.Error, "Reading " + aReading[0] + " of address " + aReading[1]
                        + " position " + aReading[2] + " not found in ApproveReadings.");
                }
                result += approveResult;
                if (!result.IsSuccess)
                {
                    break;
                }
            }
            if (result.IsSuccess)
            {
                result += GetProvider().Commit(m_sTRANSACTION);
            }
            else
            {
                GetProvider().Rollback(m_sTRANSACTION);
            }
            return result;
        }

        /// <summary>Marks the open accounts of the addresses for the next billing run.</summary>
        public Result PreSelectAccount(List<int> p_lstAddressKeys)
        {
            DBParameterCollection parameters = new DBParameterCollection();
            string sSql = "UPDATE billing.account SET preselectforbilling = 'Y' WHERE closedate IS NULL AND addresskey = ANY("
                + parameters.AddValue(p_lstAddressKeys.ToArray()) + ")";
            return DataServices.ExecSQLNonSelect(GetProvider(), sSql, parameters);
        }

        #endregion

        #region Service requests and work orders

        /// <summary>Raises a service request of the reader code's default type and writes its number into the row.</summary>
        public Result AddReaderCodeServiceRequest()
        {
            return AddCodeRequest("assetmanagement_water.meterreadercode", ReaderCode, true, true);
        }

        /// <summary>Raises a work order of the reader code's default activity and writes its number into the row.</summary>
        public Result AddReaderCodeWorkOrderRequest()
        {
            return AddCodeRequest("assetmanagement_water.meterreadercode", ReaderCode, true, false);
        }

        /// <summary>Raises a service request of the problem code's default type and writes its number into the row.</summary>
        public Result AddProblemCodeServiceRequest()
        {
            return AddCodeRequest("assetmanagement_water.meterproblemcode", ProblemCode, false, true);
        }

        /// <summary>Raises a work order of the problem code's default activity and writes its number into the row.</summary>
        public Result AddProblemCodeWorkOrderRequest()
        {
            return AddCodeRequest("assetmanagement_water.meterproblemcode", ProblemCode, false, false);
        }

        /// <summary>
        /// Raises the service request (p_bServiceRequest) or work order that the code names by
        /// default for the row's meter position, and writes "number (status)" into SerReq or WorkOrder.
        /// </summary>
        private Result AddCodeRequest(string p_sCodeTable, string p_sCode, bool p_bReaderCode, bool p_bServiceRequest)
        {
            Result result = Result.Success;
            DBParameterCollection parameters = new DBParameterCollection();
            DataSet dsCode = null;
            result += DataServices.ExecSQL(GetProvider(), "SELECT defsrprobkey, actkey FROM " + p_sCodeTable + " WHERE code = "
                + parameters.AddValue(p_sCode ?? NullDefault.StringDefault), parameters, ref dsCode);
            if (!result.IsSuccess)
            {
                return result;
            }
            int iDefinitionKey = result.IsNoDataFound ? NullDefault.IntDefault
                : Converter.CastToInt(dsCode.Tables[0].Rows[0][p_bServiceRequest ? "defsrprobkey" : "actkey"]);
            if (iDefinitionKey == NullDefault.IntDefault)
            {
                return new Result(this, 1, ResultSeverity.Error, "Code '" + p_sCode + "' names no default "
                    + (p_bServiceRequest ? "service request type." : "work order activity."));
            }

            result = GetProvider().BeginTransaction(m_sTRANSACTION);
            if (!result.IsSuccess)
            {
                return result;
            }
            if (p_bServiceRequest)
            {
                ProblemDefinition oRequestType = new ProblemDefinition();
                oRequestType.ProbKey = iDefinitionKey;
                result += oRequestType.LoadByKey();

                ServiceRequest oRequest = new ServiceRequest();
                oRequest.RequestType = oRequestType;
                oRequest.Priority = oRequestType.Priority;
                oRequest.Responsibility = oRequestType.Responsibility;
                FillRequest(oRequest, p_bReaderCode);
                if (result.IsSuccess)
                {
                    result += oRequest.Add();
                }
                if (result.IsSuccess)
                {
                    SerReq = WaterMeterAnalyzer.FormatRequest(oRequest.ServiceRequestNumber, oRequest.Status);
                    result += Update();
                }
            }
            else
            {
                ActivityDefinition oActivity = new ActivityDefinition();
                oActivity.ActKey = iDefinitionKey;
                result += oActivity.LoadByKey();

                Welririx.WorkManagement.WorkOrder oWorkOrder = new Welririx.WorkManagement.WorkOrder();
                oWorkOrder.Activity = oActivity;
                oWorkOrder.Priority = oActivity.Priority;
                oWorkOrder.AddressKey = AddressKey;
                oWorkOrder.Position = Position;
                oWorkOrder.AssetKey = ReadingCompKey;
                oWorkOrder.AccountKey = OldestAccountKey;
                oWorkOrder.ReaderCode = p_bReaderCode ? ReaderCode : null;
                oWorkOrder.ProblemCode = p_bReaderCode ? null : ProblemCode;
                oWorkOrder.InitiatedDateTime = DateTime.Now;
                oWorkOrder.ScheduledStartDateTime = DateTime.Today;
                oWorkOrder.TakenBy = ServerApplication.CurrentUser.Employee;
                oWorkOrder.Comments = "Raised in Water Readings Review for code " + (p_bReaderCode ? ReaderCode : ProblemCode);
                if (result.IsSuccess)
                {
                    result += oWorkOrder.Add();
                }
                if (result.IsSuccess)
                {
                    WorkOrder = WaterMeterAnalyzer.FormatRequest(oWorkOrder.WorkOrderNumber, oWorkOrder.Status);
                    result += Update();
                }
            }
            if (result.IsSuccess)
            {
                result += GetProvider().Commit(m_sTRANSACTION);
            }
            else
            {
                GetProvider().Rollback(m_sTRANSACTION);
            }
            return result;
        }

        private void FillRequest(ServiceRequest p_oRequest, bool p_bReaderCode)
        {
            p_oRequest.AddressKey = AddressKey;
            p_oRequest.Position = Position;
            p_oRequest.AssetKey = ReadingCompKey;
            p_oRequest.AccountKey = OldestAccountKey;
            p_oRequest.ReaderCode = p_bReaderCode ? ReaderCode : null;
            p_oRequest.ProblemCode = p_bReaderCode ? null : ProblemCode;
            p_oRequest.InitiatedDateTime = DateTime.Now;
            p_oRequest.ScheduledStartDateTime = DateTime.Today;
            p_oRequest.TakenBy = ServerApplication.CurrentUser.Employee;
            p_oRequest.Comments = "Raised in Water Readings Review for code " + (p_bReaderCode ? ReaderCode : ProblemCode);
        }

        #endregion
    }
}
