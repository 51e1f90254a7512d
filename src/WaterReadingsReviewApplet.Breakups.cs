/*
 * Builds the summary panels of the water readings review applet and looks up the state behind its
 * tabs. Each breakup method draws rows through a DynamicGUI into GroupArea controls found by name.
 * The exception breakup draws one aggregate row for the selected tab, then one detail row per
 * exception type, then a separate row for unexpected errors. The reader-code and problem-code
 * breakups draw one row per record of a distinct-code table. The tab read from the saved state
 * value m_SVSelectedTab decides which grid, filter category and default action apply. Every method
 * gathers errors by adding Result objects, and most later steps run only while the running result
 * is still a success.
 */
#region "NameSpaces Used"

using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;


#endregion

namespace Welririx.MeterManagement.Water
{
    /// <summary>
    /// Class WaterReadingsReviewApplet.
    /// </summary>
    /// ----------------------------------------------------------------------------- 
    /// Class	 : WaterReadingsReviewApplet
    ///
    /// <summary>
    /// This class provides all the functionality to the main Water 
    /// Readings Review applet.
    /// </summary>
    /// -----------------------------------------------------------------------------
    public partial class WaterReadingsReviewApplet : VisualApplet
    {
        #region "Protected and Private Methods"

        #region " ************************* GetBreakupOfExceptionTypes ************************"

        /// <summary>
        /// This method creates the breakup of exceptions in common for all tabs
        /// </summary>
        /// <param name="p_sGroupArea">String containing the name of the groupbox</param>
        /// <param name="p_enSelectedTab">enum containing the value of the selected tab</param>
        /// <param name="p_groupbox">object of the GroupBox object</param>
        /// <returns>Result object indicating success or error</returns>
        private Result GetBreakupOfExceptionTypes(string p_sGroupArea, CurrentSelectedTab p_enSelectedTab, GroupBox p_groupbox, ReadingReviewExceptionType exceptionTypeFilter)
        {
            // The running result. Each control check below adds an error to it, so one call can
            // report several missing controls at once instead of stopping at the first.
            Result resResult = Result.Success;
            // Every count starts at NullDefault.IntDefault. A count that is never fetched, such as
            // the no-current-reading count when meters are excluded, keeps that default, is still
            // added into the total, and fails its own "greater than default" display test.
            int ZeroUsageCount = NullDefault.IntDefault;
            int NegativeUsageCount = NullDefault.IntDefault;
            int HighUsageCount = NullDefault.IntDefault;
            int HighestUsageCount = NullDefault.IntDefault;
            int HigherUsageCount = NullDefault.IntDefault;
            int NormalUsageCount = NullDefault.IntDefault;
            int LowUsageCount = NullDefault.IntDefault;
            int LowerUsageCount = NullDefault.IntDefault;
            int LowestUsageCount = NullDefault.IntDefault;
            int UsageAndNoAccountCount = NullDefault.IntDefault;
            int UnexpectedErrorCount = NullDefault.IntDefault;
            int ManualReviewOnMeterPositionCount = NullDefault.IntDefault;
            int totalCount = NullDefault.IntDefault;
            // Group-area name passed to each detail row. For a base name "gaX" it is "gaXInner",
            // the same name used to find the inner control below.
            string sInnerGroupArea = p_sGroupArea + "Inner";

            // Filled only when the exclude-meters checkbox is unchecked; otherwise it stays at the
            // default and adds no row.
            int intNoCurrentReadingCount = NullDefault.IntDefault;

            // The control value is unboxed directly, so it must be a boxed Boolean or the cast
            // throws before any control is located.
            Boolean blnExcludeMeters = (Boolean)this.GetControlValueContaining(m_cbExcludeMeters);

            // Three areas hang off the one base name: "gaX" holds the aggregate row, "gaXInner"
            // holds the per-type rows and "gaXError" holds the unexpected-error row.
            GroupArea gaException = this.FindControl(p_sGroupArea) as GroupArea;
            GroupArea gaExceptionInner = this.FindControl(p_sGroupArea + "Inner") as GroupArea;
            // The first DynamicGUI wraps the outer area, because the aggregate row is drawn before
            // the inner area is used.
            DynamicGUI dynamicGUI = new DynamicGUI(gaException);
            GroupArea gaExceptionError = this.FindControl(p_sGroupArea + "Error") as GroupArea;

            if (dynamicGUI == null)
            {
                resResult += new Result(this, ResultCodesApplet.NULLObject, ResultSeverity.Error, "Error in Creating Dynamic GUI object in GetBreakupOfExceptionTypes method.");
            }

            if (gaException == null)
            {
                resResult += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Error, "gaException control not found in GetBreakupOfExceptionTypes method.");
            }

            if (gaExceptionInner == null)
            {
                resResult += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Error, "gaExceptionInner control not found in GetBreakupOfExceptionTypes method.");
            }

