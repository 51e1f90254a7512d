// Stand-in for the water asset management module: a meter reading kept in assetmanagement_water.meterreading.
namespace Welririx.AssetManagement.Water
{
    using System;
    using System.Data;
    using System.Reflection;
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.Core.Data;

    /// <summary>
    /// A reading of the meter (AssetKey) at a meter position (AddressKey, Position). Approving sets
    /// the ready-to-bill flag.
    /// </summary>
    public class MeterReading : BusinessComponent, IMeterReading
    {
        private const string m_ANALYSISMoniker = "Welririx.MeterManagement.Water.WaterMeterAnalysis";
        private readonly WaterMeter m_oWaterMeter = new WaterMeter();

        protected override string TableName { get { return "assetmanagement_water.meterreading"; } }

        protected override string KeyColumn { get { return "readingkey"; } }

        public int ReadingKey { get; set; }

        public WaterMeter WaterMeter { get { return m_oWaterMeter; } }

        public int AssetKey
        {
            get { return m_oWaterMeter.AssetKey; }
            set { m_oWaterMeter.AssetKey = value; }
        }

        public int AddressKey
        {
            get { return m_oWaterMeter.Address.AddressKey; }
            set { m_oWaterMeter.Address.AddressKey = value; }
        }

        public int Position
        {
            get { return m_oWaterMeter.Position; }
            set { m_oWaterMeter.Position = value; }
        }

        public DateTime ReadingDateTime { get; set; }

        public double Reading { get; set; }

        public double Usage { get; set; }

        public double BillableUsage { get; set; }

        public double HighReading { get; set; }

        public double HighUsage { get; set; }

        public double HighBillableUsage { get; set; }

        public bool IsCycle { get; set; }

        public bool IsEstimate { get; set; }

        public bool IsNoRead { get; set; }

        public bool ReadyFlag { get; set; }

        public string ReaderCode { get; set; }

        public string ProblemCode { get; set; }

        public bool IsReadyToBill { get { return ReadyFlag; } }

        /// <summary>
        /// A new reading becomes the current reading of its meter position, so the review rows of
        /// the position always follow it, whatever p_bUpdateAnalysisRecords says.
        /// </summary>
        public Result Add(bool p_bCalculateUsage, bool p_bUpdateAnalysisRecords)
        {
            return Save(p_bCalculateUsage, true, Add);
        }

        public Result Update(bool p_bCalculateUsage, bool p_bUpdateAnalysisRecords)
        {
            return Save(p_bCalculateUsage, p_bUpdateAnalysisRecords, Update);
        }

        /// <summary>Calculates the usage (when asked), saves, then updates the analysis records (when asked).</summary>
        private Result Save(bool p_bCalculateUsage, bool p_bUpdateAnalysisRecords, Func<Result> p_fnSave)
        {
            Result result = Result.Success;
            if (p_bCalculateUsage)
            {
                result += CalculateUsage();
            }
            if (result.IsSuccess)
            {
                result += p_fnSave();
            }
            if (result.IsSuccess && p_bUpdateAnalysisRecords)
            {
                result += UpdateAnalysisRecords();
            }
            return result;
        }

        /// <summary>Usage is the reading less the previous read reading (each register); billable usage equals it.</summary>
        private Result CalculateUsage()
        {
            Result result = Result.Success;
            if (!IsNoRead)
            {
                MeterReading l_oPrevious = new MeterReading();
                result += l_oPrevious.CopyFrom(this);
                result += l_oPrevious.GetPreviousReading(true);
                Usage = Reading - l_oPrevious.Reading;
                BillableUsage = Usage;
                HighUsage = HighReading - l_oPrevious.HighReading;
                HighBillableUsage = HighUsage;
            }
            return result;
        }

        public Result CopyFrom(IMeterReading p_objSource)
        {
            foreach (PropertyInfo l_oProperty in Map.Properties.Values)
            {
                l_oProperty.SetValue(this, l_oProperty.GetValue(p_objSource, null), null);
            }
            return Result.Success;
        }

        /// <summary>
        /// Loads, in place of this reading, the reading before it at the same meter position
        /// (without no-reads when asked). None found: the values are cleared and NoDataFound returned.
        /// </summary>
        public Result GetPreviousReading(bool p_bSkipNoReads)
        {
            DBParameterCollection l_colParameters = new DBParameterCollection();
            string l_sSql = "SELECT * FROM " + TableName + " WHERE addresskey = " + l_colParameters.AddValue(AddressKey)
                + " AND position = " + l_colParameters.AddValue(Position)
                + " AND readingkey <> " + l_colParameters.AddValue(ReadingKey)
                + " AND readingdatetime <= " + l_colParameters.AddValue(ReadingDateTime)
                + (p_bSkipNoReads ? " AND isnoread = 'N'" : "")
                + " ORDER BY readingdatetime DESC, readingkey DESC LIMIT 1";
            DataSet l_dsReading = null;
            Result result = DataServices.ExecSQL(GetProvider(), l_sSql, l_colParameters, ref l_dsReading);
            if (result.IsSuccess && !result.IsNoDataFound)
            {
                Fill(l_dsReading.Tables[0].Rows[0]);
            }
            else
            {
                Clear();
            }
            return result;
        }

        /// <summary>
        /// Sets or clears the ready-to-bill flag of the reading at the meter position (a billed
        /// reading stays ready to bill), then brings its analysis records up to date. NoDataFound
        /// when no such reading exists.
        /// </summary>
        public Result ApproveOrUnapproveMeterReading(int p_iReadingKey, int p_iAddressKey, int p_iPosition, bool p_bApprove)
        {
            DBParameterCollection l_colParameters = new DBParameterCollection();
            string l_sSql = "UPDATE " + TableName + " SET readyflag = CASE WHEN isbilled = 'Y' THEN readyflag ELSE "
                + l_colParameters.AddValue(p_bApprove ? "Y" : "N") + " END"
                + " WHERE readingkey = " + l_colParameters.AddValue(p_iReadingKey)
                + " AND addresskey = " + l_colParameters.AddValue(p_iAddressKey)
                + " AND position = " + l_colParameters.AddValue(p_iPosition) + " RETURNING readyflag";
            object l_objReadyFlag;
            try
            {
                l_objReadyFlag = DataServices.ExecScalar(GetProvider(), l_sSql, l_colParameters);
                if (l_objReadyFlag == null)
                {
                    return Result.NoDataFound;
                }
            }
            catch (Exception ex)
            {
                return new Result(this, CommonResultCodes.System, ResultSeverity.Error, "Approving reading " + p_iReadingKey + " failed: " + ex.Message, ex);
            }
            if (p_iReadingKey == ReadingKey)
            {
                ReadyFlag = Converter.CastToString(l_objReadyFlag) == "Y";
            }
            return UpdateAnalysisRecords(p_iReadingKey);
        }

        public Result UpdateAnalysisRecords()
        {
            return UpdateAnalysisRecords(ReadingKey);
        }

        /// <summary>Asks the reading review analysis to bring the reading's records up to date.</summary>
        private static Result UpdateAnalysisRecords(int p_iReadingKey)
        {
            IMeterReadingAnalysis l_objAnalysis = (IMeterReadingAnalysis)ServerApplication.NewComponent(m_ANALYSISMoniker);
            return l_objAnalysis.UpdateAnalysisRecords(p_iReadingKey);
        }
    }
}
