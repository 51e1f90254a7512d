/*
 * Supports the water reading review screen: it finds reading review setups, builds exception
 * reader code and problem code breakdowns, styles the review grids, fills the route and compare
 * drop-downs, and switches tabs. Breakdowns are built in one of two ways: by counting a loaded
 * table's rows per code from a code collection, or by SQL that groups analysis rows and runs a
 * separate total count query. Each grid delegate takes the DataTable behind its grid's
 * DataViewPager and passes it to a Populate method, which hides columns the user's licenses don't
 * cover and colours each row through AssignColorsToMeterReadingColumns. A tab change maps the tab
 * id to a CurrentSelectedTab, saves it in state, then fills, populates and selects the tab, in
 * that order. The GetGridName, GetSummaryBreakupUrl and GetSummaryBreakupUCCName helpers map that
 * saved tab to the grid, summary page and container it uses.
 */
using System;
using System.Data;
using System.Text;
using System.Drawing;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.Core.Business;
using Welririx.Core.Prefs;
using Welririx.Resources;
using Welririx.CRM;
using Welririx.WorkManagement;
using Welririx.AssetManagement.Water;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.MeterManagement.Water
{
    /// <summary>
    /// This application is used to list and report on the water readings for a route
    /// </summary>
    public partial class WaterReadingsReviewApplet : VisualApplet
    {
        #region Private method

        /// <summary>
        /// Method which returns ReadingReviewSetup for a particular MeterType.
        /// </summary>
        private Result GetReadingReviewSetupForMeterType(string p_sReadingUnitType,
                                                                  out IReadingReviewSetup p_objReadingReviewSetup)
        {
            // Errors are added to the result with +=, so a caller must check it: on error the out
            // setup can still be null.
            Result result = Result.Success;
            bool isFound = false;
            p_objReadingReviewSetup = null;

            string sMeterType = NullDefault.StringDefault;

            IReadingReviewSetupCollection rrCollection =
                CompList.GetByID(m_READINGREVIEWSETUPS) as IReadingReviewSetupCollection;

            if (rrCollection != null)
            {
                // The argument must not be null, because Trim is called on it; a blank meter type
                // skips the search and goes straight to the default setup.
                if (p_sReadingUnitType.Trim() != NullDefault.StringDefault)
                {
                    sMeterType = p_sReadingUnitType;
                    foreach (IReadingReviewSetup rr in rrCollection)
                    {
                        // Exact, case-sensitive match on the meter type code, and the first match
                        // wins. If the type is "W1" and no setup has code "W1", isFound stays
                        // false and the default below is used.
                        if (sMeterType == rr.MeterType.Code)
                        {
                            isFound = true;
                            p_objReadingReviewSetup = rr;
                            break;
                        }
                    }
                }

                // Fallback: when no type-specific setup matches, the default setup component from
                // CompList is returned instead.
                if (!isFound)
                {
                    IReadingReviewSetup rrDefault = CompList.GetByID(m_READINGREVIEWSETUPDefault)
                                                               as IReadingReviewSetup;
                    if (rrDefault != null)
                    {
                        p_objReadingReviewSetup = rrDefault;
                    }
                    else
                    {
                        result += new Result(this, ResultCodesApplet.NULLCompList, ResultSeverity.Error,
                                              "ReadingReviewSetup is null in GetReadngReviewSetupForMeter");
                    }
                }
            }
            else
            {
                // With no collection, the default setup is not tried either, so the out value
                // stays null.
                result += new Result(this, ResultCodesApplet.NULLCompList, ResultSeverity.Error,
                                      "Unable to read the ReadingReviewSetupCollection object from Complist.");
            }

            return result;
        }

        /// <summary>
        /// Method to split a key column into route id, address key and position.
        /// </summary>
        private Result GetValuesFromKeyColumn(string p_sKeyColumn, out string p_sRouteId,
                                                   out int p_iAddressKey, out int p_iPosition)
        {
            Result result = Result.Success;

            // Arguments of OUT direction should be initialized first.
            p_sRouteId = NullDefault.StringDefault;
            // The out values hold defaults first, so on a parse failure every part not yet parsed
            // keeps its default.
            p_iAddressKey = NullDefault.IntDefault;
            p_iPosition = NullDefault.IntDefault;

            try
            {
                // The key has the form "route_address_position": for example "R07_1520_3" gives
                // route "R07", address key 1520 and position 3. Fewer than three parts throw an
                // index error, which is caught below, and parts after the third are ignored. The
                // route id must not contain '_', since every underscore starts a new part.
                string[] keyParts = p_sKeyColumn.Split(new char[] { '_' });

                p_sRouteId = Converter.CastToString(keyParts[0]);
                p_iAddressKey = Converter.CastToInt(keyParts[1]);
                p_iPosition = Converter.CastToInt(keyParts[2]);
            }
            catch (Exception exp)
            {
                // The catch turns both index and conversion failures into an error result. Values
                // parsed before the failure, such as the route id, stay assigned.
                result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error,
                                      "Error occurred while retrieving values from KeyColumn", exp);
            }

            return result;
        }

        /// <summary>
        /// Method to convert Integer to System.Drawing.Color
        /// </summary>
        private Color IntToColor(int p_iValue)
        {
            // The integer goes to WebColorConverter as its decimal string, so it must be a form
            // that converter accepts. Nothing here catches a conversion failure, so the exception
            // reaches the caller.
            System.Web.UI.WebControls.WebColorConverter converter = new System.Web.UI.WebControls.WebColorConverter();
            string strColor = Converter.CastToString(p_iValue);
            Color clr = (Color)converter.ConvertFrom(strColor);

            return clr;
        }

        /// <summary>
        /// Method to load exception reader codes.
        /// </summary>
        private Result LoadExceptionReaderCodes(DataTable p_dTableReaderCode,
                                                     out int p_iTotalReaderCodeCount,
                                                     ref DataTable p_dTableReaderCodeBreakUp)
        {
            // Counts exception reader codes in a table already loaded: for each code in the
            // exception reader code collection, it counts the source rows that carry that code. It
            // adds one breakup row per code found and returns the sum of those counts.
            Result result = Result.Success;

            // Arguments of OUT direction should be initialized first.
            p_iTotalReaderCodeCount = NullDefault.IntDefault;
            // The total builds up in a local and is copied to the out value only at the end, so
            // even after an exception the caller gets the count reached so far.
            int iTotalReaderCodeCount = NullDefault.IntDefault;

            try
            {
                // NewComponent may return null; that case is reported below, and the counting step
                // is skipped.
                IMeterReaderCodeCollection meterReaderCodes
                                                     = NewComponent(m_METERREADERCODECOLLECTIONMoniker, CurrentUser)
                                                        as IMeterReaderCodeCollection;

                // Add data columns with default values.
                p_dTableReaderCodeBreakUp.Columns.Add(new DataColumn("gcReaderCode", typeof(string)));
                // The breakup table must not already have these columns, or Add throws and the
                // catch records a failure. The column order must match the object array passed to
                // Rows.Add below.
                p_dTableReaderCodeBreakUp.Columns.Add(new DataColumn("gcReaderCodeCount", typeof(int)));
                p_dTableReaderCodeBreakUp.Columns.Add(new DataColumn("gcSRRequestType", typeof(string)));
                p_dTableReaderCodeBreakUp.Columns.Add(new DataColumn("gcWORequestType", typeof(string)));

                if (meterReaderCodes != null)
                {
                    result += meterReaderCodes.LoadExceptionReaderCodes();
                }
                else
                {
                    result += new Result(this, ResultCodesApplet.NULLObject, ResultSeverity.Error,
                                              "MeterReaderCodes object is null in OnSelectReaderCodeTab");
                }

                // Counting runs only when the codes loaded and some were found; otherwise the
                // breakup keeps its columns but no rows, and the total keeps its default.
                if (result.IsSuccess && !result.IsNoDataFound)
                {
                    DataRow[] rowsReaderCode;

                    // Get count for each reader code
                    foreach (IMeterReaderCode meterReaderCode in meterReaderCodes)
                    {
                        // Select returns the source rows whose ReaderCode column equals this code,
                        // so the source table must have a ReaderCode column.
                        rowsReaderCode = p_dTableReaderCode.Select("ReaderCode = '" + meterReaderCode.Code + "'");

                        // Codes with no matching rows get no breakup row. For example, with 3 rows
                        // of "AB", 2 of "CD" and none of "EF", the breakup gets (AB,3) and (CD,2),
                        // and the total is 5.
                        if (rowsReaderCode.Length > NullDefault.IntDefault)
                        {
                            p_dTableReaderCodeBreakUp.Rows.Add(new object[] {
                                meterReaderCode.Code,
                                rowsReaderCode.Length,
                                meterReaderCode.RequestType.RequestType,
                                meterReaderCode.WOActivity.ActivityCode
                            });

                            // The running total equals the sum of the counts in the breakup rows
                            // added.
                            iTotalReaderCodeCount += rowsReaderCode.Length;
                        }
                    }
                }

                // Accept all the changes
                p_dTableReaderCodeBreakUp.AcceptChanges();
            }
            catch (Exception exp)
            {
                result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error,
                                      "Exception occurred in LoadExceptionReaderCodes", exp);
            }

            // Assigned after the try/catch so it holds whatever was counted, even if an exception
            // was caught.
            p_iTotalReaderCodeCount = iTotalReaderCodeCount;

            return result;
        }

        /// <summary>
        /// Builds the problem code breakdown from SQL instead of a loaded table. exceptiontype
        /// fills {0}, and whereSuffix is inserted as-is at {1} right after the EXCEPTIONTYPE
        /// condition, so it must be a full SQL fragment that starts with a connector such as AND.
        /// </summary>
        private Result LoadExceptionProblemCodes(int exceptiontype, String whereSuffix, ref DataTable dt, out int count)
        {
            StringBuilder sb = new StringBuilder();
            StringBuilder sbCount = new StringBuilder();
            Result result = Result.Success;

            DataSet dataSet = null;
            count = 0;

            // Groups matching analysis rows by problem code and joins the default SR problem code
            // and WO activity code. The aliases match the columns of the table-based breakup, so
            // either source fits the same breakup grid.
            sb.Append(@"SELECT METERPROBLEMCODE.code AS gcProblemCode,count(*)AS gcProblemCodeCount,P.PROBCODE AS gcSRRequestType,DF.ACTCODE AS gcWORequestType ");
            sb.Append(@"FROM AssetManagement_Water.METERPROBLEMCODE METERPROBLEMCODE,metermanagement_water.watermeteranalysis WA , ");
            // These are inner joins, so a problem code whose DEFSRPROBKEY or ACTKEY has no
            // matching row drops out of the grouped result.
            sb.Append(@"WORKMANAGEMENT.ACTDEFN DF,CRM.PROBDEFN P ");
            sb.Append(@"WHERE  METERPROBLEMCODE.EXCEPTFLAG='Y' AND METERPROBLEMCODE.CODE<>' ' ");
            sb.Append(@"and wa.PROBLEMCODE= METERPROBLEMCODE.code and wa.EXCEPTIONTYPE = {0} {1} ");
            sb.Append(@"AND P.PROBKEY=METERPROBLEMCODE.DEFSRPROBKEY ");
            sb.Append(@"AND DF.ACTKEY=METERPROBLEMCODE.ACTKEY ");
            sb.Append(@"group by METERPROBLEMCODE.code,P.PROBCODE,DF.ACTCODE ");

            // The count query leaves out the PROBDEFN and ACTDEFN joins. It counts every matching
            // analysis row, so the total can be larger than the sum of the grouped counts.
            sbCount.Append(@"SELECT count(METERPROBLEMCODE.CODE) ");
            sbCount.Append(@"FROM AssetManagement_Water.METERPROBLEMCODE METERPROBLEMCODE,metermanagement_water.watermeteranalysis WA ");
            sbCount.Append(@"WHERE  METERPROBLEMCODE.EXCEPTFLAG='Y' AND METERPROBLEMCODE.CODE<>' ' ");
            sbCount.Append(@"and wa.PROBLEMCODE= METERPROBLEMCODE.code and wa.EXCEPTIONTYPE = {0} {1} ");



            // whereSuffix is a format argument, not part of the format string, so braces inside it
            // are copied as they are.
            string selectQuery = String.Format(sb.ToString(), exceptiontype.ToString(), whereSuffix);

            result += DataServices.ExecSQL(CurrentUser.GetProvider(), selectQuery, null, ref dataSet);

            if (result.IsSuccess)
            {
                // dt is replaced with the first result table, not filled, so the table the caller
                // passed in is swapped out.
                dt = dataSet.Tables[0];

            }
            selectQuery = string.Format(sbCount.ToString(), exceptiontype.ToString(), whereSuffix);

            // The count query runs even if the first query failed. The result then already carries
            // the error, IsSuccess is false, and count stays 0.
            result += DataServices.ExecSQL(CurrentUser.GetProvider(), selectQuery, null, ref dataSet);

            if (result.IsSuccess)
            {
                // The count query returns a single scalar, read from the first cell of the first
                // row.
                count = Converter.ConvertToInt32(dataSet.Tables[0].Rows[0][0]);

            }


            return result;
        }

        /// <summary>
        /// Same two-query pattern as the SQL problem code loader, but it joins analysis rows on
        /// wa.readercode against METERREADERCODE. It fills the gcReaderCode column set and counts
        /// with the same rules for whereSuffix, replacement of dt and failures.
        /// </summary>
        private Result LoadExceptionReaderCodes(int exceptiontype, String whereSuffix, ref DataTable dt, out int count)
        {
            StringBuilder sb = new StringBuilder();
            StringBuilder sbCount = new StringBuilder();

            Result result = Result.Success;

            DataSet dataSet = null;
            count = 0;

            sb.Append(@"SELECT METERREADERCODE.code AS gcReaderCode,count(*)AS gcReaderCodeCount,P.PROBCODE AS gcSRRequestType,DF.ACTCODE AS gcWORequestType ");
            sb.Append(@"FROM AssetManagement_Water.METERREADERCODE METERREADERCODE,metermanagement_water.watermeteranalysis WA , ");
            sb.Append(@"WORKMANAGEMENT.ACTDEFN DF,CRM.PROBDEFN P ");
            sb.Append(@"WHERE  METERREADERCODE.EXCEPTFLAG='Y' AND METERREADERCODE.CODE<>' ' ");
            sb.Append(@"and wa.readercode= METERREADERCODE.code and wa.EXCEPTIONTYPE = {0} {1} ");
            sb.Append(@"AND P.PROBKEY=METERREADERCODE.DEFSRPROBKEY ");
            sb.Append(@"AND DF.ACTKEY=METERREADERCODE.ACTKEY ");
            sb.Append(@"group by METERREADERCODE.code,P.PROBCODE,DF.ACTCODE ");

            // As with problem codes, this total skips the PROBDEFN and ACTDEFN joins, so it counts
            // analysis rows that the grouped query may drop.
            sbCount.Append(@"SELECT count(METERREADERCODE.CODE) ");
            sbCount.Append(@"FROM AssetManagement_Water.METERREADERCODE METERREADERCODE,metermanagement_water.watermeteranalysis WA ");
            sbCount.Append(@"WHERE  METERREADERCODE.EXCEPTFLAG='Y' AND METERREADERCODE.CODE <>' ' ");
            sbCount.Append(@"and wa.readercode= METERREADERCODE.code and wa.EXCEPTIONTYPE = {0} {1} ");



            string selectQuery = string.Format(sb.ToString(), exceptiontype.ToString(), whereSuffix);

            result += DataServices.ExecSQL(CurrentUser.GetProvider(), selectQuery, null, ref dataSet);

            if (result.IsSuccess)
            {
                dt = dataSet.Tables[0];

            }
            selectQuery = string.Format(sbCount.ToString(), exceptiontype.ToString(), whereSuffix);

            result += DataServices.ExecSQL(CurrentUser.GetProvider(), selectQuery, null, ref dataSet);

            if (result.IsSuccess)
            {
                count = Converter.ConvertToInt32(dataSet.Tables[0].Rows[0][0]);

            }


            return result;
        }



        /// <summary>
        /// Method to load exception Problem codes.
        /// </summary>
        private Result LoadExceptionProblemCodes(DataTable p_dTableProblemCode,
                                                     out int p_iTotalProblemCodeCount,
                                                     ref DataTable p_dTableProblemCodeBreakUp)
        {
            // Problem code counterpart of the table-based reader code loader. It matches the
            // source table's ProblemCode column against each exception problem code, adds a
            // breakup row per code found, and totals the counts.
            Result result = Result.Success;

            // Arguments of OUT direction should be initialized first.
            p_iTotalProblemCodeCount = NullDefault.IntDefault;
            // Kept in a local and copied to the out value after the try/catch, so a partial total
            // still comes back after an exception.
            int iTotalProblemCodeCount = NullDefault.IntDefault;

            try
            {
                IMeterProblemCodeCollection meterProblemCodes
                                                     = NewComponent(m_METERPROBLEMCODECOLLECTIONMoniker, CurrentUser)
                                                        as IMeterProblemCodeCollection;

                // Add data columns with default values.
                p_dTableProblemCodeBreakUp.Columns.Add(new DataColumn("gcProblemCode", typeof(string)));
                // The columns must not already exist on the breakup table, and their order must
                // match the object array in Rows.Add below.
                p_dTableProblemCodeBreakUp.Columns.Add(new DataColumn("gcProblemCodeCount", typeof(int)));
                p_dTableProblemCodeBreakUp.Columns.Add(new DataColumn("gcSRRequestType", typeof(string)));
                p_dTableProblemCodeBreakUp.Columns.Add(new DataColumn("gcWORequestType", typeof(string)));

                if (meterProblemCodes != null)
                {
                    result += meterProblemCodes.LoadExceptionProblemCodes();
                }
                else
                {
                    result += new Result(this, ResultCodesApplet.NULLObject, ResultSeverity.Error,
                                              "MeterProblemCodes object is null in LoadProblemCodes");
                }

                // Rows are counted only when the code load succeeded and found data.
                if (result.IsSuccess && !result.IsNoDataFound)
                {
                    DataRow[] rowsProblemCode;

                    // Get count for each problem code
                    foreach (IMeterProblemCode meterProblemCode in meterProblemCodes)
                    {
                        // The source table must have a ProblemCode column. Codes that match no
                        // rows are skipped by the check that follows.
                        rowsProblemCode = p_dTableProblemCode.Select("ProblemCode = '" + meterProblemCode.Code + "'");

                        if (rowsProblemCode.Length > NullDefault.IntDefault)
                        {
                            p_dTableProblemCodeBreakUp.Rows.Add(new object[] {
                                meterProblemCode.Code,
                                rowsProblemCode.Length,
                                meterProblemCode.RequestType.RequestType,
                                meterProblemCode.WOActivity.ActivityCode
                            });

                            iTotalProblemCodeCount += rowsProblemCode.Length;
                        }
                    }
                }

                // Accept all the changes
                p_dTableProblemCodeBreakUp.AcceptChanges();
            }
            catch (Exception exp)
            {
                result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error,
                                      "Exception occurred in LoadExceptionReaderCodes", exp);
            }

            p_iTotalProblemCodeCount = iTotalProblemCodeCount;

            return result;
        }

        /// <summary>
        /// Method to populate Acceptable Grid.
        /// </summary>
        private Result PopulateAcceptableGrid(GridState gdAcceptable, DataTable p_dTableAcceptable)
        {
            // Styles the acceptable readings grid: it hides the billing-only column when needed,
            // sets the view's sort order and colours every data row.
            Result result = Result.Success;

            // Clears cell attributes left from the last pass before colours are assigned again row
            // by row.
            gdAcceptable.ClearCellAttributes();

            if (gdAcceptable != null)
            {
                // HideAlways hides the oldest account column whenever the user has no Billing
                // license.
                if (!CurrentUser.HasLicense("Billing"))
                    gdAcceptable.Columns["OldestAccountNo"].HideAlways = true;

                // Sorting DefaultView changes only the order of anything bound to that view. The
                // loop below walks Rows in stored order, which is not affected.
                p_dTableAcceptable.DefaultView.Sort = "RouteId, IndexNo";

                foreach (DataRow row in p_dTableAcceptable.Rows)
                {
                    // Each row is coloured using its WaterMeterAnalysisKey value to find its
                    // cells. Results add up, so a failing row does not stop the rows after it.
                    result += AssignColorsToMeterReadingColumns(row, gdAcceptable,
                                                                 "WaterMeterAnalysisKey");
                }
            }

            return result;
        }

        /// <summary>
        /// Method to populate Approved Grid.
        /// </summary>
        private Result PopulateApprovedGrid(GridState gdApproved, DataTable p_dTableApproved)
        {
            // Same steps as the acceptable grid, applied to the approved readings grid.
            Result result = Result.Success;

            gdApproved.ClearCellAttributes();

            if (gdApproved != null)
            {
                if (!CurrentUser.HasLicense("Billing"))
                    gdApproved.Columns["OldestAccountNo"].HideAlways = true;

                p_dTableApproved.DefaultView.Sort = "RouteId, IndexNo";

                foreach (DataRow row in p_dTableApproved.Rows)
                {
                    result += AssignColorsToMeterReadingColumns(row, gdApproved,
                                                               "WaterMeterAnalysisKey");
                }
            }

            return result;
        }

        /// <summary>
        /// Method to populate CompareOptionsDropDown
        /// </summary>
        private Result PopulateCompareOptionsDropDown()
        {
            // Fills the compare drop-down from the route's reading review compare options. If the
            // control is not found, it returns success and does nothing.
            Result result = Result.Success;

            DropDownBox ddlCompare = (DropDownBox)FindControl(m_ddlCompare);

            if (ddlCompare != null)
            {
                DataTable dataTable = new DataTable();
                // The route comes from CompList; a missing route is reported as an error, and no
                // items are added.
                IRoute objRoute = CompList.GetByID(m_ROUTE) as IRoute;  //RoutKey not required here.

                if (objRoute != null)
                {
                    // The returned table must have "value" and "id" columns, which the loop below
                    // reads for each item.
                    result += objRoute.GetReadingReviewCompareOptions(ref dataTable);
                }
                else
                {
                    result += new Result(this, ResultCodesApplet.NULLObject, ResultSeverity.Error,
                                              "Route object is null in PopulteCompareOptionsDropDown");
                }

                if (result.IsSuccess)
                {
                    foreach (DataRow row in dataTable.Rows)
                    {
                        // A row missing either column throws. The error is recorded, and the break
                        // stops adding further items while keeping the items already added.
                        try
                        {
                            ddlCompare.Items.Add(new DropDownItem(Converter.CastToString(row["value"]),
                                                                   Converter.CastToString(row["id"]),
                                                                   NullDefault.StringDefault));
                        }
                        catch (System.Exception exp)
                        {
                            result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error,
                                                  "Unable to add ComparisonOption to DropDown", exp);
                            break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Method to Set the User preference
        /// </summary>
        private Result SetUserpreference()
        {
            // Restores three saved preferences for the current employee under the
            // MeterManagement_Water category. Each is applied only if a value was stored, and each
            // is applied on its own.
            Result result = Result.Success;

            object objCompare = CurrentUser.Preferences.Get(CurrentUser.Employee.EmployeeID,
                                                             "MeterManagement_Water",
                                                             "ReadingReviewCompareOption");

            object objDisplayType = CurrentUser.Preferences.Get(CurrentUser.Employee.EmployeeID,
                                                             "MeterManagement_Water",
                                                             "ReadingReviewDisplayReadingType");

            object objUpdateStatus = CurrentUser.Preferences.Get(CurrentUser.Employee.EmployeeID,
                                                             "MeterManagement_Water",
                                                             "ReadingReviewUpdateOperationalStatus");

            if (objCompare != null)
            {
                result += SetControlValueContaining(m_ddlCompare, objCompare);
            }
            if (objDisplayType != null)
            {
                // This control is found by the literal name "ddConditional" rather than by a name
                // field.
                result += SetControlValueContaining("ddConditional", objDisplayType);
            }
            if (objUpdateStatus != null)
            {
                result += SetControlValueContaining(m_cbUpdateStatus, objUpdateStatus);
            }

            return result;
        }

        /// <summary>
        /// Method to populate Exception Grid.
        /// </summary>
        private Result PopulateExceptionGrid(GridState gdException, DataTable p_dTableException)
        {
            // Same steps as the acceptable grid, applied to the exception readings grid.
            Result result = Result.Success;

            gdException.ClearCellAttributes();

            if (gdException != null)
            {
                if (!CurrentUser.HasLicense("Billing"))
                    gdException.Columns["OldestAccountNo"].HideAlways = true;

                p_dTableException.DefaultView.Sort = "RouteId, IndexNo";

                foreach (DataRow row in p_dTableException.Rows)
                {
                    result += AssignColorsToMeterReadingColumns(row, gdException,
                                                                 "WaterMeterAnalysisKey");
                }
            }
            return result;
        }

        /// <summary>
        /// Method to populate Reader Code Grid.
        /// </summary>
        private Result PopulateReaderCodeGrid(GridState gdReaderCode, DataTable p_dTableReaderCode)
        {
            // Styles the reader code grid. Unlike the reading grids, it sets no sort, it also
            // hides the WorkOrder column without a Work Management license, and it finds each
            // row's cells by the key column named in m_SVKeyColumn.
            Result result = Result.Success;

            gdReaderCode.ClearCellAttributes();

            if (gdReaderCode != null)
            {
                if (!CurrentUser.HasLicense("Billing"))
                    gdReaderCode.Columns["OldestAccountNo"].HideAlways = true;

                if (!CurrentUser.HasLicense("Work Management"))
                    gdReaderCode.Columns["WorkOrder"].HideAlways = true;

                foreach (DataRow row in p_dTableReaderCode.Rows)
                {
                    result += AssignColorsToMeterReadingColumns(row, gdReaderCode,
                                                                 m_SVKeyColumn);
                }
            }

            return result;
        }

        /// <summary>
        /// Method to populate Problem Code Grid.
        /// </summary>
        private Result PopulateProblemCodeGrid(GridState gdProblemCode, DataTable p_dTableProblemCode)
        {
            // Like the reader code grid, but it clears no cell attributes and does not check the
            // Work Management license.
            Result result = Result.Success;

            if (gdProblemCode != null)
            {
                if (!CurrentUser.HasLicense("Billing"))
                    gdProblemCode.Columns["OldestAccountNo"].HideAlways = true;

                foreach (DataRow row in p_dTableProblemCode.Rows)
                {
                    result += AssignColorsToMeterReadingColumns(row, gdProblemCode,
                                                                 m_SVKeyColumn);
                }
            }

            return result;
        }

        /// <summary>
        /// Method to populate Route DropDown.
        /// </summary>
        private Result PopulateRouteDropDown(string p_sCycleCode, string routeId)
        {
            // Loads the route control into its container first, then fills its drop-down with an
            // "All" item followed by the routes of the given reading cycle in ascending RouteId
            // order.
            Result result = Result.Success;

            IRouteCollection routeCollection = NewComponent(m_ROUTECOLLECTIONMoniker,
                                                             CurrentUser) as IRouteCollection;

            // The swap happens before the route lookup, and a failed swap stops both the route
            // load and the drop-down fill.
            result += SwapView(m_RouteContainer, PagePath + m_RouteControlUrl);

            // The collection is loaded only when a cycle code is given; otherwise no Load call is
            // made before the routes are listed.
            if (result.IsSuccess && p_sCycleCode != NullDefault.StringDefault)
            {
                if (routeCollection != null)
                {
                    routeCollection.ReadingCycle = p_sCycleCode;
                    routeCollection.SetOrderBy("RouteId",
                                                OrderByDirection.Ascending);

                    result += routeCollection.Load();
                }
                else
                {
                    result += new Result(this, 100, ResultSeverity.Error,
                                          "Null object reference in PopulateRouteDropDown().");
                }
            }

            #region populate Route DropDown

            if (result.IsSuccess)
            {
                DropDownBox ddRoute = FindControl(m_ddRouteDropDown) as DropDownBox;

                if (ddRoute != null)
                {
                    DropDownItem ddRouteItem = new DropDownItem();

                    // "All" is always the first item, ahead of the routes.
                    ddRouteItem.Text = "All";
                    ddRouteItem.Value = 1.ToString();

                    ddRoute.AddItem(ddRouteItem);

                    DropDownItem newRouteItem;

                    foreach (IRoute route in routeCollection)
                    {
                        newRouteItem = new DropDownItem();
                        newRouteItem.Text = route.RouteId;
                        // The display text is the route id, and the item value is the route key as
                        // a string.
                        newRouteItem.Value = Converter.CastToString(route.RouteKey);

                        ddRoute.AddItem(newRouteItem);
                    }

                    // With no route id given, "All" is selected; otherwise the item whose text
                    // equals the route id is selected.
                    if (routeId == NullDefault.StringDefault)
                    {
                        ddRoute.SelectedText = "All";
                    }
                    else
                    {
                        ddRoute.SelectedText = routeId;
                    }

                    // Queues a command that puts focus on the route drop-down by its decorated
                    // name.
                    result += Page.AddCommand(new CmdSetFocus(GetDecoratedName(m_ddRouteDropDown)));
                }
                else
                {
                    result += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Error,
                                          "Route dropdown control was not found in PopulateRouteDropDown");
                }
            }

            #endregion

            return result;
        }

        /// <summary>
        /// Delegate method to populate Acceptable Grid
        /// </summary>
        public void AcceptableDelegate(GridState grid)
        {
            // Grid callback: the grid's DataSource must be a DataViewPager, or the cast throws.
            // Its DataTable is passed with the grid to PopulateAcceptableGrid.
            Result result = Result.Success;

            // Get data table from the grid
            DataTable dt = ((DataViewPager)grid.DataSource).Table.DataTable;

            result += PopulateAcceptableGrid(grid, dt);
        }

        /// <summary>
        /// Delegate method to populate ReaderCode grid
        /// </summary>
        public void ReaderCodesDelegate(GridState grid)
        {
            // Same callback pattern, routing the pager's table to PopulateReaderCodeGrid.
            Result result = Result.Success;

            // Get data table from the grid
            DataTable dt = ((DataViewPager)grid.DataSource).Table.DataTable;

            result += PopulateReaderCodeGrid(grid, dt);
        }

        /// <summary>
        /// Delegate method to populate ProblemCode grid
        /// </summary>
        public void ProblemCodesDelegate(GridState grid)
        {
            // Same callback pattern, routing the pager's table to PopulateProblemCodeGrid.
            Result result = Result.Success;

            // Get data table from the grid
            DataTable dt = ((DataViewPager)grid.DataSource).Table.DataTable;

            result += PopulateProblemCodeGrid(grid, dt);
        }

        /// <summary>
        /// Delegate method to populate Approved grid
        /// </summary>
        public void ApprovedDelegate(GridState grid)
        {
            // Same callback pattern, routing the pager's table to PopulateApprovedGrid.
            Result result = Result.Success;

            // Get data table from the grid
            DataTable dt = ((DataViewPager)grid.DataSource).Table.DataTable;
            result += PopulateApprovedGrid(grid, dt);
        }

        /// <summary>
        /// Delegate method to populate Exception grid.
        /// </summary>
        public void ExceptionDelegate(GridState grid)
        {
            // Same callback pattern, routing the pager's table to PopulateExceptionGrid.
            Result result = Result.Success;

            // Get data table from the grid
            DataTable dt = ((DataViewPager)grid.DataSource).Table.DataTable;
            result += PopulateExceptionGrid(grid, dt);
        }

        #endregion Private method


        #region Public member
        /// <param name="ids">ids[0] = "tpException" or "tpAcceptable" ...</param>
        public Result OnValidateTabPage(params object[] ids)
        {
            // Handles a tab change: it maps the tab id to a CurrentSelectedTab, stores it, then
            // fills, populates and selects that tab.
            Result result = Result.Success;

            CurrentSelectedTab selectedTab = CurrentSelectedTab.None;
            // ids[0] must be a string, or the cast throws. An id not listed below leaves the tab
            // as None, and getCurrentTab later reads None as Exception.
            string sTabName = (string)ids[0];
            switch (sTabName)
            {
                case "tpException":
                    selectedTab = CurrentSelectedTab.Exception;
                    break;
                case "tpAcceptable":
                    selectedTab = CurrentSelectedTab.Acceptable;
                    break;
                case "tpApproved":
                    selectedTab = CurrentSelectedTab.Approved;
                    break;
                case "tpReaderCode":
                    selectedTab = CurrentSelectedTab.ReaderCode;
                    break;
                case "tpProblemCode":
                    selectedTab = CurrentSelectedTab.ProblemCode;
                    break;
                default:
                    // Unknown Tab defiend on page
                    break;
            }

            // Set on every tab change, before the fill and populate calls below run.
            isNewPagerRequired = true;

            // Saved before the fill, so anything that reads the saved tab through getCurrentTab
            // already sees the new tab.
            SaveStateValue(m_SVSelectedTab, selectedTab);

            // Fill the current tab, before change over
            result += FillAndSwapTab(selectedTab);

            // Runs even if the fill step failed, since results only add up and nothing returns
            // early.
            result += PopulateSelectedTab(selectedTab, (string)ids[0]);

            if (result.IsSuccess)
            {
                // The tab strip switches only when both steps succeeded. The saved state already
                // holds the new tab even when they fail.
                result += SetCurrentTab("tbWaterCycleReading", (string)ids[0]);
            }

            return (result);
        }

        /// <summary>
        /// This method returns the current tab selected.
        /// </summary>
        CurrentSelectedTab getCurrentTab()
        {
            // None is read as the Exception tab, so the Exception tab is the default whenever
            // nothing valid was selected.
            CurrentSelectedTab csTab = (CurrentSelectedTab)GetStateValue(m_SVSelectedTab);

            if (csTab == CurrentSelectedTab.None)
                csTab = CurrentSelectedTab.Exception;

            return csTab;
        }

        string GetGridName(CurrentSelectedTab selectedTabName)
        {
            // Maps each tab to its grid id; None gives string.Empty.
            string sGrid = string.Empty;

            switch (selectedTabName)
            {
                case CurrentSelectedTab.Exception:
                    sGrid = m_gdException;
                    break;
                case CurrentSelectedTab.Acceptable:
                    sGrid = m_gdAcceptable;
                    break;
                case CurrentSelectedTab.Approved:
                    sGrid = m_gdApproved;
                    break;
                case CurrentSelectedTab.ReaderCode:
                    sGrid = m_gdReaderCode;
                    break;
                case CurrentSelectedTab.ProblemCode:
                    sGrid = m_gdProblemCode;
                    break;
                default:
                    break;
            }
            return sGrid;
        }

        string GetSummaryBreakupUrl(CurrentSelectedTab selectedTabName)
        {
            // Maps each tab to the summary page URL that SwapGridSummary loads; None gives
            // string.Empty.
            string sUrl = string.Empty;

            switch (selectedTabName)
            {
                case CurrentSelectedTab.Exception:
                    sUrl = m_ExceptionGridSummaryUrl;
                    break;
                case CurrentSelectedTab.Acceptable:
                    sUrl = m_AcceptableGridSummaryUrl;
                    break;
                case CurrentSelectedTab.Approved:
                    sUrl = m_ApprovedGridSummaryUrl;
                    break;
                case CurrentSelectedTab.ReaderCode:
                    sUrl = m_ReaderCodeGridSummaryUrl;
                    break;
                case CurrentSelectedTab.ProblemCode:
                    sUrl = m_ProblemCodeGridSummaryUrl;
                    break;
                default:
                    break;
            }
            return sUrl;
        }

        string GetSummaryBreakupUCCName(CurrentSelectedTab selectedTabName)
        {
            // Maps each tab to the name of its summary container; None gives string.Empty.
            string sUccName = string.Empty;

            switch (selectedTabName)
            {
                case CurrentSelectedTab.Exception:
                    sUccName = m_UCCExceptionBreakUps;
                    break;
                case CurrentSelectedTab.Acceptable:
                    sUccName = m_UCCAcceptableBreakUps;
                    break;
                case CurrentSelectedTab.Approved:
                    sUccName = m_UCCApprovedBreakUps;
                    break;
                case CurrentSelectedTab.ReaderCode:
                    sUccName = m_UCCReaderCodeBreakUps;
                    break;
                case CurrentSelectedTab.ProblemCode:
                    sUccName = m_UCCProblemCodeBreakUps;
                    break;
                default:
                    break;
            }
            return sUccName;
        }

        private Result SwapGridSummary(CurrentSelectedTab selectedTabName)
        {
            // Loads the summary page for the tab. If the tab's container has a decorated name, it
            // saves that name to state and swaps into it; otherwise it reuses the container name
            // saved by an earlier call.
            Result result = Result.Success;

            //Get UCC Name
            string sSummayrUccName = this.GetSummaryBreakupUCCName(selectedTabName);

            if (GetDecoratedName(sSummayrUccName) == null)
            {
                // Falls back to the container name stored by the else branch on an earlier call,
                // under the same state key.
                result += SwapView(GetStateValue("").ToString(), PagePath + this.GetSummaryBreakupUrl(selectedTabName));
            }
            else
            {
                // The name is saved before the swap so that a later call can find the container
                // through the fallback branch.
                SaveStateValue("", GetDecoratedName(sSummayrUccName));
                result += SwapView(GetDecoratedName(sSummayrUccName), PagePath + this.GetSummaryBreakupUrl(selectedTabName));
            }

            return result;
        }
        #endregion Public member
    }
}