            if (gaExceptionError == null)
            {
                resResult += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Error, "gaExceptionError control not found in GetBreakupOfExceptionTypes method.");
            }

            // Nothing is counted or drawn unless every control check above passed, so a missing
            // area leaves the panel untouched and returns only the errors.
            if (resResult.IsSuccess)
            {
                // Maps the selected tab to the reading category the summary counts are filtered
                // by. Any tab other than Exception, Approved or Acceptable keeps NoReading.
                WaterMeterReadingExceptionType enExceptionType = WaterMeterReadingExceptionType.NoReading;

                if (p_enSelectedTab == CurrentSelectedTab.Exception)
                {
                    enExceptionType = WaterMeterReadingExceptionType.Exception;
                }
                else if (p_enSelectedTab == CurrentSelectedTab.Approved)
                {
                    enExceptionType = WaterMeterReadingExceptionType.Approved;
                }
                else if (p_enSelectedTab == CurrentSelectedTab.Acceptable)
                {
                    enExceptionType = WaterMeterReadingExceptionType.Acceptable;
                }

                // Each count converts the exception enum to its string key and asks the tab
                // summary how many readings of that key fall in the tab's category.
                ManualReviewOnMeterPositionCount = this.GetExceptionTabSummaryCount(this.ConvertExceptionTypeToString(ReadingReviewExceptionType.ManualReviewOnMeterPosition), enExceptionType);

                // When the user excludes meters, the no-current-reading count is never queried, so
                // it adds nothing to the total below.
                if (blnExcludeMeters == false)
                {
                    intNoCurrentReadingCount = this.GetExceptionTabSummaryCount(this.ConvertExceptionTypeToString(ReadingReviewExceptionType.NoCurrentReading), enExceptionType);
                }
                ZeroUsageCount = this.GetExceptionTabSummaryCount(this.ConvertExceptionTypeToString(ReadingReviewExceptionType.ZeroUsage), enExceptionType);

                NegativeUsageCount = this.GetExceptionTabSummaryCount(this.ConvertExceptionTypeToString(ReadingReviewExceptionType.NegativeUsage), enExceptionType);

                HighUsageCount = this.GetExceptionTabSummaryCount(this.ConvertExceptionTypeToString(ReadingReviewExceptionType.HiUse1), enExceptionType);

                HighestUsageCount = this.GetExceptionTabSummaryCount(this.ConvertExceptionTypeToString(ReadingReviewExceptionType.HiUse3), enExceptionType);

                LowestUsageCount = this.GetExceptionTabSummaryCount(this.ConvertExceptionTypeToString(ReadingReviewExceptionType.LowUse3), enExceptionType);

                LowUsageCount = this.GetExceptionTabSummaryCount(this.ConvertExceptionTypeToString(ReadingReviewExceptionType.LowUse1), enExceptionType);

                LowerUsageCount = this.GetExceptionTabSummaryCount(this.ConvertExceptionTypeToString(ReadingReviewExceptionType.LowUse2), enExceptionType);

                HigherUsageCount = this.GetExceptionTabSummaryCount(this.ConvertExceptionTypeToString(ReadingReviewExceptionType.HiUse2), enExceptionType);

                UsageAndNoAccountCount = this.GetExceptionTabSummaryCount(this.ConvertExceptionTypeToString(ReadingReviewExceptionType.UsageAndNoAccount), enExceptionType);

                NormalUsageCount = this.GetExceptionTabSummaryCount(this.ConvertExceptionTypeToString(ReadingReviewExceptionType.NormalUsage), enExceptionType);

                UnexpectedErrorCount = this.GetExceptionTabSummaryCount(this.ConvertExceptionTypeToString(ReadingReviewExceptionType.UnexpectedError), enExceptionType);

                // Sums all thirteen counts, including unexpected errors even though those are
                // drawn in the separate error area. For example, 3 zero-usage, 2 high-usage and 1
                // unexpected error give 6, so the aggregate row reads "There are 6 Exceptions ".
                totalCount = ManualReviewOnMeterPositionCount + intNoCurrentReadingCount + ZeroUsageCount + NegativeUsageCount + HighUsageCount + HigherUsageCount + NormalUsageCount + LowUsageCount + LowerUsageCount + HighestUsageCount + LowestUsageCount + UsageAndNoAccountCount + UnexpectedErrorCount;

                // The group box's buttons are enabled only when there is at least one reading to
                // act on. A null group box skips this step without an error.
                if (p_groupbox != null)
                {
                    if (totalCount > 0)
                    {
                        resResult = resResult + this.EnableButtonsOnGroupBox(p_groupbox, true);
                    }
                    else
                    {
                        resResult = resResult + this.EnableButtonsOnGroupBox(p_groupbox, false);
                    }
                }

                //set the default parent before starting creating new labels and other controls
                dynamicGUI.SetToDefaultParent();

                // The aggregate row appears only when the total is positive. A tab that has no
                // case below, such as NoReading, gets no aggregate row but still gets its detail
                // rows.
                if (totalCount > 0)
                {
                    switch (p_enSelectedTab)
                    {

                        case CurrentSelectedTab.Exception:
                            // The Exception and Acceptable tabs use the approve line category with
                            // the m_ExceptionFilter key; the Approved tab uses the unapprove line
                            // instead.
                            resResult = resResult + this.DisplayExceptionTypeRow(dynamicGUI, "There are " + totalCount + " Exceptions ", m_ExceptionFilter, p_sGroupArea, LineCategoryForReadingRecords.AggregateLineWithApprove, exceptionTypeFilter);
                            // Both branches leave the switch. Any failure is carried forward in
                            // resResult and blocks the later detail rows, which test IsSuccess.
                            if (resResult.IsSuccess == false)
                            {
                                break;
                            }
                            else
                            {
                                break;
                            }

                        case CurrentSelectedTab.Acceptable:
                            resResult = resResult + this.DisplayExceptionTypeRow(dynamicGUI, "There are " + totalCount + " acceptable readings ", m_ExceptionFilter, p_sGroupArea, LineCategoryForReadingRecords.AggregateLineWithApprove, exceptionTypeFilter);
                            if (resResult.IsSuccess == false)
                            {
                                break;
                            }
                            else
                            {
                                break;
                            }

                        case CurrentSelectedTab.Approved:
                            resResult = resResult + this.DisplayExceptionTypeRow(dynamicGUI, "There are " + totalCount + " approved readings ", m_ExceptionFilter, p_sGroupArea, LineCategoryForReadingRecords.AggregateLineWithUnapprove, exceptionTypeFilter);
                            if (resResult.IsSuccess == false)
                            {
                                break;
                            }
                            else
                            {
                                break;
                            }

                    }
                }

                // From here on rows go into the inner area, so the generator is rebuilt around
                // gaExceptionInner and reset to its default parent before the first detail row.
                dynamicGUI = null;
                dynamicGUI = new DynamicGUI(gaExceptionInner);
                dynamicGUI.SetToDefaultParent();

                // This first detail row does not test resResult, so it is drawn even if the
                // aggregate row failed. Every later row requires the result to still be a success.
                if (ManualReviewOnMeterPositionCount > NullDefault.IntDefault)
                {
                    // Each detail label is the count followed by text; 4 gives "4 Manual Review On
                    // Meter Position". The third argument is the key string for the row, which
                    // differs from the enum name for some types, for example "ZeroCurrentUsage".
                    resResult = resResult + this.DisplayExceptionTypeRow(dynamicGUI, ManualReviewOnMeterPositionCount + " Manual Review On Meter Position", "ManualReviewOnMeterPosition", sInnerGroupArea, LineCategoryForReadingRecords.DetailLine, exceptionTypeFilter);
                }

                if (resResult.IsSuccess && intNoCurrentReadingCount > NullDefault.IntDefault)
                {
                    resResult = resResult + this.DisplayExceptionTypeRow(dynamicGUI, intNoCurrentReadingCount + " No Current Reading", "NoCurrentReading", sInnerGroupArea, LineCategoryForReadingRecords.DetailLine, exceptionTypeFilter);
                }

                // The display order set here (zero, usage with no account, negative, highest,
                // higher, high, normal, low, lower, lowest) is not the order the counts were
                // fetched in, so reordering rows means moving these blocks.
                if (resResult.IsSuccess && ZeroUsageCount > NullDefault.IntDefault)
                {
                    resResult = resResult + this.DisplayExceptionTypeRow(dynamicGUI, ZeroUsageCount + " Zero Current Usage", "ZeroCurrentUsage", sInnerGroupArea, LineCategoryForReadingRecords.DetailLine, exceptionTypeFilter);
                }
                if (resResult.IsSuccess && UsageAndNoAccountCount > NullDefault.IntDefault)
                {
                    resResult = resResult + this.DisplayExceptionTypeRow(dynamicGUI, UsageAndNoAccountCount + " Usage And No Account", "UsageAndNoAccount", sInnerGroupArea, LineCategoryForReadingRecords.DetailLine, exceptionTypeFilter);
                }
                if (resResult.IsSuccess && NegativeUsageCount > NullDefault.IntDefault)
                {
                    resResult = resResult + this.DisplayExceptionTypeRow(dynamicGUI, NegativeUsageCount + " Negative Current Usage", "NegativeCurrentUsage", sInnerGroupArea, LineCategoryForReadingRecords.DetailLine, exceptionTypeFilter);
                }
                if (resResult.IsSuccess && HighestUsageCount > NullDefault.IntDefault)
                {
                    resResult = resResult + this.DisplayExceptionTypeRow(dynamicGUI, HighestUsageCount + " Highest Usage", "HighestUsage", sInnerGroupArea, LineCategoryForReadingRecords.DetailLine, exceptionTypeFilter);
                }
                if (resResult.IsSuccess && HigherUsageCount > NullDefault.IntDefault)
                {
                    resResult = resResult + this.DisplayExceptionTypeRow(dynamicGUI, HigherUsageCount + " Higher Usage", "HigherUsage", sInnerGroupArea, LineCategoryForReadingRecords.DetailLine, exceptionTypeFilter);
                }
                if (resResult.IsSuccess && HighUsageCount > NullDefault.IntDefault)
                {
                    resResult = resResult + this.DisplayExceptionTypeRow(dynamicGUI, HighUsageCount + " High Usage", "HighUsage", sInnerGroupArea, LineCategoryForReadingRecords.DetailLine, exceptionTypeFilter);
                }
                if (resResult.IsSuccess && NormalUsageCount > NullDefault.IntDefault)
                {
                    resResult = resResult + this.DisplayExceptionTypeRow(dynamicGUI, NormalUsageCount + " Normal Usage", "NormalUsage", sInnerGroupArea, LineCategoryForReadingRecords.DetailLine, exceptionTypeFilter);
                }
                if (resResult.IsSuccess && LowUsageCount > NullDefault.IntDefault)
                {
                    resResult = resResult + this.DisplayExceptionTypeRow(dynamicGUI, LowUsageCount + " Low Usage", "LowUsage", sInnerGroupArea, LineCategoryForReadingRecords.DetailLine, exceptionTypeFilter);
                }
                if (resResult.IsSuccess && LowerUsageCount > NullDefault.IntDefault)
                {
                    resResult = resResult + this.DisplayExceptionTypeRow(dynamicGUI, LowerUsageCount + " Lower Usage", "LowerUsage", sInnerGroupArea, LineCategoryForReadingRecords.DetailLine, exceptionTypeFilter);
                }
                if (resResult.IsSuccess && LowestUsageCount > NullDefault.IntDefault)
                {
                    resResult = resResult + this.DisplayExceptionTypeRow(dynamicGUI, LowestUsageCount + " Lowest Usage", "LowestUsage", sInnerGroupArea, LineCategoryForReadingRecords.DetailLine, exceptionTypeFilter);
                }

                // Unexpected errors get their own generator over the Error area and group name
                // "gaXError", and use the UnexpectedError line category rather than a detail line.
                if (resResult.IsSuccess && UnexpectedErrorCount > NullDefault.IntDefault)
                {
                    dynamicGUI = null;
                    dynamicGUI = new DynamicGUI(gaExceptionError);
                    dynamicGUI.SetToDefaultParent();

                    resResult = resResult + this.DisplayExceptionTypeRow(dynamicGUI, "There are " + UnexpectedErrorCount + " <b>Unexpected Error(s) </b>", "UnexpectedError", p_sGroupArea + "Error", LineCategoryForReadingRecords.UnexpectedError, exceptionTypeFilter);
                }
            }

            // Returns the combined result of the control checks, the button toggling and every row
            // drawn.
            return resResult;
        }

        #endregion " ************************* GetBreakupOfExceptionTypes ************************"

        #region " ************************* GetBreakupOfReaderCodes ************************"

        /// <summary>
        /// This method creates the breakup of Reader Codes common for SR
        /// </summary>
        /// <param name="p_dTableDistinctReaderCode">datatable containing the reader code information</param>
        /// <param name="p_iTotalReaderCodeCount">integer containing the total count of reader codes</param>
        /// <returns>Result object indicating success or error</returns>
        private Result GetBreakupOfReaderCodes(System.Data.DataTable p_dTableDistinctReaderCode, int p_iTotalReaderCodeCount)
        {
            // Runs against the fixed area "gaReadingReaderCode" and its "Inner" child rather than
            // a name passed in by the caller.
            Result resResult = Result.Success;
            GroupArea gaReaderCode = this.FindControl("gaReadingReaderCode") as GroupArea;
            string sGroupArea = "gaReadingReaderCode";
            DynamicGUI dynamicGUI = new DynamicGUI(gaReaderCode);
            if (dynamicGUI != null)
            {
                //set the default parent before starting creating new labels and other controls
                dynamicGUI.SetToDefaultParent();


                // An empty table draws nothing and returns success. The total shown is the
                // caller's p_iTotalReaderCodeCount, not a sum of the rows, so 7 reads "There are 7
                // exception reader code readings ".
                if (p_dTableDistinctReaderCode.Rows.Count > 0)
                {
                    resResult = resResult + this.DisplayReaderCodesSummaryRow(dynamicGUI, "There are " + p_iTotalReaderCodeCount + " exception reader code readings ", "", sGroupArea, LineCategoryForReaderCode.AggregateLine, NullDefault.StringDefault, NullDefault.StringDefault);
                    if (resResult.IsSuccess)
                    {
                        // The clear-all row is added under the aggregate row only if the aggregate
                        // row succeeded.
                        resResult = resResult + this.DisplayReaderCodesSummaryRow(dynamicGUI, "", "", sGroupArea, LineCategoryForReaderCode.ClearAll, NullDefault.StringDefault, NullDefault.StringDefault);
                    }
                    // If the inner area is missing, no detail rows are drawn and no error is
                    // added. The aggregate and clear-all rows already drawn remain.
                    GroupArea gaReaderCodeInner = this.FindControl("gaReadingReaderCodeInner") as GroupArea;
                    if (gaReaderCodeInner != null)
                    {
                        // The generator is rebuilt on the inner area so that detail rows nest
                        // under the heading row instead of beside the aggregate row.
                        dynamicGUI = null;
                        dynamicGUI = new DynamicGUI(gaReaderCodeInner);
                        dynamicGUI.SetToDefaultParent();

                        if (resResult.IsSuccess)
                        {
                            // A label-only row heads the inner list before the per-code rows.
                            resResult = resResult + this.DisplayReaderCodesSummaryRow(dynamicGUI, "", "", sGroupArea, LineCategoryForReaderCode.DefaultLabelOnly, NullDefault.StringDefault, NullDefault.StringDefault);
                        }

                        string sSrRequestType;
                        string sWorequestType;
                        foreach (DataRow dr in p_dTableDistinctReaderCode.Rows)
                        {
                            // Stops at the first failed row, so the rows already drawn remain and
                            // the rest are skipped.
                            if (resResult.IsSuccess == false)
                                break;

                            // The SR and WO request-type columns decide which kind of request a
                            // row is tied to. Values are trimmed before testing, so a value of
                            // only spaces counts as blank.
                            sSrRequestType = Converter.CastToString(dr["gcSRRequestType"]);
                            sWorequestType = Converter.CastToString(dr["gcWORequestType"]);

                            // The SR column wins when both columns are filled. Such a row is
                            // tagged "SR" with the SR request type.
                            if (sSrRequestType.Trim().Length > 0)
                            {
                                // The label is the count, two spaces, then the code, so count 5
                                // with code "AB" shows "5  AB". The group name passed is
                                // "gaReadingReaderCodeinner".
                                resResult = resResult + this.DisplayReaderCodesSummaryRow(dynamicGUI, Converter.CastToString(dr["gcReaderCodeCount"]) + "  " + Converter.CastToString(dr["gcReaderCode"]), Converter.CastToString(dr["gcReaderCode"]), sGroupArea + "inner", LineCategoryForReaderCode.DetailLine, Converter.CastToString(dr["gcSRRequestType"]), "SR");
                            }
                            else if (sWorequestType.Trim().Length > 0)
                            {
                                // Reached only when SR is blank and WO is filled; the row is
                                // tagged "WO" with the WO request type.
                                resResult = resResult + this.DisplayReaderCodesSummaryRow(dynamicGUI, Converter.CastToString(dr["gcReaderCodeCount"]) + "  " + Converter.CastToString(dr["gcReaderCode"]), Converter.CastToString(dr["gcReaderCode"]), sGroupArea + "inner", LineCategoryForReaderCode.DetailLine, Converter.CastToString(dr["gcWORequestType"]), "WO");
                            }
                            else
                            {
                                // With both columns blank, the row gets default strings for the
                                // request type and tag, so it is drawn without an SR or WO link.
                                resResult = resResult + this.DisplayReaderCodesSummaryRow(dynamicGUI, Converter.CastToString(dr["gcReaderCodeCount"]) + "  " + Converter.CastToString(dr["gcReaderCode"]), Converter.CastToString(dr["gcReaderCode"]), sGroupArea + "inner", LineCategoryForReaderCode.DetailLine, NullDefault.StringDefault, NullDefault.StringDefault);
                            }
                        }
                    }
                }

            }

            return resResult;
        }

        #endregion " ************************* GetBreakupOfReaderCodes ************************"

        #region " ************************* GetBreakupOfProblemCodes ************************"

        /// <summary>
        /// This method creates the breakup of Problem codes common for SR
        /// </summary>
        /// <param name="p_dTableDistinctProblemCode">datatable containing the problem code information</param>
        /// <param name="p_iTotalProblemCodeCount">integer containing the total count of problem codes</param>
        /// <returns>Result object indicating success or error</returns> 
        private Result GetBreakupOfProblemCodes(System.Data.DataTable p_dTableDistinctProblemCode, int p_iTotalProblemCodeCount)
        {
            // Follows the same steps as the reader-code breakup, but over "gaReadingProblemCode",
            // the problem-code columns and DisplayProblemCodesSummaryRow. It still uses the
            // LineCategoryForReaderCode categories.
            Result resResult = Result.Success;
            GroupArea gaProblemCode = this.FindControl("gaReadingProblemCode") as GroupArea;
            string sGroupArea = "gaReadingProblemCode";
            DynamicGUI dynamicGUI = new DynamicGUI(gaProblemCode);
            if (dynamicGUI != null)
            {
                //set the default parent before starting creating new labels and other controls
                dynamicGUI.SetToDefaultParent();


                // An empty table draws nothing and returns success. The count shown comes from
                // p_iTotalProblemCodeCount, so 3 gives "There are 3 exception problem codes
                // readings ".
                if (p_dTableDistinctProblemCode.Rows.Count > 0)
                {
                    // This aggregate row passes empty literals for the request type and tag, where
                    // the detail rows with no request pass NullDefault.StringDefault.
                    resResult = resResult + this.DisplayProblemCodesSummaryRow(dynamicGUI, "There are " + p_iTotalProblemCodeCount + " exception problem codes readings ", "", "gaReadingProblemCode", LineCategoryForReaderCode.AggregateLine, "", "");
                    if (resResult.IsSuccess)
                    {
                        // The clear-all row is drawn only after a successful aggregate row, with
                        // NullDefault.StringDefault as its text.
                        resResult = resResult + this.DisplayProblemCodesSummaryRow(dynamicGUI, NullDefault.StringDefault, "", "gaReadingProblemCode", LineCategoryForReaderCode.ClearAll, "", "");
                    }
                    // A missing inner area skips every detail row without adding an error.
                    GroupArea gaProblemCodeInner = this.FindControl("gaReadingProblemCodeInner") as GroupArea;
                    if (gaProblemCodeInner != null)
                    {
                        dynamicGUI = null;
                        dynamicGUI = new DynamicGUI(gaProblemCodeInner);
                        dynamicGUI.SetToDefaultParent();

                        if (resResult.IsSuccess)
                        {
                            resResult = resResult + this.DisplayProblemCodesSummaryRow(dynamicGUI, "", "", sGroupArea, LineCategoryForReaderCode.DefaultLabelOnly, NullDefault.StringDefault, NullDefault.StringDefault);
                        }
                        string sSrRequestType;
                        string sWorequestType;
                        foreach (DataRow dr in p_dTableDistinctProblemCode.Rows)
                        {
                            // The first failed row ends the loop; any rows not yet drawn are
                            // skipped.
                            if (resResult.IsSuccess == false)
                                break;

                            sSrRequestType = Converter.CastToString(dr["gcSRRequestType"]);
                            sWorequestType = Converter.CastToString(dr["gcWORequestType"]);

                            // As for reader codes, a non-blank SR request type takes precedence
                            // over WO, and trimming makes whitespace-only values count as blank.
                            if (sSrRequestType.Trim().Length > 0)
                            {
                                // The label is the count, two spaces and the code. Rows are passed
                                // the group name "gaReadingProblemCodeinner".
                                resResult = resResult + this.DisplayProblemCodesSummaryRow(dynamicGUI, Converter.CastToString(dr["gcProblemCodeCount"]) + "  " + Converter.CastToString(dr["gcProblemCode"]), Converter.CastToString(dr["gcProblemCode"]), sGroupArea + "inner", LineCategoryForReaderCode.DetailLine, Converter.CastToString(dr["gcSRRequestType"]), "SR");
                            }
                            else if (sWorequestType.Trim().Length > 0)
                            {
                                resResult = resResult + this.DisplayProblemCodesSummaryRow(dynamicGUI, Converter.CastToString(dr["gcProblemCodeCount"]) + "  " + Converter.CastToString(dr["gcProblemCode"]), Converter.CastToString(dr["gcProblemCode"]), sGroupArea + "inner", LineCategoryForReaderCode.DetailLine, Converter.CastToString(dr["gcWORequestType"]), "WO");
                            }
                            else
                            {
                                // With neither request type set, the row carries default strings
                                // and no SR or WO tag.
                                resResult = resResult + this.DisplayProblemCodesSummaryRow(dynamicGUI, Converter.CastToString(dr["gcProblemCodeCount"]) + "  " + Converter.CastToString(dr["gcProblemCode"]), Converter.CastToString(dr["gcProblemCode"]), sGroupArea + "inner", LineCategoryForReaderCode.DetailLine, NullDefault.StringDefault, NullDefault.StringDefault);
                            }
                        }
                    }
                }

            }

            return resResult;
        }

        #endregion " ************************* GetBreakupOfProblemCodes ************************"

        #region " *********************** GetColor ************************"

        /// <summary>
        /// Converts the color to string.
        /// </summary>
        /// <param name="p_color">The p_color.</param>
        /// <returns>System.String.</returns>
        private string GetColor(System.Drawing.Color p_color)
        {
            // WebColorConverter gives the HTML form of a color: a named color comes back as its
            // name, and other colors come back as a "#" hex string.
            System.Web.UI.WebControls.WebColorConverter webColorConvertor = new System.Web.UI.WebControls.WebColorConverter();

            return (webColorConvertor.ConvertToString(p_color));
        }

        #endregion " *********************** GetColor ************************ "

        #region " ************************* GetDataInSelectedTab ************************"

        /// <summary>
        /// This method gets the dataview and gridstate for the selected tab
        /// </summary>
        /// <param name="p_dvSelectedTab">object containing data for selected tab</param>
        /// <param name="p_gsGridInCurrentTab">object containing grid information of selected tab</param>
        /// <returns>Result object indicating success or error</returns>
        private Result GetDataInSelectedTab(ref DataViewPager p_dvSelectedTab, ref GridState p_gsGridInCurrentTab)
        {
            Result resResult = Result.Success;
            // The saved tab decides which grid's state and data are returned. If no tab was ever
            // saved, an error is returned and the ref arguments are left unchanged.
            object oCurrentSelectedTab = this.GetStateValue(m_SVSelectedTab);

            if (oCurrentSelectedTab != null)
            {
                CurrentSelectedTab enSelectedTab = (CurrentSelectedTab)oCurrentSelectedTab;

                switch (enSelectedTab)
                {
                    case CurrentSelectedTab.Exception:
                        // Records which grid is current in m_SVGridInCurrentTab before its
                        // GridState is read, so the state value is updated even when that grid
                        // state turns out to be null.
                        this.SaveStateValue(m_SVGridInCurrentTab, m_gdException);
                        GridState gsException = this.GetControlValueContaining(m_gdException) as GridState;
                        if (gsException != null)
                        {
                            // The "as" cast gives null when the grid's data source is not a
                            // DataViewPager. The caller then receives a null pager with a success
                            // result.
                            p_dvSelectedTab = gsException.DataSource as DataViewPager;
                            p_gsGridInCurrentTab = gsException;
                        }
                        else
                        {
                            resResult += new Result(this, ResultCodesApplet.NULLObject, ResultSeverity.Error, "Exception gridState is null in GetDataInSelectedTab");
                        }
                        break;
                    case CurrentSelectedTab.Acceptable:
                        // For Acceptable and Approved the grid state is read before the current
                        // grid is saved. Either order stores the same grid name.
                        GridState gsAcceptable = this.GetControlValueContaining(m_gdAcceptable) as GridState;
                        this.SaveStateValue(m_SVGridInCurrentTab, m_gdAcceptable);
                        if (gsAcceptable != null)
                        {
                            p_dvSelectedTab = gsAcceptable.DataSource as DataViewPager;
                            p_gsGridInCurrentTab = gsAcceptable;
                        }
                        else
                        {
                            resResult += new Result(this, ResultCodesApplet.NULLObject, ResultSeverity.Error, "Acceptable gridstate is null in GetDataInSelectedTab");
                        }
                        break;
                    case CurrentSelectedTab.Approved:
                        GridState gsApproved = this.GetControlValueContaining(m_gdApproved) as GridState;
                        this.SaveStateValue(m_SVGridInCurrentTab, m_gdApproved);
                        if (gsApproved != null)
                        {
                            p_dvSelectedTab = gsApproved.DataSource as DataViewPager;
                            p_gsGridInCurrentTab = gsApproved;
                        }
                        else
                        {
                            // Reaching this means the Approved grid has no GridState. The ref
                            // arguments stay as the caller passed them.
                            resResult += new Result(this, ResultCodesApplet.NULLObject, ResultSeverity.Error, "ExceptionDataTable is null in OnClickEstimateUsageLink");
                        }
                        break;
                }
            }
            else
            {
                // Any other tab value matches no case, leaves both ref arguments unchanged and
                // returns success. Only a missing tab value produces this error.
                resResult += new Result(this, ResultCodesApplet.NULLObject, ResultSeverity.Error, "CurrentSelectedTab is null in GetGridStateInCurrentSelectedTab");
            }

            return resResult;
        }

        #endregion " ************************* GetDataInSelectedTab ************************"

        #region " ************************* GetDefaultActionForMeterReading ************************"

        /// <summary>
        /// This method gets the Default Action for an Meter Reading depending upon
        /// the exception name
        /// </summary>
        /// <param name="p_objReadingReview">object containing Reading Review Information</param>
        /// <param name="p_enReadingReviewExceptionType">enum containing the type of exception</param>
        /// <param name="p_sDefaultAction">The Reading defualt action</param>
        /// <returns>Result object indicating success or error</returns>
        private Result GetDefaultActionForMeterReading(IReadingReviewSetup p_objReadingReview, ReadingReviewExceptionType p_enReadingReviewExceptionType, out string p_sDefaultAction)
        {
            // Maps an exception type to the action text configured for it: Reread gives
            // m_sREREADAction, Estimate gives m_sESTIMATEAction, and None gives the default
            // string.
            Result resResult = Result.Success;
            string sDefaultAction = NullDefault.StringDefault;
            p_sDefaultAction = NullDefault.StringDefault;
            try
            {
                // Types with no case here, such as ManualReviewOnMeterPosition, NormalUsage or
                // UnexpectedError, return the default string. So does any setting value other than
                // the three handled ones.
                switch (p_enReadingReviewExceptionType)
                {
                    // A reading with no current value follows the NoReadingDefaultAction setting.
                    case ReadingReviewExceptionType.NoCurrentReading:
                        if (p_objReadingReview.NoReadingDefaultAction == ReadingDefaultAction.Reread)
                        {
                            sDefaultAction = m_sREREADAction;
                        }
                        else if (p_objReadingReview.NoReadingDefaultAction == ReadingDefaultAction.Estimate)
                        {
                            sDefaultAction = m_sESTIMATEAction;
                        }
                        else if (p_objReadingReview.NoReadingDefaultAction == ReadingDefaultAction.None)
                        {
                            sDefaultAction = NullDefault.StringDefault;
                        }
                        break;
                    case ReadingReviewExceptionType.ZeroUsage:
                        if (p_objReadingReview.ZeroUsageDefaultAction == ReadingDefaultAction.Reread)
                        {
                            sDefaultAction = m_sREREADAction;
                        }
                        else if (p_objReadingReview.ZeroUsageDefaultAction == ReadingDefaultAction.Estimate)
                        {
                            sDefaultAction = m_sESTIMATEAction;
                        }
                        else if (p_objReadingReview.ZeroUsageDefaultAction == ReadingDefaultAction.None)
                        {
                            sDefaultAction = NullDefault.StringDefault;
                        }
                        break;
                    case ReadingReviewExceptionType.NegativeUsage:
                        if (p_objReadingReview.NegativeUsageDefaultAction == ReadingDefaultAction.Reread)
                        {
                            sDefaultAction = m_sREREADAction;
                        }
                        else if (p_objReadingReview.NegativeUsageDefaultAction == ReadingDefaultAction.Estimate)
                        {
                            sDefaultAction = m_sESTIMATEAction;
                        }
                        else if (p_objReadingReview.NegativeUsageDefaultAction == ReadingDefaultAction.None)
                        {
                            sDefaultAction = NullDefault.StringDefault;
                        }
                        break;
                    // Usage recorded against a meter with no account follows the
                    // NoAccountDefaultAction setting.
                    case ReadingReviewExceptionType.UsageAndNoAccount:
                        if (p_objReadingReview.NoAccountDefaultAction == ReadingDefaultAction.Reread)
                        {
                            sDefaultAction = m_sREREADAction;
                        }
                        else if (p_objReadingReview.NoAccountDefaultAction == ReadingDefaultAction.Estimate)
                        {
                            sDefaultAction = m_sESTIMATEAction;
                        }
                        else if (p_objReadingReview.NoAccountDefaultAction == ReadingDefaultAction.None)
                        {
                            sDefaultAction = NullDefault.StringDefault;
                        }
                        break;
                    // Each high and low tier has its own setting, and the property names are used
                    // as they stand: High3/High2 for HiUse3/HiUse2, Hi1 for HiUse1, and Low1 to
                    // Low3 for LowUse1 to LowUse3.
                    case ReadingReviewExceptionType.HiUse3:
                        if (p_objReadingReview.High3DefaultAction == ReadingDefaultAction.Reread)
                        {
                            sDefaultAction = m_sREREADAction;
                        }
                        else if (p_objReadingReview.High3DefaultAction == ReadingDefaultAction.Estimate)
                        {
                            sDefaultAction = m_sESTIMATEAction;
                        }
                        else if (p_objReadingReview.High3DefaultAction == ReadingDefaultAction.None)
                        {
                            sDefaultAction = NullDefault.StringDefault;
                        }
                        break;
                    case ReadingReviewExceptionType.HiUse2:
                        if (p_objReadingReview.High2DefaultAction == ReadingDefaultAction.Reread)
                        {
                            sDefaultAction = m_sREREADAction;
                        }
                        else if (p_objReadingReview.High2DefaultAction == ReadingDefaultAction.Estimate)
                        {
                            sDefaultAction = m_sESTIMATEAction;
                        }
                        else if (p_objReadingReview.High2DefaultAction == ReadingDefaultAction.None)
                        {
                            sDefaultAction = NullDefault.StringDefault;
                        }
                        break;
                    case ReadingReviewExceptionType.HiUse1:
                        if (p_objReadingReview.Hi1DefaultAction == ReadingDefaultAction.Reread)
                        {
                            sDefaultAction = m_sREREADAction;
                        }
                        else if (p_objReadingReview.Hi1DefaultAction == ReadingDefaultAction.Estimate)
                        {
                            sDefaultAction = m_sESTIMATEAction;
                        }
                        else if (p_objReadingReview.Hi1DefaultAction == ReadingDefaultAction.None)
                        {
                            sDefaultAction = NullDefault.StringDefault;
                        }
                        break;
                    case ReadingReviewExceptionType.LowUse1:
                        if (p_objReadingReview.Low1DefaultAction == ReadingDefaultAction.Reread)
                        {
                            sDefaultAction = m_sREREADAction;
                        }
                        else if (p_objReadingReview.Low1DefaultAction == ReadingDefaultAction.Estimate)
                        {
                            sDefaultAction = m_sESTIMATEAction;
                        }
                        else if (p_objReadingReview.Low1DefaultAction == ReadingDefaultAction.None)
                        {
                            sDefaultAction = NullDefault.StringDefault;
                        }
                        break;
                    case ReadingReviewExceptionType.LowUse2:
                        if (p_objReadingReview.Low2DefaultAction == ReadingDefaultAction.Reread)
                        {
                            sDefaultAction = m_sREREADAction;
                        }
                        else if (p_objReadingReview.Low2DefaultAction == ReadingDefaultAction.Estimate)
                        {
                            sDefaultAction = m_sESTIMATEAction;
                        }
                        else if (p_objReadingReview.Low2DefaultAction == ReadingDefaultAction.None)
                        {
                            sDefaultAction = NullDefault.StringDefault;
                        }
                        break;
                    case ReadingReviewExceptionType.LowUse3:
                        if (p_objReadingReview.Low3DefaultAction == ReadingDefaultAction.Reread)
                        {
                            sDefaultAction = m_sREREADAction;
                        }
                        else if (p_objReadingReview.Low3DefaultAction == ReadingDefaultAction.Estimate)
                        {
                            sDefaultAction = m_sESTIMATEAction;
                        }
                        else if (p_objReadingReview.Low3DefaultAction == ReadingDefaultAction.None)
                        {
                            sDefaultAction = NullDefault.StringDefault;
                        }
                        break;
                }
            }
            catch (Exception exc)
            {
                // Any exception inside the switch, such as a null p_objReadingReview being read,
                // becomes a FAILEDOperation error result instead of being thrown.
                resResult = resResult + new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, "Error in GetDefaultActionForMeterReading method.", exc);
            }

            // The out value is set after the catch, so on failure the caller still receives a
            // defined string, namely whatever was chosen before the exception or the default.
            p_sDefaultAction = sDefaultAction;
            return resResult;
        }

        #endregion " ************************* GetDefaultActionForMeterReading ************************"

        #region " ************************* GetGridStateInCurrentSelectedTab ************************"

        /// <summary>
        /// This method gets the gridstate in current selected tab, excluding exception tab
        /// </summary>
        /// <param name="p_gsCurrentSelectedTab">The gridstate in the current selected tab</param>
        /// <returns>Result object indicating success or error</returns>
        private Result GetGridStateInCurrentSelectedTab(ref GridState p_gsCurrentSelectedTab)
        {
            // Unlike GetDataInSelectedTab, this method does not update m_SVGridInCurrentTab and
            // returns only the GridState.
            Result resResult = Result.Success;
            object oCurrentSelectedTab = this.GetStateValue(m_SVSelectedTab);

            if (oCurrentSelectedTab != null)
            {
                CurrentSelectedTab enSelectedTab = (CurrentSelectedTab)oCurrentSelectedTab;

                // Only the Acceptable and Approved tabs are handled. For the Exception tab or any
                // other value, the ref argument is left unchanged and the result is still a
                // success.
                switch (enSelectedTab)
                {
                    case CurrentSelectedTab.Acceptable:
                        // The "as" cast makes the argument null, with no error, when the grid's
                        // control value is not a GridState.
                        p_gsCurrentSelectedTab = this.GetControlValueContaining(m_gdAcceptable) as GridState;
                        break;
                    case CurrentSelectedTab.Approved:
                        p_gsCurrentSelectedTab = this.GetControlValueContaining(m_gdApproved) as GridState;
                        break;
                }
            }
            else
            {
                // An error is returned only when no selected tab has been saved in state.
                resResult += new Result(this, ResultCodesApplet.NULLObject, ResultSeverity.Error, "CurrentSelectedTab is null in GetGridStateInCurrentSelectedTab");
            }

            return resResult;
        }

        #endregion " ************************* GetGridStateInCurrentSelectedTab ************************"
        #endregion " ************************* Protected and Private Methods ************************"
    }
}
