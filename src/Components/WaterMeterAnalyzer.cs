/*
 * Builds the water meter analysis rows of one reading batch, and refreshes the request columns and
 * actions of rows already stored for a batch. Analyze first loads the shared reference state
 * through LoadReferenceData: the cycle, the review setups, the reader and problem codes and the
 * re-read requests. It then reads the positions and their readings, groups the readings by
 * position and passes each position to AnalyzePosition, which fills the current and compare
 * readings, decides the exception and the category, and sets the requests and actions.
 * RefreshServiceStatus reloads the same reference state, repeats only the request and action steps
 * on the stored rows and updates them. Any method that reads m_oCycle or the code, setup or
 * request fields needs LoadReferenceData to have run on the same instance first.
 */
namespace Welririx.MeterManagement.Water
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using Welririx.Core;
    using Welririx.Core.Data;
    using Welririx.Core.Data.Provider;

    /// <summary>
    /// The water meter analysis of one batch: for each meter position of the batch's cycle (and
    /// route) it takes the current reading and the compare reading, works out the usages, decides
    /// the exception from the reading review setup of the meter's unit type and writes one
    /// watermeteranalysis row with its category, actions, colours and keys.
    /// </summary>
    public class WaterMeterAnalyzer
    {
        #region Constants

        /// <summary>The descriptions of the exceptions, as the review screen shows and filters them.</summary>
        private static readonly Dictionary<ReadingReviewExceptionType, string> s_Descriptions = new Dictionary<ReadingReviewExceptionType, string>
        {
            { ReadingReviewExceptionType.NOREADING, "No Current Reading" },
            { ReadingReviewExceptionType.ZEROUSAGE, "Zero Current Usage" },
            { ReadingReviewExceptionType.NEGATIVEUSAGE, "Negative Current Usage" },
            { ReadingReviewExceptionType.NOACCOUNTUSAGE, "Usage And No Account" },
            { ReadingReviewExceptionType.HIGHESTUSAGE, "Highest Usage" },
            { ReadingReviewExceptionType.HIGHERUSAGE, "Higher Usage" },
            { ReadingReviewExceptionType.HIGHUSAGE, "High Usage" },
            { ReadingReviewExceptionType.LOWUSAGE, "Low Usage" },
            { ReadingReviewExceptionType.LOWERUSAGE, "Lower Usage" },
            { ReadingReviewExceptionType.LOWESTUSAGE, "Lowest Usage" },
            { ReadingReviewExceptionType.NORMALEXCEPTION, "Normal Usage" },
            { ReadingReviewExceptionType.MANUALREVIEW, "Manual Review On Meter Position" },
            { ReadingReviewExceptionType.UNITTYPENOTFOUND, "UnitType Not Found" },
            { ReadingReviewExceptionType.UNEXPECTEDEXCEPTION, "Unexpected Error" }
        };

        /// <summary>
        /// These texts are stored in the rows and also compared again in ApplyActions, so a change
        /// here must be made in both places at once. "None" is the Exception text of any value that
        /// has no entry in s_Descriptions.
        /// </summary>
        private const string m_sNOEXCEPTION = "None";
        private const string m_sREREADAction = "Re-read";
        private const string m_sESTIMATEAction = "Estimate";
        private const string m_sCANCELREREAD = "Cancel Re-read";
        private const string m_sAPPROVEAction = "Approve";
        private const string m_sCREATE = "Create";

        #endregion

        /// <summary>
        /// The provider that every query of the analyzer runs on. Rows are added or updated through
        /// their own components, not through this provider.
        /// </summary>
        private readonly DBProvider m_oProvider;
        private readonly WaterMeterReadingBatch m_oBatch;
        /// <summary>
        /// Set by LoadReferenceData. Its PeriodStartDate marks where the current period begins: a
        /// reading on or after it counts as the current reading, and only requests raised on or
        /// after it are looked up.
        /// </summary>
        private ReadingCycle m_oCycle;
        /// <summary>
        /// All review setups, loaded by LoadReferenceData. FindSetup searches them by unit type.
        /// </summary>
        private ReadingReviewSetupCollection m_oSetups;
        /// <summary>
        /// The setup flagged IsDefault; when several are flagged, the last one in the collection is
        /// kept. It supplies colours and actions for unit types that have no setup of their own,
        /// and stays null when no setup is flagged.
        /// </summary>
        private ReadingReviewSetup m_oDefaultSetup;
        /// <summary>
        /// Code rows keyed by their code text. The exceptflag column decides the category of a row,
        /// and defsrprobkey and actkey decide whether "Create" is offered.
        /// </summary>
        private Dictionary<string, DataRow> m_dictReaderCodes;
        private Dictionary<string, DataRow> m_dictProblemCodes;
        /// <summary>
        /// The newest re-read request of each position in the current period, keyed by PositionKey.
        /// </summary>
        private Dictionary<string, DataRow> m_dictRereadRequests;

        /// <summary>
        /// The batch supplies the cycle, the route filter, the compare option and the exclude flag.
        /// The analyzer reads these values but never changes the batch.
        /// </summary>
        public WaterMeterAnalyzer(WaterMeterReadingBatch p_oBatch, DBProvider p_oProvider)
        {
            m_oBatch = p_oBatch;
            m_oProvider = p_oProvider;
        }

        #region Descriptions

        /// <summary>The description of the exception ("High Usage", ...); "None" for no exception.</summary>
        private static string Describe(ReadingReviewExceptionType p_enException)
        {
            string sDescription;
            return s_Descriptions.TryGetValue(p_enException, out sDescription) ? sDescription : m_sNOEXCEPTION;
        }

        /// <summary>The exception of the description; NOEXCEPTION when it names none.</summary>
        private static ReadingReviewExceptionType ToExceptionType(string p_sDescription)
        {
            // The exception is rebuilt by searching the descriptions, because stored rows keep
            // only the Exception text. Each description occurs once, so the order of the search
            // does not change the result.
            foreach (KeyValuePair<ReadingReviewExceptionType, string> pair in s_Descriptions)
            {
                if (pair.Value == p_sDescription)
                {
                    return pair.Key;
                }
            }
            // Reached for "None", for text not in the table, and for null.
            return ReadingReviewExceptionType.NOEXCEPTION;
        }

        #endregion

        #region Analysis

        /// <summary>
        /// Analyses every meter position of the batch's cycle (only its route when the batch has
        /// one), or with p_iAddressKey above 0 only that meter position, and gives the rows worked
        /// out, not yet written.
        /// </summary>
        public Result Analyze(int p_iAddressKey, int p_iPosition, out List<WaterMeterAnalysis> p_lstRows)
        {
            Result result = Result.Success;
            // The list is created before any early return, so callers always receive a list. It is
            // empty when loading fails or the cycle has no positions.
            p_lstRows = new List<WaterMeterAnalysis>();

            // This fills the shared fields that AnalyzePosition and FillServiceRequests read.
            result += LoadReferenceData();
            if (!result.IsSuccess)
            {
                return result;
            }

            DataTable dtPositions = null;
            DataTable dtReadings = null;
            result += LoadPositions(p_iAddressKey, p_iPosition, out dtPositions, out dtReadings);
            // When no positions are found, dtPositions is left null. The result is returned as it
            // came, which can still be a success that carries the no-data flag.
            if (!result.IsSuccess || dtPositions == null)
            {
                return result;
            }

            // Readings come ordered by address, position and newest date first. They are appended
            // in that order, so each list is newest first, and AnalyzePosition depends on that
            // order.
            Dictionary<string, List<DataRow>> dictReadings = new Dictionary<string, List<DataRow>>();
            if (dtReadings != null)
            {
                foreach (DataRow drReading in dtReadings.Rows)
                {
                    string sKey = PositionKey(drReading["addresskey"], drReading["position"]);
                    List<DataRow> lstReadings;
                    if (!dictReadings.TryGetValue(sKey, out lstReadings))
                    {
                        lstReadings = new List<DataRow>();
                        dictReadings.Add(sKey, lstReadings);
                    }
                    lstReadings.Add(drReading);
                }
            }

            // Fetched once for all positions. With one address given, only that address is
            // queried.
            Dictionary<int, DataRow> dictAccounts = null;
            result += LoadAccounts(p_iAddressKey, out dictAccounts);
            if (!result.IsSuccess)
            {
                return result;
            }

            // A position with no readings gets an empty list, not a missing entry, so
            // AnalyzePosition can still write a No Current Reading row for it.
            foreach (DataRow drPosition in dtPositions.Rows)
            {
                List<DataRow> lstReadings;
                if (!dictReadings.TryGetValue(PositionKey(drPosition["addresskey"], drPosition["position"]), out lstReadings))
                {
                    lstReadings = new List<DataRow>();
                }
                WaterMeterAnalysis oAnalysis = null;
                result += AnalyzePosition(drPosition, lstReadings, dictAccounts, out oAnalysis);
                // AnalyzePosition turns thrown exceptions into Unexpected Error rows. Only a
                // failed Result, such as a failed request lookup, stops the loop here, and the
                // rows added before the stop stay in p_lstRows.
                if (!result.IsSuccess)
                {
                    break;
                }
                if (oAnalysis != null)
                {
                    p_lstRows.Add(oAnalysis);
                }
            }
            return result;
        }

        /// <summary>Reads the cycle, the reading review setups, the reader and problem codes and the re-read requests.</summary>
        private Result LoadReferenceData()
        {
            Result result = Result.Success;

            // The cycle is loaded by its code. If it is not found, an error is added, but the
            // setups, codes and requests are still loaded.
            m_oCycle = new ReadingCycle();
            m_oCycle.Code = m_oBatch.Cycle;
            result += m_oCycle.LoadByID();
            if (result.IsSuccess && !m_oCycle.IsLoaded)
            {
                result += new Result(this, 1, ResultSeverity.Error, m_oBatch.Cycle + " is not a reading cycle.");
            }

            m_oSetups = new ReadingReviewSetupCollection();
            result += m_oSetups.Load();
            // Setups without the IsDefault flag are found through FindSetup instead.
            foreach (ReadingReviewSetup oSetup in m_oSetups)
            {
                if (oSetup.IsDefault)
                {
                    m_oDefaultSetup = oSetup;
                }
            }

            // Both code tables share the same column layout, so one loader serves both of them.
            result += LoadCodes("assetmanagement_water.meterreadercode", out m_dictReaderCodes);
            result += LoadCodes("assetmanagement_water.meterproblemcode", out m_dictProblemCodes);
            result += LoadRereadRequests();
            return result;
        }

        private Result LoadCodes(string p_sTable, out Dictionary<string, DataRow> p_dictCodes)
        {
            p_dictCodes = new Dictionary<string, DataRow>();
            DataSet dsCodes = null;
            // No parameters are needed because the table name is one of the two fixed names above.
            Result result = DataServices.ExecSQL(m_oProvider, "SELECT code, exceptflag, defsrprobkey, actkey FROM " + p_sTable, null, ref dsCodes);
            if (result.IsSuccess && !result.IsNoDataFound)
            {
                foreach (DataRow drCode in dsCodes.Tables[0].Rows)
                {
                    // If a code appears twice, the later row replaces the earlier one.
                    p_dictCodes[Converter.CastToString(drCode["code"])] = drCode;
                }
            }
            return result;
        }

        /// <summary>The newest re-read service request (not cancelled) of each meter position raised in the current period.</summary>
        private Result LoadRereadRequests()
        {
            m_dictRereadRequests = new Dictionary<string, DataRow>();
            DBParameterCollection parameters = new DBParameterCollection();
            // DISTINCT ON together with ORDER BY servicerequestnumber DESC keeps one row per
            // position, the one with the highest request number. Cancelled requests and requests
            // raised before the period start are left out.
            string sSql = "SELECT DISTINCT ON (addresskey, position) addresskey, position, servicerequestnumber, isresolved FROM crm.servicerequest"
                + " WHERE isreread = 'Y' AND status <> 'CANCELLED'"
                + " AND initiateddatetime >= " + parameters.AddValue(m_oCycle.PeriodStartDate)
                + " ORDER BY addresskey, position, servicerequestnumber DESC";
            DataSet dsRequests = null;
            Result result = DataServices.ExecSQL(m_oProvider, sSql, parameters, ref dsRequests);
            if (result.IsSuccess && !result.IsNoDataFound)
            {
                foreach (DataRow drRequest in dsRequests.Tables[0].Rows)
                {
                    // Keyed like the reading groups, so the lookup by address and position in
                    // FillServiceRequests matches.
                    m_dictRereadRequests[PositionKey(drRequest["addresskey"], drRequest["position"])] = drRequest;
                }
            }
            // Finding no requests is not an error: the no-data flag is dropped so that Analyze
            // sees a plain success.
            return result.IsSuccess ? Result.Success : result;
        }

        /// <summary>
        /// The meter positions of the cycle's routes (with their route, address and meter) in route
        /// and index order, and all their readings, newest first.
        /// </summary>
        private Result LoadPositions(int p_iAddressKey, int p_iPosition, out DataTable p_dtPositions, out DataTable p_dtReadings)
        {
            Result result = Result.Success;
            p_dtPositions = null;
            p_dtReadings = null;

            DBParameterCollection parameters = new DBParameterCollection();
            // sWhere and the one parameter collection are shared by both queries below. This is
            // why the readings query covers exactly the positions of the first query.
            string sWhere = " WHERE r.readingcyclekey = " + parameters.AddValue(m_oCycle.ReadingCycleKey);
            // A route key of 1 or less means the whole cycle, and only a higher key narrows the
            // query to one route. Run stores 1 when its config gives no route above 1.
            if (m_oBatch.RouteKey > 1)
            {
                sWhere += " AND mp.routekey = " + parameters.AddValue(m_oBatch.RouteKey);
            }
            // Used by the single position re-runs. The address and the position are filtered
            // together.
            if (p_iAddressKey > 0)
            {
                sWhere += " AND mp.addresskey = " + parameters.AddValue(p_iAddressKey) + " AND mp.position = " + parameters.AddValue(p_iPosition);
            }
            // The route join applies the cycle filter. Address and meter are left joins, so a
            // position with no meter or no address is still returned with nulls.
            string sFrom = " FROM assetmanagement_water.meterposition mp"
                + " JOIN metermanagement_water.route r ON r.routekey = mp.routekey";

            // The order of the result becomes the order of the rows: by route id, then index
            // number, then address and position.
            string sSql = "SELECT mp.addresskey, mp.position, mp.assetkey, mp.routekey, mp.indexno, mp.manualreview, r.routeid,"
                + " a.addressline, wm.meterid, wm.unittype"
                + sFrom
                + " LEFT JOIN assetmanagement_water.address a ON a.addresskey = mp.addresskey"
                + " LEFT JOIN assetmanagement_water.watermeter wm ON wm.assetkey = mp.assetkey"
                + sWhere
                + " ORDER BY r.routeid, mp.indexno, mp.addresskey, mp.position";
            DataSet dsPositions = null;
            result += DataServices.ExecSQL(m_oProvider, sSql, parameters, ref dsPositions);
            // With no positions, p_dtPositions stays null, and Analyze stops on that null.
            if (!result.IsSuccess || result.IsNoDataFound)
            {
                return result;
            }
            p_dtPositions = dsPositions.Tables[0];

            // The meter and unit type are joined through the reading's own asset, so a reading
            // taken on an earlier meter keeps that meter's id and register configuration.
            sSql = "SELECT mr.*, wm.meterid, wm.unittype, ut.configuration"
                + sFrom
                + " JOIN assetmanagement_water.meterreading mr ON mr.addresskey = mp.addresskey AND mr.position = mp.position"
                + " LEFT JOIN assetmanagement_water.watermeter wm ON wm.assetkey = mr.assetkey"
                + " LEFT JOIN assetmanagement_water.unittype ut ON ut.code = wm.unittype"
                + sWhere
                + " ORDER BY mr.addresskey, mr.position, mr.readingdatetime DESC, mr.readingkey DESC";
            DataSet dsReadings = null;
            // Positions with no readings at all are not an error: p_dtReadings stays null, and the
            // no-data flag of this query is not added to result.
            Result readResult = DataServices.ExecSQL(m_oProvider, sSql, parameters, ref dsReadings);
            if (!readResult.IsSuccess)
            {
                result += readResult;
            }
            else if (!readResult.IsNoDataFound)
            {
                p_dtReadings = dsReadings.Tables[0];
            }
            return result;
        }

        /// <summary>The oldest open account of each address (of the one address when p_iAddressKey is above 0).</summary>
        private Result LoadAccounts(int p_iAddressKey, out Dictionary<int, DataRow> p_dictAccounts)
        {
            p_dictAccounts = new Dictionary<int, DataRow>();
            DBParameterCollection parameters = new DBParameterCollection();
            // DISTINCT ON (addresskey) ordered by opendate and then accountkey keeps the earliest
            // opened account that is still open; on the same open date, the lower key wins.
            string sSql = "SELECT DISTINCT ON (addresskey) addresskey, accountkey, accountno FROM billing.account WHERE closedate IS NULL"
                + (p_iAddressKey > 0 ? " AND addresskey = " + parameters.AddValue(p_iAddressKey) : NullDefault.StringDefault)
                + " ORDER BY addresskey, opendate, accountkey";
            DataSet dsAccounts = null;
            Result result = DataServices.ExecSQL(m_oProvider, sSql, parameters, ref dsAccounts);
            if (result.IsSuccess && !result.IsNoDataFound)
            {
                foreach (DataRow drAccount in dsAccounts.Tables[0].Rows)
                {
                    p_dictAccounts[Converter.CastToInt(drAccount["addresskey"])] = drAccount;
                }
            }
            // An address with no open account simply has no entry, and DecideException treats it
            // as having no account.
            return result.IsSuccess ? Result.Success : result;
        }

        /// <summary>
        /// Works out the row of one meter position; null when the batch leaves the position out
        /// (no current reading with "exclude meters", or an approved reading with
        /// AllReadingsWithoutApproved). An error in the work gives an Unexpected Error row.
        /// </summary>
        private Result AnalyzePosition(DataRow p_drPosition, List<DataRow> p_lstReadings, Dictionary<int, DataRow> p_dictAccounts, out WaterMeterAnalysis p_oAnalysis)
        {
            Result result = Result.Success;
            WaterMeterAnalysis oAnalysis = new WaterMeterAnalysis();
            // The out value is set at once, so the error row built in the catch is still returned.
            p_oAnalysis = oAnalysis;

            // The position's keys go in first, so even an Unexpected Error row can be found.
            oAnalysis.BatchKey = m_oBatch.WaterMeterReadingBatchKey;
            oAnalysis.AddressKey = Converter.CastToInt(p_drPosition["addresskey"]);
            oAnalysis.Position = Converter.CastToInt(p_drPosition["position"]);
            oAnalysis.RouteKey = Converter.CastToInt(p_drPosition["routekey"]);
            oAnalysis.RouteId = Converter.CastToString(p_drPosition["routeid"]);
            oAnalysis.IndexNo = Converter.CastToInt(p_drPosition["indexno"]);
            // The index number is also shown as the sequence number; for example, index 12 becomes
            // "12" in every culture.
            oAnalysis.SequenceNo = oAnalysis.IndexNo.ToString(CultureInfo.InvariantCulture);
            oAnalysis.Address = Converter.CastToString(p_drPosition["addressline"]);
            // Null, not empty, marks a position with no meter installed; ApplyActions tests
            // CurrentMeterId against null.
            oAnalysis.CurrentMeterId = p_drPosition["meterid"] == DBNull.Value ? null : Converter.CastToString(p_drPosition["meterid"]);
            oAnalysis.ReadingCompKey = Converter.CastToInt(p_drPosition["assetkey"]);
            // Defaults to the installed meter. FillCurrentReading replaces it with the meter that
            // was read when the reading names one.
            oAnalysis.ReadingMeterId = oAnalysis.CurrentMeterId;
            oAnalysis.ReadingUnitType = Converter.CastToString(p_drPosition["unittype"]);
            // Any value other than "Y" is stored as "N".
            oAnalysis.ManualReviewFlag = Converter.CastToString(p_drPosition["manualreview"]) == "Y" ? "Y" : "N";
            oAnalysis.ReadingType = ReadingType.Cycle;

            try
            {
                // The current reading: the newest reading of the current period; a no-read counts
                // as no current reading but still gives the row its flags.
                DataRow drCurrent = null;
                // Only the newest reading can be the current one, and only if its date is on or
                // after the period start. For example, with a period starting 1 March and a newest
                // reading of 20 February, there is no current reading and every reading goes into
                // the history.
                if (p_lstReadings.Count > 0 && Convert.ToDateTime(p_lstReadings[0]["readingdatetime"]) >= m_oCycle.PeriodStartDate)
                {
                    drCurrent = p_lstReadings[0];
                }

                // The earlier readings that were read, newest first.
                List<DataRow> lstHistory = new List<DataRow>();
                // History holds actual reads only. No-reads are skipped, so usage is always
                // measured between real meter values.
                foreach (DataRow drReading in p_lstReadings)
                {
                    if (drReading != drCurrent && Converter.CastToString(drReading["isnoread"]) != "Y")
                    {
                        lstHistory.Add(drReading);
                    }
                }

                // A no-read current reading still counts as present for its flags and codes, but
                // not as a reading that has a value.
                bool bHasCurrent = drCurrent != null && Converter.CastToString(drCurrent["isnoread"]) != "Y";
                // Approval is taken from the reading's readyflag, even when the reading is a
                // no-read.
                bool bApproved = drCurrent != null && Converter.CastToString(drCurrent["readyflag"]) == "Y";

                // A null row means the position is left out of the batch. UpdateAnalysisRecords
                // deletes the stored row when this happens.
                if ((m_oBatch.ExcludeMeters && !bHasCurrent)
                    || (bApproved && m_oBatch.CompareOptions == (int)ReadingReviewComparisonOptions.AllReadingsWithoutApproved))
                {
                    p_oAnalysis = null;
                    return result;
                }

                // Stays false without a current reading, so high register values are never filled
                // in that case.
                bool bDualRegister = false;
                if (drCurrent != null)
                {
                    FillCurrentReading(oAnalysis, drCurrent, lstHistory, bHasCurrent, out bDualRegister);
                }
                // Called even without a current reading. Its SameReadingLastYear option then
                // measures from today.
                FillCompareReading(oAnalysis, drCurrent, lstHistory, bDualRegister);

                // The percentage is set only for a real current usage against a positive compare
                // usage. For example, 150 against 100 gives 150.00. A compare usage of zero or
                // less leaves it null, and the high and low tests are then skipped.
                if (bHasCurrent && oAnalysis.CurrentUsage.HasValue && oAnalysis.CompareUsage.HasValue && oAnalysis.CompareUsage.Value > 0)
                {
                    oAnalysis.UsagePercentage = Math.Round(oAnalysis.CurrentUsage.Value / oAnalysis.CompareUsage.Value * 100, 2);
                }

                // Without an entry, OldestAccountKey is not set here, which DecideException reads
                // as no account.
                DataRow drAccount;
                if (p_dictAccounts.TryGetValue(oAnalysis.AddressKey, out drAccount))
                {
                    oAnalysis.OldestAccountKey = Converter.CastToInt(drAccount["accountkey"]);
                    oAnalysis.OldestAccountNo = Converter.CastToString(drAccount["accountno"]);
                }

                // The exception is decided with the unit type's own setup, before the default
                // fallback below. A unit type with no setup therefore shows "UnitType Not Found"
                // but still gets the default setup's colours and actions.
                ReadingReviewSetup oSetup = FindSetup(oAnalysis.ReadingUnitType);
                ReadingReviewExceptionType enException = DecideException(oAnalysis, bHasCurrent, oSetup);
                oAnalysis.Exception = Describe(enException);
                if (oSetup == null)
                {
                    oSetup = m_oDefaultSetup;
                }

                // The category is stored as ExceptionType. The exception itself is kept only as
                // its description text.
                oAnalysis.ExceptionType = (int)DecideCategory(oAnalysis, enException, bApproved);
                oAnalysis.IsReadingApproved = bApproved ? "Y" : "N";

                // Colours are set only for codes that are present, so a row without a code keeps
                // null colours.
                if (oSetup != null)
                {
                    if (!string.IsNullOrEmpty(oAnalysis.ReaderCode))
                    {
                        oAnalysis.ReaderCodeBackColor = oSetup.ReaderCodeBackground;
                        oAnalysis.ReaderCodeTextColor = oSetup.ReaderCodeText;
                    }
                    if (!string.IsNullOrEmpty(oAnalysis.ProblemCode))
                    {
                        oAnalysis.ProblemCodeBackColor = oSetup.ProblemCodeBackground;
                        oAnalysis.ProblemCodeTextColor = oSetup.ProblemCodeText;
                    }
                }

                // FillServiceRequests reads the category set above, and ApplyActions reads the
                // re-read request that FillServiceRequests fills, so this order must be kept.
                result += FillServiceRequests(oAnalysis);
                ApplyActions(oAnalysis, oSetup);
            }
            catch (Exception ex)
            {
                // Any error in the work still gives a row in the Exception category, with the keys
                // and whatever fields were filled before the error. The Result stays a success, so
                // the batch goes on.
                oAnalysis.Exception = Describe(ReadingReviewExceptionType.UNEXPECTEDEXCEPTION);
                oAnalysis.ExceptionType = (int)ReadingReviewExceptionType.Exception;
                oAnalysis.ExceptionDescription = "Error analysing the meter position: " + ex.Message;
            }
            return result;
        }

        /// <summary>The current reading's values and the usage since the reading before it.</summary>
        private void FillCurrentReading(WaterMeterAnalysis p_oAnalysis, DataRow p_drCurrent, List<DataRow> p_lstHistory, bool p_bHasCurrent, out bool p_bDualRegister)
        {
            // A unit type configuration of 1 marks a dual register meter. Only such meters get
            // high readings and high usage.
            p_bDualRegister = Converter.CastToInt(p_drCurrent["configuration"]) == 1;

            p_oAnalysis.CurrentReadingKey = Converter.CastToInt(p_drCurrent["readingkey"]);
            p_oAnalysis.CurrentReadingDate = Convert.ToDateTime(p_drCurrent["readingdatetime"]);
            // Only an explicit "N" in iscycle makes the reading Additional.
            p_oAnalysis.ReadingType = Converter.CastToString(p_drCurrent["iscycle"]) == "N" ? ReadingType.Additional : ReadingType.Cycle;
            p_oAnalysis.NoReadFlag = Converter.CastToString(p_drCurrent["isnoread"]) == "Y" ? "Y" : "N";
            p_oAnalysis.CurrentEstimatedFlag = Converter.CastToString(p_drCurrent["isestimate"]);
            p_oAnalysis.AuditFlag = Converter.CastToString(p_drCurrent["auditflag"]);
            p_oAnalysis.ReaderCode = Converter.CastToString(p_drCurrent["readercode"]);
            p_oAnalysis.ProblemCode = Converter.CastToString(p_drCurrent["problemcode"]);
            p_oAnalysis.CurrentFieldNotes = Converter.CastToString(p_drCurrent["fieldnotes"]);
            // A reading with no asset keeps the position's installed meter as the meter that was
            // read.
            if (p_drCurrent["assetkey"] != DBNull.Value)
            {
                p_oAnalysis.ReadingCompKey = Converter.CastToInt(p_drCurrent["assetkey"]);
                p_oAnalysis.ReadingMeterId = Converter.CastToString(p_drCurrent["meterid"]);
                p_oAnalysis.ReadingUnitType = Converter.CastToString(p_drCurrent["unittype"]);
            }

            // A no-read ends here, with its flags and codes filled and its reading and usage left
            // null.
            if (!p_bHasCurrent)
            {
                return;
            }
            p_oAnalysis.CurrentReading = Converter.CastToDouble(p_drCurrent["reading"]);
            if (p_bDualRegister)
            {
                p_oAnalysis.CurrentHighReading = Converter.CastToDouble(p_drCurrent["highreading"]);
            }
            // Without an earlier actual read, the usage stays null. DecideException then skips the
            // zero, negative and no account tests.
            if (p_lstHistory.Count > 0)
            {
                DataRow drPrevious = p_lstHistory[0];
                // The usage is measured against the newest earlier actual read and rounded to 3
                // places; for example, 1250.5 after 1200.25 gives 50.25.
                p_oAnalysis.CurrentUsage = Math.Round(p_oAnalysis.CurrentReading.Value - Converter.CastToDouble(drPrevious["reading"]), 3);
                p_oAnalysis.CurrentBillable = p_oAnalysis.CurrentUsage;
                if (p_bDualRegister)
                {
                    p_oAnalysis.CurrentHighUsage = Math.Round(p_oAnalysis.CurrentHighReading.Value - Converter.CastToDouble(drPrevious["highreading"]), 3);
                }
                // Lists the previous key and then the current key, for example "801,905".
                p_oAnalysis.CurrentUsageReadingKeys = Converter.CastToString(drPrevious["readingkey"]) + "," + p_oAnalysis.CurrentReadingKey;
            }
        }

        /// <summary>The compare reading and compare usage that the batch's compare option names.</summary>
        private void FillCompareReading(WaterMeterAnalysis p_oAnalysis, DataRow p_drCurrent, List<DataRow> p_lstHistory, bool p_bDualRegister)
        {
            // These are indexes into the history, which is newest first. iCompare is the compare
            // reading, iBasis is the older reading its usage is measured from, and iPeriods is the
            // number of periods the difference is divided by.
            int iCompare = -1;
            int iBasis = -1;
            int iPeriods = 1;
            switch ((ReadingReviewComparisonOptions)m_oBatch.CompareOptions)
            {
                case ReadingReviewComparisonOptions.PreviousCycleReading:
                    // The newest earlier read that is not flagged as additional.
                    iCompare = p_lstHistory.FindIndex(r => Converter.CastToString(r["iscycle"]) != "N");
                    break;

                case ReadingReviewComparisonOptions.PreviousActualReading:
                    // The newest earlier read that is not an estimate.
                    iCompare = p_lstHistory.FindIndex(r => Converter.CastToString(r["isestimate"]) != "Y");
                    break;

                case ReadingReviewComparisonOptions.SameReadingLastYear:
                    // Without a current reading, the reference date is one year before today.
                    DateTime dtReference = (p_drCurrent != null ? Convert.ToDateTime(p_drCurrent["readingdatetime"]) : DateTime.Today).AddYears(-1);
                    double dNearest = double.MaxValue;
                    // The loop stops before the oldest entry, so the chosen reading always has an
                    // older read to measure its usage from. On equal distances the newer read is
                    // kept, because the test is strict. With a single entry, nothing is chosen.
                    for (int i = 0; i < p_lstHistory.Count - 1; i++)
                    {
                        double dDistance = Math.Abs((Convert.ToDateTime(p_lstHistory[i]["readingdatetime"]) - dtReference).TotalDays);
                        if (dDistance < dNearest)
                        {
                            dNearest = dDistance;
                            iCompare = i;
                        }
                    }
                    break;

                case ReadingReviewComparisonOptions.AverageOfLastThreeReadings:
                    // Averages over up to three periods, starting from the newest read. For
                    // example, history 400, 370, 330, 310 gives iPeriods 3 and basis 310, so the
                    // usage is (400 − 310) / 3 = 30. With a single read, iPeriods is 0 and no
                    // usage is worked out.
                    iCompare = p_lstHistory.Count > 0 ? 0 : -1;
                    iPeriods = Math.Min(3, p_lstHistory.Count - 1);
                    iBasis = iPeriods > 0 ? iPeriods : -1;
                    break;

                default:
                    // Any other option, the default one included, compares with the newest earlier
                    // read.
                    iCompare = p_lstHistory.Count > 0 ? 0 : -1;
                    break;
            }
            if (iCompare < 0)
            {
                return;
            }
            // For every option except the average, the basis is the read just older than the
            // compare read. The option test keeps the average without usage when it has no
            // periods.
            if (iBasis < 0 && (ReadingReviewComparisonOptions)m_oBatch.CompareOptions != ReadingReviewComparisonOptions.AverageOfLastThreeReadings)
            {
                iBasis = iCompare + 1 < p_lstHistory.Count ? iCompare + 1 : -1;
            }

            // The compare reading is filled even when no basis exists, in which case CompareUsage
            // stays null.
            DataRow drCompare = p_lstHistory[iCompare];
            p_oAnalysis.CompareReadingKey = Converter.CastToInt(drCompare["readingkey"]);
            p_oAnalysis.CompareReading = Converter.CastToDouble(drCompare["reading"]);
            if (p_bDualRegister)
            {
                p_oAnalysis.CompareHighReading = Converter.CastToDouble(drCompare["highreading"]);
            }
            p_oAnalysis.CompareEstimatedFlag = Converter.CastToString(drCompare["isestimate"]);

            if (iBasis < 0)
            {
                return;
            }
            DataRow drBasis = p_lstHistory[iBasis];
            // iPeriods is 1 for every option except the average, so the usage is then the plain
            // difference rounded to 3 places.
            p_oAnalysis.CompareUsage = Math.Round((p_oAnalysis.CompareReading.Value - Converter.CastToDouble(drBasis["reading"])) / iPeriods, 3);
            p_oAnalysis.CompareBillable = p_oAnalysis.CompareUsage;
            List<string> lstKeys = new List<string>();
            // The keys are listed from the basis up to the compare read, oldest first; for the
            // average example that is the keys at indexes 3, 2, 1, 0.
            for (int i = iBasis; i >= iCompare; i--)
            {
                lstKeys.Add(Converter.CastToString(p_lstHistory[i]["readingkey"]));
            }
            p_oAnalysis.CompareUsageReadingKeys = string.Join(",", lstKeys);
        }

        /// <summary>The setup of the unit type; null when the unit type has none.</summary>
        private ReadingReviewSetup FindSetup(string p_sUnitType)
        {
            // Setups with an empty unit type never match, so the default setup is found only
            // through m_oDefaultSetup. A null unit type finds nothing.
            foreach (ReadingReviewSetup oSetup in m_oSetups)
            {
                if (!string.IsNullOrEmpty(oSetup.UnitType) && oSetup.UnitType == p_sUnitType)
                {
                    return oSetup;
                }
            }
            return null;
        }

        /// <summary>
        /// The exception of the reading, tested in this order: no current reading, zero usage,
        /// negative usage, usage with no account, manual review on the position, a unit type with no
        /// setup, high, higher, highest and low, lower, lowest usage against the setup's limits,
        /// else normal usage.
        /// </summary>
        private ReadingReviewExceptionType DecideException(WaterMeterAnalysis p_oAnalysis, bool p_bHasCurrent, ReadingReviewSetup p_oSetup)
        {
            // The order of the tests sets priority: the first test that holds wins.
            if (!p_bHasCurrent)
            {
                return ReadingReviewExceptionType.NOREADING;
            }
            // The usage tests need a usage, so a current reading with no earlier read goes on to
            // the manual review test.
            if (p_oAnalysis.CurrentUsage.HasValue)
            {
                double dUsage = p_oAnalysis.CurrentUsage.Value;
                if (dUsage == 0)
                {
                    return ReadingReviewExceptionType.ZEROUSAGE;
                }
                if (dUsage < 0)
                {
                    return ReadingReviewExceptionType.NEGATIVEUSAGE;
                }
                // Reached only for a positive usage, because zero and negative usage have already
                // returned.
                if (p_oAnalysis.OldestAccountKey == NullDefault.IntDefault)
                {
                    return ReadingReviewExceptionType.NOACCOUNTUSAGE;
                }
            }
            if (p_oAnalysis.ManualReviewFlag == "Y")
            {
                return ReadingReviewExceptionType.MANUALREVIEW;
            }
            // A null setup means the unit type has none; the default setup is applied only after
            // this method returns.
            if (p_oSetup == null)
            {
                return ReadingReviewExceptionType.UNITTYPENOTFOUND;
            }
            // Each band is tested from its most extreme limit inward. For example, with High1 120,
            // High2 150 and High3 200, a percentage of 160 gives Higher Usage, and with Low1 80,
            // Low2 50 and Low3 20, a percentage of 45 gives Lower Usage.
            if (p_oAnalysis.UsagePercentage.HasValue)
            {
                double dPercentage = p_oAnalysis.UsagePercentage.Value;
                if (dPercentage >= p_oSetup.High3Percent)
                {
                    return ReadingReviewExceptionType.HIGHESTUSAGE;
                }
                if (dPercentage >= p_oSetup.High2Percent)
                {
                    return ReadingReviewExceptionType.HIGHERUSAGE;
                }
                if (dPercentage >= p_oSetup.High1Percent)
                {
                    return ReadingReviewExceptionType.HIGHUSAGE;
                }
                if (dPercentage <= p_oSetup.Low3Percent)
                {
                    return ReadingReviewExceptionType.LOWESTUSAGE;
                }
                if (dPercentage <= p_oSetup.Low2Percent)
                {
                    return ReadingReviewExceptionType.LOWERUSAGE;
                }
                if (dPercentage <= p_oSetup.Low1Percent)
                {
                    return ReadingReviewExceptionType.LOWUSAGE;
                }
            }
            return ReadingReviewExceptionType.NORMALEXCEPTION;
        }

        /// <summary>
        /// The category (tab) of the row: approved when the reading is ready to bill, else reader
        /// code or problem code when the reading's code is flagged as an exception, else acceptable
        /// for normal usage and exception for any other.
        /// </summary>
        private ReadingReviewExceptionType DecideCategory(WaterMeterAnalysis p_oAnalysis, ReadingReviewExceptionType p_enException, bool p_bApproved)
        {
            // Approval is tested first, so an approved reading leaves the reader code and problem
            // code tabs whatever its codes are.
            if (p_bApproved)
            {
                return ReadingReviewExceptionType.approvedRecords;
            }
            // When both codes are flagged, the reader code is tested first and decides the
            // category.
            if (IsExceptionCode(m_dictReaderCodes, p_oAnalysis.ReaderCode))
            {
                return ReadingReviewExceptionType.readerCode;
            }
            if (IsExceptionCode(m_dictProblemCodes, p_oAnalysis.ProblemCode))
            {
                return ReadingReviewExceptionType.problemCode;
            }
            if (p_enException == ReadingReviewExceptionType.NORMALEXCEPTION)
            {
                return ReadingReviewExceptionType.noException;
            }
            return ReadingReviewExceptionType.Exception;
        }

        private static bool IsExceptionCode(Dictionary<string, DataRow> p_dictCodes, string p_sCode)
        {
            DataRow drCode;
            // A missing code, or a code that is not in the table, never counts as an exception.
            return !string.IsNullOrEmpty(p_sCode) && p_dictCodes.TryGetValue(p_sCode, out drCode)
                && Converter.CastToString(drCode["exceptflag"]) == "Y";
        }

        #endregion

        #region Service requests and actions

        /// <summary>
        /// The re-read service request of the position raised in the current period, and for reader
        /// and problem code rows the service request and work order raised for the code (or
        /// "Create" when the code has a default request type or activity).
        /// </summary>
        private Result FillServiceRequests(WaterMeterAnalysis p_oAnalysis)
        {
            Result result = Result.Success;
            DataRow drRequest;
            // Set only when a request is found. RefreshServiceStatus clears these columns first,
            // so a request that has since been cancelled drops out.
            if (m_dictRereadRequests.TryGetValue(PositionKey(p_oAnalysis.AddressKey, p_oAnalysis.Position), out drRequest))
            {
                p_oAnalysis.ReReadServiceRequestNo = Converter.CastToInt(drRequest["servicerequestnumber"]);
                p_oAnalysis.IsRereadResolved = Converter.CastToString(drRequest["isresolved"]) == "Y" ? "Y" : "N";
            }

            string sCodeColumn = null;
            string sCode = null;
            Dictionary<string, DataRow> dictCodes = null;
            // Only reader code and problem code rows get the SerReq and WorkOrder columns.
            if (p_oAnalysis.ExceptionType == (int)ReadingReviewExceptionType.readerCode)
            {
                sCodeColumn = "readercode";
                sCode = p_oAnalysis.ReaderCode;
                dictCodes = m_dictReaderCodes;
            }
            else if (p_oAnalysis.ExceptionType == (int)ReadingReviewExceptionType.problemCode)
            {
                sCodeColumn = "problemcode";
                sCode = p_oAnalysis.ProblemCode;
                dictCodes = m_dictProblemCodes;
            }
            if (sCodeColumn != null)
            {
                // The code row decides whether "Create" is offered. DecideCategory gives these
                // categories only to codes that it finds in the same table.
                DataRow drCode = dictCodes[sCode];
                string sNumber;
                result += FindRequest("crm.servicerequest", "servicerequestnumber", sCodeColumn, sCode, p_oAnalysis, out sNumber);
                // A request already raised is shown as "number (status)". Otherwise "Create" is
                // offered when the code names a default request type, and
                // NullDefault.StringDefault is used when it names none.
                p_oAnalysis.SerReq = sNumber ?? (drCode["defsrprobkey"] != DBNull.Value ? m_sCREATE : NullDefault.StringDefault);
                result += FindRequest("workmanagement.workorder", "workordernumber", sCodeColumn, sCode, p_oAnalysis, out sNumber);
                p_oAnalysis.WorkOrder = sNumber ?? (drCode["actkey"] != DBNull.Value ? m_sCREATE : NullDefault.StringDefault);
            }
            return result.IsSuccess ? Result.Success : result;
        }

        /// <summary>"number (status)" of the newest request raised for the code at the position in the current period, or null.</summary>
        private Result FindRequest(string p_sTable, string p_sNumberColumn, string p_sCodeColumn, string p_sCode, WaterMeterAnalysis p_oAnalysis, out string p_sNumber)
        {
            p_sNumber = null;
            DBParameterCollection parameters = new DBParameterCollection();
            // Only requests for this code at this position raised in the current period are
            // searched. Of those, the highest number is taken.
            string sSql = "SELECT " + p_sNumberColumn + ", status FROM " + p_sTable
                + " WHERE " + p_sCodeColumn + " = " + parameters.AddValue(p_sCode)
                + " AND addresskey = " + parameters.AddValue(p_oAnalysis.AddressKey)
                + " AND position = " + parameters.AddValue(p_oAnalysis.Position)
                + " AND initiateddatetime >= " + parameters.AddValue(m_oCycle.PeriodStartDate)
                + " ORDER BY " + p_sNumberColumn + " DESC LIMIT 1";
            DataSet dsRequest = null;
            Result result = DataServices.ExecSQL(m_oProvider, sSql, parameters, ref dsRequest);
            if (result.IsSuccess && !result.IsNoDataFound)
            {
                DataRow drRequest = dsRequest.Tables[0].Rows[0];
                // Column 0 is the number column, whichever table was queried.
                p_sNumber = FormatRequest(Converter.CastToInt(drRequest[0]), Converter.CastToString(drRequest["status"]));
            }
            return result;
        }

        /// <summary>
        /// Brings the re-read request, service request and work order columns and the actions of
        /// the batch's rows up to the state of their requests (resolved, cancelled, newly raised).
        /// </summary>
        public Result RefreshServiceStatus()
        {
            Result result = Result.Success;
            // Loading is needed again because the requests and the period may have changed since
            // the rows were written.
            result += LoadReferenceData();
            if (!result.IsSuccess)
            {
                return result;
            }
            WaterMeterAnalysisCollection oRows = new WaterMeterAnalysisCollection();
            DBParameterCollection parameters = new DBParameterCollection();
            result += oRows.LoadByCondition("batchkey = " + parameters.AddValue(m_oBatch.WaterMeterReadingBatchKey), parameters);
            if (!result.IsSuccess || result.IsNoDataFound)
            {
                return result.IsSuccess ? Result.Success : result;
            }
            // Each row is updated on its own and no transaction is opened here. If one fails, the
            // loop stops and the rows updated before it keep their changes.
            foreach (WaterMeterAnalysis oRow in oRows)
            {
                // The stale values are cleared first, because FillServiceRequests only sets values
                // that it finds.
                oRow.ReReadServiceRequestNo = NullDefault.IntDefault;
                oRow.IsRereadResolved = NullDefault.StringDefault;
                oRow.SerReq = NullDefault.StringDefault;
                oRow.WorkOrder = NullDefault.StringDefault;
                result += FillServiceRequests(oRow);
                // Uses the same setup fallback as AnalyzePosition, so the refreshed actions match
                // those of a fresh analysis.
                ApplyActions(oRow, FindSetup(oRow.ReadingUnitType) ?? m_oDefaultSetup);
                if (result.IsSuccess)
                {
                    result += oRow.Update();
                }
                if (!result.IsSuccess)
                {
                    break;
                }
            }
            return result;
        }

        /// <summary>How the row shows a raised request: "number (status)".</summary>
        public static string FormatRequest(int p_iNumber, string p_sStatus)
        {
            // For example, 4512 and "OPEN" give "4512 (OPEN)". AddCodeRequest in
            // WaterMeterAnalysis uses the same format for requests it raises.
            return p_iNumber + " (" + p_sStatus + ")";
        }

        /// <summary>
        /// The actions of the row by its category: on exception and acceptable rows the default
        /// action of the setup for the exception ("Re-read", "Estimate" or none), the other action,
        /// "Approve" for an actual reading, and the state of a re-read request; on approved rows
        /// only the re-read request; none on reader and problem code rows.
        /// </summary>
        private static void ApplyActions(WaterMeterAnalysis p_oAnalysis, ReadingReviewSetup p_oSetup)
        {
            string sDefaultAction = NullDefault.StringDefault;
            string sOtherAction = NullDefault.StringDefault;
            string sReRead = NullDefault.StringDefault;
            string sApprove = NullDefault.StringDefault;

            // The re-read request number was filled by FillServiceRequests. Without a request, it
            // is whatever the row held, which RefreshServiceStatus has reset.
            int iRequest = p_oAnalysis.ReReadServiceRequestNo;
            // Only a number other than NullDefault.IntDefault and 1 counts as a raised request.
            bool bHasRequest = iRequest != NullDefault.IntDefault && iRequest != 1;
            ReadingReviewExceptionType enCategory = (ReadingReviewExceptionType)p_oAnalysis.ExceptionType;

            if (enCategory == ReadingReviewExceptionType.approvedRecords)
            {
                if (bHasRequest)
                {
                    sReRead = iRequest.ToString(CultureInfo.InvariantCulture);
                }
            }
            else if (enCategory == ReadingReviewExceptionType.Exception || enCategory == ReadingReviewExceptionType.noException)
            {
                // The exception is rebuilt from the stored description so that this also works for
                // rows loaded by RefreshServiceStatus.
                string sDefault = DefaultActionOf(p_oSetup, ToExceptionType(p_oAnalysis.Exception));
                // Here a no-read counts as a current reading too, because only its key is tested.
                // bActual then separates the real reads.
                bool bHasCurrent = p_oAnalysis.CurrentReadingKey != NullDefault.IntDefault;
                string sNoRead = (p_oAnalysis.NoReadFlag ?? NullDefault.StringDefault).ToUpper();
                bool bActual = bHasCurrent && sNoRead == "N";
                // A position with no meter installed gets no actions when it has no actual read.
                bool bNoRead = (!bHasCurrent || sNoRead == "Y") && p_oAnalysis.CurrentMeterId != null;

                // No re-read request yet: the setup's action is offered with the other action as
                // its alternative. For example, a no-read whose setup says "Re-read" gets Re-read
                // as the default, Estimate as the other action, and no Approve.
                if (!bHasRequest)
                {
                    if (bActual || bNoRead)
                    {
                        sDefaultAction = sDefault;
                        if (sDefault == m_sREREADAction)
                        {
                            sOtherAction = m_sESTIMATEAction;
                        }
                        else if (sDefault == m_sESTIMATEAction)
                        {
                            sOtherAction = m_sREREADAction;
                        }
                        else if (bNoRead)
                        {
                            // With no default action, a no-read is still offered Estimate.
                            sOtherAction = m_sESTIMATEAction;
                        }
                    }
                    // Approve is offered only for an actual read, never for a no-read or a missing
                    // reading.
                    if (bActual)
                    {
                        sApprove = m_sAPPROVEAction;
                    }
                }
                else if (p_oAnalysis.IsRereadResolved == "Y")
                {
                    // The re-read has already been done, so Re-read is not offered again and
                    // Estimate stays as the other action. An actual read can now be approved.
                    sDefaultAction = sDefault;
                    if (sDefault == m_sREREADAction)
                    {
                        sOtherAction = m_sESTIMATEAction;
                        sDefaultAction = NullDefault.StringDefault;
                    }
                    sApprove = m_sAPPROVEAction;
                    sReRead = iRequest + " Completed";
                }
                else
                {
                    // While the re-read is open, the only action offered is cancelling it; there
                    // is no default action and no Approve.
                    sReRead = iRequest + " Pending";
                    sOtherAction = m_sCANCELREREAD;
                }
            }

            // All four columns are always written, so categories that set nothing, such as reader
            // and problem code rows, get NullDefault.StringDefault for each.
            p_oAnalysis.DefaultAction = sDefaultAction;
            p_oAnalysis.OtherAction = sOtherAction;
            p_oAnalysis.ReRead = sReRead;
            p_oAnalysis.Approve = sApprove;
        }

        /// <summary>"Re-read", "Estimate" or "" as the setup says for the exception.</summary>
        private static string DefaultActionOf(ReadingReviewSetup p_oSetup, ReadingReviewExceptionType p_enException)
        {
            // Without any setup, not even the default one, no default action is offered.
            if (p_oSetup == null)
            {
                return NullDefault.StringDefault;
            }
            // Exceptions without a case here, such as manual review, unit type not found, normal
            // and unexpected, keep None and get no default action.
            ReadingDefaultAction enAction = ReadingDefaultAction.None;
            switch (p_enException)
            {
                case ReadingReviewExceptionType.NOREADING: enAction = p_oSetup.NoReadingDefaultAction; break;
                case ReadingReviewExceptionType.ZEROUSAGE: enAction = p_oSetup.ZeroUsageDefaultAction; break;
                case ReadingReviewExceptionType.NEGATIVEUSAGE: enAction = p_oSetup.NegativeUsageDefaultAction; break;
                case ReadingReviewExceptionType.NOACCOUNTUSAGE: enAction = p_oSetup.NoAccountDefaultAction; break;
                case ReadingReviewExceptionType.HIGHESTUSAGE: enAction = p_oSetup.High3DefaultAction; break;
                case ReadingReviewExceptionType.HIGHERUSAGE: enAction = p_oSetup.High2DefaultAction; break;
                case ReadingReviewExceptionType.HIGHUSAGE: enAction = p_oSetup.Hi1DefaultAction; break;
                case ReadingReviewExceptionType.LOWUSAGE: enAction = p_oSetup.Low1DefaultAction; break;
                case ReadingReviewExceptionType.LOWERUSAGE: enAction = p_oSetup.Low2DefaultAction; break;
                case ReadingReviewExceptionType.LOWESTUSAGE: enAction = p_oSetup.Low3DefaultAction; break;
            }
            // Only Reread and Estimate map to action texts; any other value gives
            // NullDefault.StringDefault.
            if (enAction == ReadingDefaultAction.Reread)
            {
                return m_sREREADAction;
            }
            if (enAction == ReadingDefaultAction.Estimate)
            {
                return m_sESTIMATEAction;
            }
            return NullDefault.StringDefault;
        }

        #endregion

        private static string PositionKey(object p_objAddressKey, object p_objPosition)
        {
            // Keys are built both from DataRow values and from int properties, for example 1042
            // and 2 give "1042_2". Both must render the same text, or the lookups will miss.
            return Converter.CastToString(p_objAddressKey) + "_" + Converter.CastToString(p_objPosition);
        }
    }
}
