namespace Welririx.MeterManagement.Water
{
    using System;
    using System.Data;
    using Welririx.Core;
    using Welririx.Core.Data;
    using Welririx.AssetManagement.Water;

    /// <summary>
    /// The single-cycle rule group of a usage estimation setup: the estimated usage of a reading is
    /// the average daily usage of the meter position's last HistoryPeriods reading periods, scaled to
    /// the days between the previous reading and the reading estimated.
    /// </summary>
    public class UsageEstimationRuleGroup
    {
        private readonly UsageEstimationSetup m_oSetup;

        public UsageEstimationRuleGroup(UsageEstimationSetup p_oSetup)
        {
            m_oSetup = p_oSetup;
        }

        /// <summary>
        /// Estimates the usage of the reading of the meter position (the high register when
        /// p_bHighRegister). p_bSuccess tells whether an estimate was made and p_sMessage how; the
        /// estimate is kept in the usage estimate history.
        /// </summary>
        public Result EvaluateEstimatedUsage(bool p_bHighRegister, int p_iAddressKey, int p_iPosition, IMeterReading p_objMeterReading,
                                             ref double p_dUsage, ref bool p_bSuccess, ref string p_sMessage)
        {
            Result result = Result.Success;
            p_dUsage = NullDefault.DoubleDefault;
            p_bSuccess = false;

            DateTime dtReadingDate = p_objMeterReading.ReadingDateTime;
            if (dtReadingDate == NullDefault.DateTimeDefault)
            {
                dtReadingDate = DateTime.Today;
            }

            // The earlier readings of the position that were read, newest first: the previous
            // reading and the readings that start the history periods.
            DBParameterCollection parameters = new DBParameterCollection();
            string sql = "SELECT readingdatetime, " + (p_bHighRegister ? "highreading" : "reading") + " AS registervalue"
                + " FROM assetmanagement_water.meterreading"
                + " WHERE addresskey = " + parameters.AddValue(p_iAddressKey)
                + " AND position = " + parameters.AddValue(p_iPosition)
                + " AND readingdatetime < " + parameters.AddValue(dtReadingDate)
                + " AND readingkey <> " + parameters.AddValue(p_objMeterReading.ReadingKey)
                + " AND isnoread = 'N'"
                + " ORDER BY readingdatetime DESC LIMIT " + parameters.AddValue(Math.Max(1, m_oSetup.HistoryPeriods) + 1);
            DataSet dsReadings = null;
            result += DataServices.ExecSQL(m_oSetup.GetProvider(), sql, parameters, ref dsReadings);
            if (!result.IsSuccess)
            {
                return result;
            }

            if (result.IsNoDataFound || dsReadings.Tables[0].Rows.Count < 2)
            {
                p_sMessage = "Not enough earlier readings to estimate the usage.";
                return Result.Success;
            }

            DataRowCollection rows = dsReadings.Tables[0].Rows;
            DataRow drPrevious = rows[0];
            DataRow drOldest = rows[rows.Count - 1];
            DateTime dtPrevious = Convert.ToDateTime(drPrevious["readingdatetime"]);
            double dBasisUsage = Converter.CastToDouble(drPrevious["registervalue"]) - Converter.CastToDouble(drOldest["registervalue"]);
            double dBasisDays = (dtPrevious - Convert.ToDateTime(drOldest["readingdatetime"])).TotalDays;
            double dEstimateDays = (dtReadingDate - dtPrevious).TotalDays;

            if (dBasisDays <= 0 || dBasisUsage < 0)
            {
                p_sMessage = "The earlier readings give no usage to estimate from.";
                return Result.Success;
            }

            p_dUsage = Math.Round(dBasisUsage / dBasisDays * dEstimateDays, 3);
            p_bSuccess = true;
            p_sMessage = "Estimated " + p_dUsage + " for " + Math.Round(dEstimateDays, 1) + " days from " + dBasisUsage
                + " over " + Math.Round(dBasisDays, 1) + " days.";

            UsageEstimateHistory oHistory = new UsageEstimateHistory();
            oHistory.UsageEstimationSetupKey = m_oSetup.UsageEstimationSetupKey;
            oHistory.AddressKey = p_iAddressKey;
            oHistory.Position = p_iPosition;
            oHistory.ReadingDateTime = dtReadingDate;
            oHistory.HighRegister = p_bHighRegister;
            oHistory.BasisUsage = dBasisUsage;
            oHistory.BasisDays = dBasisDays;
            oHistory.EstimateDays = dEstimateDays;
            oHistory.EstimatedUsage = p_dUsage;
            oHistory.Message = p_sMessage;
            oHistory.CreatedDateTime = DateTime.Now;
            result += oHistory.Add();

            return result;
        }
    }
}
