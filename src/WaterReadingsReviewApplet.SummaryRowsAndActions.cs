/*
 * Builds the grouped summary rows of the water readings review screen and works out the per-row
 * actions and counts behind them. The reader-code and problem-code row builders add a text
 * template under a given container and then fill its slots with labels wired to click handlers.
 * The other methods estimate a reading for an analysis record, copy a failed row into the
 * exception table, choose the default and other actions for a reading row on the current tab, and
 * count exceptions with SQL. Several of them share page state: the exception DataTable, an
 * estimate failure counter, the estimated reading date, and the batch and route keys.
 */
using System;
using System.Data;
using System.Linq;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

//// Interface
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core.Data.Provider;
// Business
using Welririx.AssetManagement.Water;
using Welririx.Core.Data.Provider.Dialect;

namespace Welririx.MeterManagement.Water
{
    public partial class WaterReadingsReviewApplet : VisualApplet
    {
        #region DisplayReaderCodesSummaryRow

        /// <summary>
        /// Displays a summary row for a reader code.
        /// </summary>
        private Result DisplayReaderCodesSummaryRow(DynamicGUI p_objDynamicGUI, string p_sLabelCaption,
                            string p_sReaderCode, string p_gaReading, LineCategoryForReaderCode p_enLineCategory, string p_sRequestType, string p_sSROrWO)
        {
            // Nothing below adds to this Result, so the method returns success for every category,
            // including one outside the four handled here.
            Result result = Result.Success;
            // Control ids combine the string form of the category, the suffix RD and the reader
            // code. For example, if the category converts to "DetailLine" and the code is "07",
            // the template id is "lblTemplateDetailLineRD07". The RD suffix keeps these ids apart
            // from the problem-code rows, which use PB.
            string l_sTempKeyName = Converter.CastToString(p_enLineCategory) + "RD";
            // The template must be created under the container named by p_gaReading, so the parent
            // is set before AddTextTemplate.
            p_objDynamicGUI.SetParent(p_gaReading);

            //To decide tab position based on wether result is exception or indication group
            if (p_enLineCategory == LineCategoryForReaderCode.Indication)
            {
                // The number of placeholders in each template matches the number of labels added
                // for that category below: two for Indication and AggregateLine, three for
                // DetailLine and DefaultLabelOnly.
                p_objDynamicGUI.AddTextTemplate("lblTemplate" + l_sTempKeyName + p_sReaderCode, "{0}{1}", 400, false);
            }
            else if (p_enLineCategory == LineCategoryForReaderCode.DetailLine)
            {
                // Detail lines get a bullet image and are narrower (362) than the header-style
                // rows (400).
                p_objDynamicGUI.AddTextTemplate("lblTemplate" + l_sTempKeyName + p_sReaderCode, "{img:MeterManagement/Bullet2.gif}{0}{1}{2}", 362, false);
            }
            else if (p_enLineCategory == LineCategoryForReaderCode.DefaultLabelOnly)
            {
                p_objDynamicGUI.AddTextTemplate("lblTemplate" + l_sTempKeyName + p_sReaderCode, "{0}{1}{2}", 362, false);
            }
            else if (p_enLineCategory == LineCategoryForReaderCode.AggregateLine)
            {
                // AggregateLine is the only category that passes true as the last template
                // argument.
                p_objDynamicGUI.AddTextTemplate("lblTemplate" + l_sTempKeyName + p_sReaderCode, "{0}{1}", 400, true);
            }

            // Re-parenting to the template just created puts the labels that follow inside it
            // rather than beside it. A category outside the four handled here creates no template
            // and adds no labels.
            p_objDynamicGUI.SetParent("lblTemplate" + l_sTempKeyName + p_sReaderCode);
            if (p_enLineCategory == LineCategoryForReaderCode.AggregateLine)
            {
                // The aggregate row pairs a 290-wide caption with a 70-wide Select All link. Here
                // the id puts the code before the key, unlike the per-code Select All id built for
                // detail lines.
                p_objDynamicGUI.AddLabel("lblsummary" + l_sTempKeyName + p_sReaderCode, "&nbsp&nbsp" + p_sLabelCaption, NullDefault.StringDefault, true, DynamicGUI.ControlAlignment.Left, false, 290, NullDefault.StringDefault);
                p_objDynamicGUI.AddLabel("lblSelect" + p_sReaderCode + l_sTempKeyName, "Select All", "OnClickSelectAll", true, DynamicGUI.ControlAlignment.Right, false, 70, "Select all meter readings in list");

            }
            else if (p_enLineCategory == LineCategoryForReaderCode.Indication)
            {
                p_objDynamicGUI.AddLabel("lblsummary" + l_sTempKeyName + p_sReaderCode, "&nbsp&nbsp" + p_sLabelCaption, NullDefault.StringDefault, true, DynamicGUI.ControlAlignment.Left, false, 310, NullDefault.StringDefault);
                // The indication header gets a Clear All link bound to OnClickClearAll instead of
                // Select All, and its caption is wider (310).
                p_objDynamicGUI.AddLabel("lblClearAll" + p_sReaderCode + l_sTempKeyName, "Clear All", "OnClickClearAll", true, DynamicGUI.ControlAlignment.Right, false, 70, "Unselect all selected meter readings in list");

            }
            else if (p_enLineCategory == LineCategoryForReaderCode.DefaultLabelOnly)
            {
                p_objDynamicGUI.AddLabel("lblsummary" + l_sTempKeyName + p_sReaderCode, "&nbsp&nbsp" + p_sLabelCaption, NullDefault.StringDefault, true, DynamicGUI.ControlAlignment.Left, false, 150, NullDefault.StringDefault);
                // The DefaultLabelOnly row carries a bold heading for the default SR/WO column
                // instead of any link.
                p_objDynamicGUI.AddLabel("lblRDDefaultSR" + p_sReaderCode + l_sTempKeyName, "<b>Default SR/WO</b>", NullDefault.StringDefault, true, DynamicGUI.ControlAlignment.Right, false, 100, NullDefault.StringDefault);
                // This label has empty text; it only takes up the third template slot, 73 wide and
                // centred.
                p_objDynamicGUI.AddLabel("lblRDDefaultSRHidden" + p_sReaderCode + l_sTempKeyName, NullDefault.StringDefault, NullDefault.StringDefault, true, DynamicGUI.ControlAlignment.Center, false, 73, NullDefault.StringDefault);
            }
            else if (p_enLineCategory == LineCategoryForReaderCode.DetailLine)
            {
                p_objDynamicGUI.AddLabel("lblsummary" + l_sTempKeyName + p_sReaderCode, "&nbsp&nbsp" + p_sLabelCaption, NullDefault.StringDefault, true, DynamicGUI.ControlAlignment.Left, false, 150, NullDefault.StringDefault);
                // With no request type, an empty label with the same id stands in for the link, so
                // the row keeps its three-slot layout.
                if (p_sRequestType == null || p_sRequestType == NullDefault.StringDefault)
                {
                    p_objDynamicGUI.AddLabel("lblRCSR" + p_sReaderCode, NullDefault.StringDefault, NullDefault.StringDefault, true, DynamicGUI.ControlAlignment.Right, false, 110, NullDefault.StringDefault);
                }
                else
                {

                    // The comparison ignores letter case, so "sr" also matches. A value other than
                    // SR or WO adds no link label, leaving that slot unfilled.
                    if (p_sSROrWO.ToUpper().Equals("SR"))
                    {
                        // The link and the empty placeholder share the id "lblRCSR" plus the
                        // reader code, so only one of them is added for each code.
                        p_objDynamicGUI.AddLabel("lblRCSR" + p_sReaderCode, "<u>Create SR</u>", "OnClickCreateReaderCodeSRLink", true, DynamicGUI.ControlAlignment.Right, false, 110, NullDefault.StringDefault);
                    }
                    if (p_sSROrWO.ToUpper().Equals("WO"))
                    {
                        p_objDynamicGUI.AddLabel("lblRCSR" + p_sReaderCode, "<u>Create WO</u>", "OnClickCreateReaderCodeWOLink", true, DynamicGUI.ControlAlignment.Right, false, 110, NullDefault.StringDefault);
                    }
                }
                // The id is built from the AggregateLine category string plus RD and the code, not
                // from this row's own DetailLine key. For code "07" it would read "lblSelect" +
                // that string + "RD07".
                p_objDynamicGUI.AddLabel("lblSelect" + Converter.CastToString(LineCategoryForReaderCode.AggregateLine) + "RD" + p_sReaderCode, "Select All", "OnClickSelectAll", true, DynamicGUI.ControlAlignment.Center, false, 80, "Select all meter readings with reader code of '" + p_sReaderCode + "' in list");
            }
            return result;
        }
        #endregion

        #region DisplayProblemCodesSummaryRow

        /// <summary>
        /// Displays a summary row for a problem code.
        /// </summary>
        private Result DisplayProblemCodesSummaryRow(DynamicGUI p_objDynamicGUI, string p_sLabelCaption,
                            string p_sProblemCode, string p_gaReading, LineCategoryForReaderCode p_enLineCategory, string p_sRequestType, string p_sSROrWO)
        {
            // Mirrors the reader-code row builder. The differences are the PB suffix, the "lblSR"
            // link id and the problem-code click handlers. The returned Result is likewise never
            // changed.
            Result result = Result.Success;
            // The PB suffix keeps these ids distinct from reader-code rows that show the same code
            // and category.
            string l_sTempKeyName = Converter.CastToString(p_enLineCategory) + "PB";
            p_objDynamicGUI.SetParent(p_gaReading);

            //To decide tab position based on wether result is exception or indication group
            if (p_enLineCategory == LineCategoryForReaderCode.Indication)
            {
                p_objDynamicGUI.AddTextTemplate("lblTemplate" + l_sTempKeyName + p_sProblemCode, "{0}{1}", 400, false);
            }
            else if (p_enLineCategory == LineCategoryForReaderCode.DetailLine)
            {
                p_objDynamicGUI.AddTextTemplate("lblTemplate" + l_sTempKeyName + p_sProblemCode, "{img:MeterManagement/Bullet2.gif}{0}{1}{2}", 362, false);
            }
            else if (p_enLineCategory == LineCategoryForReaderCode.DefaultLabelOnly)
            {
                p_objDynamicGUI.AddTextTemplate("lblTemplate" + l_sTempKeyName + p_sProblemCode, "{0}{1}{2}", 362, false);
            }
            else if (p_enLineCategory == LineCategoryForReaderCode.AggregateLine)
            {
                p_objDynamicGUI.AddTextTemplate("lblTemplate" + l_sTempKeyName + p_sProblemCode, "{0}{1}", 400, true);
            }

            // The labels added next are placed inside the problem-code template created above.
            p_objDynamicGUI.SetParent("lblTemplate" + l_sTempKeyName + p_sProblemCode);
            if (p_enLineCategory == LineCategoryForReaderCode.AggregateLine)
            {
                p_objDynamicGUI.AddLabel("lblsummary" + l_sTempKeyName + p_sProblemCode, "&nbsp&nbsp" + p_sLabelCaption, NullDefault.StringDefault, true, DynamicGUI.ControlAlignment.Left, false, 290, NullDefault.StringDefault);
                p_objDynamicGUI.AddLabel("lblSelect" + p_sProblemCode + l_sTempKeyName, "Select All", "OnClickSelectAll", true, DynamicGUI.ControlAlignment.Right, false, 70, "Select all meter readings in list");

            }
            else if (p_enLineCategory == LineCategoryForReaderCode.Indication)
            {
                p_objDynamicGUI.AddLabel("lblsummary" + l_sTempKeyName + p_sProblemCode, "&nbsp&nbsp" + p_sLabelCaption, NullDefault.StringDefault, true, DynamicGUI.ControlAlignment.Left, false, 310, NullDefault.StringDefault);
                p_objDynamicGUI.AddLabel("lblClearAll" + p_sProblemCode + l_sTempKeyName, "Clear All", "OnClickClearAll", true, DynamicGUI.ControlAlignment.Right, false, 70, "Unselect all selected meter readings in list");

            }
            else if (p_enLineCategory == LineCategoryForReaderCode.DefaultLabelOnly)
            {
                p_objDynamicGUI.AddLabel("lblsummary" + l_sTempKeyName + p_sProblemCode, "&nbsp&nbsp" + p_sLabelCaption, NullDefault.StringDefault, true, DynamicGUI.ControlAlignment.Left, false, 150, NullDefault.StringDefault);
                p_objDynamicGUI.AddLabel("lblRDDefaultSR" + p_sProblemCode + l_sTempKeyName, "<b>Default SR/WO</b>", NullDefault.StringDefault, true, DynamicGUI.ControlAlignment.Right, false, 100, NullDefault.StringDefault);
                p_objDynamicGUI.AddLabel("lblRDDefaultSRHidden" + p_sProblemCode + l_sTempKeyName, NullDefault.StringDefault, NullDefault.StringDefault, true, DynamicGUI.ControlAlignment.Center, false, 73, NullDefault.StringDefault);
            }
            else if (p_enLineCategory == LineCategoryForReaderCode.DetailLine)
            {
                p_objDynamicGUI.AddLabel("lblsummary" + l_sTempKeyName + p_sProblemCode, "&nbsp&nbsp" + p_sLabelCaption, NullDefault.StringDefault, true, DynamicGUI.ControlAlignment.Left, false, 150, NullDefault.StringDefault);
                if (p_sRequestType == null || p_sRequestType == NullDefault.StringDefault)
                {
                    // The problem-code link slot uses "lblSR" plus the code, while the reader-code
                    // slot uses "lblRCSR", so the two groups never share an id.
                    p_objDynamicGUI.AddLabel("lblSR" + p_sProblemCode, NullDefault.StringDefault, NullDefault.StringDefault, true, DynamicGUI.ControlAlignment.Right, false, 110, NullDefault.StringDefault);
                }
                else
                {
                    // Matching ignores letter case. Any value other than SR or WO adds no link.
                    if (p_sSROrWO.ToUpper().Equals("SR"))
                    {
                        p_objDynamicGUI.AddLabel("lblSR" + p_sProblemCode, "<u>Create SR</u>", "OnClickCreateProblemCodeSRLink", true, DynamicGUI.ControlAlignment.Right, false, 110, NullDefault.StringDefault);
                    }
                    if (p_sSROrWO.ToUpper().Equals("WO"))
                    {
                        p_objDynamicGUI.AddLabel("lblSR" + p_sProblemCode, "<u>Create WO</u>", "OnClickCreateProblemCodeWOLink", true, DynamicGUI.ControlAlignment.Right, false, 110, NullDefault.StringDefault);
                    }
                }
                // Built from the AggregateLine category string plus PB and the problem code,
                // matching the pattern of the reader-code version.
                p_objDynamicGUI.AddLabel("lblSelect" + Converter.CastToString(LineCategoryForReaderCode.AggregateLine) + "PB" + p_sProblemCode, "Select All", "OnClickSelectAll", true, DynamicGUI.ControlAlignment.Center, false, 80, "Select all meter readings with reader code of '" + p_sProblemCode + "' in list");
            }
            return result;
        }
        #endregion
        #region EnableButtonsOnGroupBox

        /// <summary>
        /// To Enable Buttons on a Groupbox
        /// </summary>
        /// <param name="p_gbButtonGroupBox">Group Box</param>
        /// <param name="p_bEnableOrDisable">Flag for Enable or Disable</param>
        /// <returns>Result</returns>
        private Result EnableButtonsOnGroupBox(GroupBox p_gbButtonGroupBox, bool p_bEnableOrDisable)
        {
            Result result = Result.Success;
            // A null group box changes nothing, and the method still returns success.
            if (p_gbButtonGroupBox != null)
            {
                // Only the group box's direct child controls are visited; buttons nested inside
                // other child controls are not reached.
                foreach (Control c in p_gbButtonGroupBox.Controls)
                {
                    // The exact type comparison skips controls whose type derives from Button.
                    if (c.GetType() == typeof(Button))
                    {
                        Button b = (Button)c;
                         b.Enabled = p_bEnableOrDisable;
                         // Buttons whose ID contains btnWorkOrder are hidden when the user lacks
                         // the Work Management licence. This code only ever sets Visible to false,
                         // never back to true.
                         if (b.ID.Contains("btnWorkOrder"))
                         {
                             if (!CurrentUser.HasLicense("Work Management"))
                             {
                                 b.Visible = false;
                             }
                         }
                    }
                }

            }
            return result;

        }
        #endregion

        #region EstimateReading
        /// <summary>
        /// Estimates the reading for a meter analysis record.
        /// </summary>
        /// <param name="oAnalysis">Meter analysis record</param>
        /// <returns>Result</returns>
        private Result EstimateReading(IWaterMeterAnalysis oAnalysis)
        {
            // Estimates one analysis record along one of two paths. If the record has a current
            // reading, that reading is loaded and estimated in place; otherwise a new estimated
            // reading is added using the date kept in state. Failures are recorded on the analysis
            // record and counted in state.
            Result result = Result.Success;
            try
            {
                if (result.IsSuccess && !result.IsNoDataFound)
                {
                    int iCurrReadingKey;
                    // A fresh meter reading component is created for every call, whichever path is
                    // taken.
                    IMeterReading objMeterReading = NewComponent(m_METERREADINGMoniker, CurrentUser) as IMeterReading;
                    iCurrReadingKey = oAnalysis.CurrentReadingKey;
                    // An IntDefault key means the analysis has no current reading, so control goes
                    // to the branch that adds a new estimated reading.
                    if (!iCurrReadingKey.Equals(NullDefault.IntDefault))
                    {
                        objMeterReading.ReadingKey = iCurrReadingKey;
                        // If the load fails or the reading is not loaded, no estimate is
                        // attempted, and the load failure is returned in the accumulated Result.
                        result += objMeterReading.LoadByKey();
                        if (result.IsSuccess && objMeterReading.IsLoaded)
                        {
                            try
                            {
                                // Calls the IMeterReading overload to compute the estimate on the
                                // loaded reading. Its Result decides whether the reading is saved
                                // or the failure is recorded.
                                result += EstimateReading(objMeterReading);
                                if (result.IsSuccess)
                                {
                                    // The reading is flagged as an estimate and no longer a
                                    // no-read before it is saved with Update(true, true).
                                    objMeterReading.IsNoRead = false;
                                    objMeterReading.IsEstimate = true;
                                    result += objMeterReading.Update(true, true);                                    
                                }
                                else
                                {
                                    // The failure text is stored on the analysis record, so the
                                    // reason is kept with the record.
                                    oAnalysis.ExceptionDescription = result.Description;
                                    result += oAnalysis.Update();
                                    // The failure counter in state starts at 1 when absent and
                                    // otherwise grows by one. For example, a stored 2 becomes 3.
                                    object l_objFailCnt = GetStateValue(m_SVEstimateFailureCounter);
                                    if (l_objFailCnt != null)
                                    {
                                        int iFailCtr = Converter.CastToInt(l_objFailCnt);
                                        iFailCtr++;
                                        SaveStateValue(m_SVEstimateFailureCounter, iFailCtr);
                                    }
                                    else
                                    {
                                        SaveStateValue(m_SVEstimateFailureCounter, 1);
                                    }

                                }

                            }
                            catch (Exception ex)
                            {
                                // An exception during estimation also bumps the same counter.
                                // Unlike a failed Result, it does not write ExceptionDescription
                                // here.
                                object l_objFailCnt = GetStateValue(m_SVEstimateFailureCounter);
                                if (l_objFailCnt != null)
                                {
                                    int iFailCtr = Converter.CastToInt(l_objFailCnt);
                                    iFailCtr++;
                                    SaveStateValue(m_SVEstimateFailureCounter, iFailCtr);
                                }
                                else
                                {
                                    SaveStateValue(m_SVEstimateFailureCounter, 1);
                                }
                                result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, "Error occurred while adding EstimatedReading", ex);
                            }
                        }
                    }
                    else
                    {
                        // The estimated reading date must already be in state. Without it, an
                        // error Result is added and AddEstimatedReading is skipped.
                        object l_objEstimatedReadingDate = GetStateValue(m_SVEstimatedReadingDate);
                        DateTime l_dtEstimatedReadingDate = NullDefault.DateTimeDefault;
                        if (l_objEstimatedReadingDate != null)
                        {
                            l_dtEstimatedReadingDate = Convert.ToDateTime(l_objEstimatedReadingDate);
                        }
                        else
                        {
                            result += new Result(this, ResultCodesApplet.NULLObject, ResultSeverity.Error, "EstimatedReadingDate is null in EstimateReading");
                        }
                        if (result.IsSuccess)
                        {
                            
                            // Runs only when the date was found, because result is still
                            // successful only in that case.
                            result += AddEstimatedReading(oAnalysis, l_dtEstimatedReadingDate);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception message is stored on the analysis record. The Result of this
                // Update is not added to the returned Result.
                oAnalysis.ExceptionDescription = ex.Message;
                oAnalysis.Update();
                result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, "Error occurred while Estimating reading", ex);
            }
            return result;
        }
        #endregion

        #region FillExceptionTableForUnexpectedError
        /// <summary>
        /// FillExceptionTableForUnexpectedError
        /// </summary>
        /// <param name="p_drExceptionDataRow">Empty Datarow to Fill</param>
        /// <returns></returns>
        private Result FillExceptionTableForUnexpectedError(DataRow p_drExceptionDataRow)
        {
            // Copies a source row into the exception DataTable held in state, tagged with
            // m_sUNEXPECTEDERROR. Reading and usage values are read defensively, and a variance
            // percentage and a composite key column are added.
            Result result = Result.Success;
            DataTable dTableExceptionTable = null;
            // Without the table in state, nothing is added and an error Result is returned.
            object l_objExceptionTable = GetStateValue(m_SVExceptionDataTable);
            if (l_objExceptionTable != null)
            {
                dTableExceptionTable = (DataTable)l_objExceptionTable;
                double dUsage = NullDefault.DoubleDefault;
                double dPrevUsage = NullDefault.DoubleDefault;
                double dVariance = NullDefault.DoubleDefault;
                double dReading = NullDefault.DoubleDefault;
                string sUsage = NullDefault.StringDefault;
                string sOldCompareReadingStr = NullDefault.StringDefault;
                string sCurrentReadingStr = NullDefault.StringDefault;
                try
                {
                    // A DBNull column leaves its local at the NullDefault value, and the empty
                    // string is kept for the string forms.
                    if (p_drExceptionDataRow["CompareReading"] != DBNull.Value)
                    {
                        dReading = Converter.CastToDouble(p_drExceptionDataRow["CompareReading"]);
                        sOldCompareReadingStr = Converter.CastToString(p_drExceptionDataRow["CompareReading"]);
                    }
                    if (p_drExceptionDataRow["CurrentReading"] != DBNull.Value)
                    {
                        dReading = Converter.CastToDouble(p_drExceptionDataRow["CurrentReading"]);
                        sCurrentReadingStr = Converter.CastToString(p_drExceptionDataRow["CurrentReading"]);
                    }
                    if (p_drExceptionDataRow["CurrentUsage"] != DBNull.Value)
                    {
                        dUsage = Converter.CastToDouble(p_drExceptionDataRow["CurrentUsage"]);
                        sUsage = Converter.CastToString(p_drExceptionDataRow["CurrentUsage"]);
                    }
                    if (p_drExceptionDataRow["CompareUsage"] != DBNull.Value)
                    {
                        dPrevUsage = Converter.CastToDouble(p_drExceptionDataRow["CompareUsage"]);
                    }
                    // Variance is current usage as a percentage of compare usage, not a
                    // difference. For example, usage 150 against compare usage 100 gives 150. It
                    // is computed only when a compare usage was read.
                    if (dPrevUsage != NullDefault.DoubleDefault)
                    {
                        dVariance = (dUsage / dPrevUsage) * 100;
                    }
                }
                catch (Exception ex)
                {
                    // A conversion failure is written onto the source row and does not change
                    // result. The row is still added, using whatever values were read before the
                    // failure.
                    UpdateErrorDesciption(p_drExceptionDataRow, "Error processing this record in FillExceptionTableForUnexpectedError method(). " + ex.Message);
                }
                if (result.IsSuccess)
                {
                    string sKeyColumn = NullDefault.StringDefault;
                    // The key column joins RouteID, AddressKey and Position with underscores.
                    GenerateKeyColumnValues(Converter.CastToString(p_drExceptionDataRow["RouteID"]), Converter.CastToInt(p_drExceptionDataRow["AddressKey"]), Converter.CastToInt(p_drExceptionDataRow["Position"]), out sKeyColumn);
                    // The values are positional, so their number and order must match the columns
                    // of the DataTable held in state. The readings go in as their string forms,
                    // compare usage as the converted double, and two empty strings and two nulls
                    // fill columns this path does not compute.
                    dTableExceptionTable.Rows.Add(
                        p_drExceptionDataRow["ReadingCompKey"],
                        p_drExceptionDataRow[m_CurrentReadingKey],
                        sOldCompareReadingStr,
                        p_drExceptionDataRow["CompareHighReading"],
                        sCurrentReadingStr,
                        p_drExceptionDataRow["CurrentHighReading"],
                        dPrevUsage,
                        sUsage,
                        p_drExceptionDataRow["CompareBillable"],
                        p_drExceptionDataRow["CurrentBillable"],
                        NullDefault.StringDefault,
                        NullDefault.StringDefault,
                        null,
                        null,
                        p_drExceptionDataRow["NoReadFlag"],
                        p_drExceptionDataRow["AuditFlag"],
                        Converter.CastToString(p_drExceptionDataRow["ReaderCode"]),
                        Converter.CastToString(p_drExceptionDataRow["ProblemCode"]),
                        Converter.CastToString(p_drExceptionDataRow["CurrentFieldNotes"]),
                        p_drExceptionDataRow["CurrentReadingDate"],
                        p_drExceptionDataRow["CurrentMeterId"],
                        p_drExceptionDataRow["OldestAccountNo"],
                        p_drExceptionDataRow["Address"],
                        p_drExceptionDataRow["Position"],
                        p_drExceptionDataRow["RouteID"],
                        p_drExceptionDataRow["SequenceNo"],
                        m_sUNEXPECTEDERROR,
                        p_drExceptionDataRow["ReadingUnitType"],
                        p_drExceptionDataRow["IsReadingApproved"],
                        p_drExceptionDataRow["ManualReviewFlag"],
                        p_drExceptionDataRow["ExceptionDescription"],
                        dVariance,
                        p_drExceptionDataRow["ReReadServiceRequestNo"],
                        p_drExceptionDataRow["IsRereadResolved"],
                        p_drExceptionDataRow["OldestAccountKey"],
                        p_drExceptionDataRow["IndexNo"],
                        p_drExceptionDataRow["CompareReadingKey"],
                        p_drExceptionDataRow["CurrentUsageReadingKeys"],
                        p_drExceptionDataRow["CompareUsageReadingKeys"],
                        p_drExceptionDataRow["AddressKey"],
                        p_drExceptionDataRow["CurrentEstimatedFlag"],
                        p_drExceptionDataRow["CompareEstimatedFlag"],
                        p_drExceptionDataRow["ReaderCodeBackColor"],
                        p_drExceptionDataRow["ReaderCodeTextColor"],
                        p_drExceptionDataRow["ProblemCodeBackColor"],
                        p_drExceptionDataRow["ProblemCodeTextColor"],
                        sKeyColumn
                        );
                    // AcceptChanges marks the new row as unchanged, so it is not seen as a pending
                    // addition by later change tracking on this table.
                    dTableExceptionTable.AcceptChanges();
                }
            }
            else
            {
                // The 21L code and message are returned to the caller; the source row is not
                // modified.
                result += new Result(this, 21L, ResultSeverity.Error, "Null table reference in FillExceptionTable().");
            }
            return result;
        }
        #endregion
        #region GenerateKeyColumnValues
        /// <summary>
        /// Method to generate Key Column Values based on parameters passed from exception table
        /// </summary>
        /// <param name="p_sRouteId">RouteId</param>
        /// <param name="p_iAddressKey">AddressKey</param>
        /// <param name="p_iPosition">Position</param>
        /// <param name="p_sKeyColumn">Key Column</param>
        private void GenerateKeyColumnValues(string p_sRouteId, int p_iAddressKey, int p_iPosition, out string p_sKeyColumn)
        {
            // For example, route "R12", address key 345 and position 2 give "R12_345_2".
            p_sKeyColumn = p_sRouteId + "_" + p_iAddressKey + "_" + p_iPosition;

        }

        #endregion

        #region GetActionsForMeterReading
        /// <summary>
        /// Method to Get Actions for Meter Reading
        /// </summary>
        /// <param name="p_objReadingReviewSetup"> Object of reading Review Setup Bus Control</param>
        /// <param name="p_enReadingReviewExceptionType">Reading Review exception type enum</param>
        /// <param name="p_drMeterReading">Meter reading data row</param>
        /// <param name="p_enCurrentSelectedTab">Current selected tab type enum</param>
        /// <param name="p_sDefaultAction">Default action</param>
        /// <param name="p_sOtherAction">Other action</param>
        /// <param name="p_sReReadSR">Re read SR</param>
        /// <param name="p_sApprove">Approve tab</param>
        /// <returns>result</returns>
        private Result GetActionsForMeterReading(IReadingReviewSetup p_objReadingReviewSetup, ReadingReviewExceptionType p_enReadingReviewExceptionType, DataRow p_drMeterReading, CurrentSelectedTab p_enCurrentSelectedTab, out string p_sDefaultAction, out string p_sOtherAction, out string p_sReReadSR, out string p_sApprove)
        {
            // Decides what the review grid shows for one reading row on the current tab: a default
            // action, an alternative action, re-read SR text and an approve marker. Errors are
            // written onto the row and success is returned, so one bad row does not stop the grid.
            Result result = Result.Success;
            // Outputs not set by a branch are returned as NullDefault.StringDefault. On the
            // Approved tab, for example, only the re-read SR text can be set.
            string sDefaultAction = NullDefault.StringDefault;
            string sOtherAction = NullDefault.StringDefault;
            string sReReadSR = NullDefault.StringDefault;
            string sApprove = NullDefault.StringDefault;
                        int iReReadSRNo = NullDefault.IntDefault;
                        try
                        {
                            // A null SR number stays at IntDefault. Both IntDefault and 1 are
                            // treated below as meaning no re-read SR exists.
                            if (p_drMeterReading["ReReadServiceRequestNo"] != DBNull.Value)
                            {
                                iReReadSRNo = Converter.CastToInt(p_drMeterReading["ReReadServiceRequestNo"]);
                            }
                            switch (p_enCurrentSelectedTab)
                            {

                                case CurrentSelectedTab.Approved:
                                    // On the Approved tab, only a real SR number (not IntDefault
                                    // and not 1) is shown, as a plain number.
                                    if ((iReReadSRNo != NullDefault.IntDefault) && (!iReReadSRNo.Equals(1)))
                                    {
                                        sReReadSR = Converter.CastToString(iReReadSRNo);
                                    }
                                    break;

                                case CurrentSelectedTab.Exception:
                                case CurrentSelectedTab.Acceptable:

                                    // Exception and Acceptable rows without a re-read SR get their
                                    // actions from the review setup for this exception type.
                                    if (iReReadSRNo.Equals(NullDefault.IntDefault) || (iReReadSRNo.Equals(1)))//if there is no Sr generated
                                    {
                                        result += GetDefaultActionForMeterReading(p_objReadingReviewSetup, p_enReadingReviewExceptionType, out sDefaultAction);
                                        if (result.IsSuccess)
                                        {
                                            //modification : check for no read and estimate row should be showm for actual indication not for estimated indications.(for No Read data rows).
                                            if ((!Converter.CastToInt(p_drMeterReading[m_CurrentReadingKey]).Equals(NullDefault.IntDefault) && (Converter.CastToString(p_drMeterReading["NoReadFlag"]).ToUpper().Equals("N"))) || ((Converter.CastToInt(p_drMeterReading[m_CurrentReadingKey]).Equals(NullDefault.IntDefault) || (Converter.CastToString(p_drMeterReading["NoReadFlag"]).ToUpper().Equals("Y"))) && !(p_drMeterReading["CurrentMeterId"].Equals(DBNull.Value))))
                                            {
                                                // Reached when the row has a current reading key
                                                // with NoReadFlag N, or lacks a key or has flag Y
                                                // but has a meter id. The other action is the
                                                // opposite of the default: REREAD pairs with
                                                // ESTIMATE and ESTIMATE with REREAD. Any other
                                                // default on a no-read row with a meter id gets
                                                // ESTIMATE as the other action.
                                                if (sDefaultAction.Equals(m_sREREADAction))
                                                {
                                                    sOtherAction = m_sESTIMATEAction;
                                                }
                                                else if (sDefaultAction.Equals(m_sESTIMATEAction))
                                                {
                                                    sOtherAction = m_sREREADAction;
                                                }
                                                else if (((Converter.CastToInt(p_drMeterReading[m_CurrentReadingKey]).Equals(NullDefault.IntDefault) || (Converter.CastToString(p_drMeterReading["NoReadFlag"]).ToUpper().Equals("Y")))) && !(p_drMeterReading["CurrentMeterId"].Equals(DBNull.Value)))//for the existing CRs dont allow user to have reread or estimate actions where mtr id is null.
                                                {
                                                    sOtherAction = m_sESTIMATEAction;
                                                }
                                            }
                                            else//Estimates indications should not have any dropdown option menu
                                            {
                                                // Rows that fail the check above, such as a no-read
                                                // row with no meter id, get no default action.
                                                sDefaultAction = NullDefault.StringDefault;
                                            }
                                            //Retaining the hidden value for default action with which it is to be fired,on click of green tick.
                                            //Checking if this conditon is a Estimate line,then the default action is not developed/needed in System.
                                            if ((!Converter.CastToInt(p_drMeterReading[m_CurrentReadingKey]).Equals(NullDefault.IntDefault) && (Converter.CastToString(p_drMeterReading["NoReadFlag"]).ToUpper().Equals("N"))))
                                            {
                                                // Approve is offered only for rows with an actual
                                                // reading: a current reading key with NoReadFlag N.
                                                sApprove = "Approve";
                                            }
                                        }
                                        else
                                        {
                                            // A failure to get the default action is written onto
                                            // the row, and result is reset to success so the
                                            // caller carries on with the next row.
                                            UpdateErrorDesciption(p_drMeterReading, result.Description);
                                            result = Result.Success;// I Tried throwing error result here. but that froze my entire GUI.as i was trying to do reCalculateTabs() under lastGetExceptionExech() part.for this part this particular error should be just ignored,until upgrade db script has run.
                                        }
                                    }
                                    else
                                    {
                                        //SR to be displayed
                                       if (Converter.CastToString(p_drMeterReading["IsRereadResolved"]).Equals("Y"))
                                       {
                                           // For a resolved re-read, a REREAD default is moved
                                           // out: ESTIMATE becomes the other action and the
                                           // default is cleared. The Result of this lookup is
                                           // added but not checked before sDefaultAction is read.
                                           result += GetDefaultActionForMeterReading(p_objReadingReviewSetup, p_enReadingReviewExceptionType, out sDefaultAction);
                                            if (sDefaultAction.Equals(m_sREREADAction))
                                            {
                                                sOtherAction = m_sESTIMATEAction;
                                                sDefaultAction = NullDefault.StringDefault;
                                            }
                                            sApprove = "Approve";
                                            // For example, SR 4512 shows as "4512 Completed", and
                                            // Approve is offered alongside it.
                                            sReReadSR = iReReadSRNo + " Completed";
                                       }
                                       else
                                       {
                                           // While the re-read is still open, the only other
                                           // action offered is cancelling it, shown here as "4512
                                           // Pending".
                                           sReReadSR = iReReadSRNo + " Pending";
                                           sOtherAction = m_sCANCELREREAD;
                                       }
                                    }
                                    break;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any exception is written onto the row and success is returned. The
                            // outputs keep whatever values the locals held before the throw.
                            UpdateErrorDesciption(p_drMeterReading, "Error in GetActionsForMeterReading Method. " + ex.Message);
                            result = Result.Success;
                            // I Tried throwing error result here. but that froze my entire GUI.as i was trying to do reCalculateTabs() under lastGetExceptionExech() part.for this particular error should be just ignored,until upgrade db script has run.
                        }
            //Passing the output parameters.
            p_sDefaultAction = sDefaultAction;
            // The outputs are assigned after the try/catch, so every path, including the catch,
            // sets them.
            p_sOtherAction = sOtherAction;
            p_sReReadSR = sReReadSR;
            p_sApprove = sApprove;

            return result;
        }
        #endregion

        #region GetExceptionTabSummaryCount

        /// <summary>
        /// Get the Summary tab Count for excpetion tab
        /// </summary>
        /// <param name ="exception"></param>
        /// <param name ="exceptionType"></param>        
        private int GetExceptionTabSummaryCount(string exception, WaterMeterReadingExceptionType exceptionType)
        {
            // Counts watermeteranalysis rows for one exception type and exception text. The count
            // is narrowed by route, by the batch and reading-type choice in the ddConditional
            // control, and, for the NoMRead and Duplicate types, by excluding rows whose current
            // reading matches the READYFLAG condition. A failed query yields 0.
            DataSet dsSummaryCount = null;
            int iResult = 0;
            const string SQLQUERY = "Select count(exceptiontype) ";
            const string SQLFROM = " from metermanagement_water.watermeteranalysis";
            // Batch and route keys come from state through a direct int cast, so both must be
            // stored as boxed ints before this is called.
            int iBatchKey = (int) GetStateValue(m_BatchKey);
            int iRouteKey = (int) GetStateValue(m_RouteKey);
            // The exception text has its single quotes doubled before it is embedded in the
            // literal.
            string sWhereClause = " WHERE EXCEPTIONTYPE = " + (int) exceptionType + " AND exception='" + exception.Replace("'", "''") + "'";
            // The route filter is added only for keys above 1, so a key of 1 or below counts
            // across all routes.
            if (iRouteKey > 1)
            {
                sWhereClause += " and routekey = " + iRouteKey;
            }
            //CR#5136
            string sConditionalReading = Converter.CastToString(GetControlValueContaining("ddConditional"));
            // Any dropdown value other than the three cases below adds no batch filter at all.
            switch (sConditionalReading)
            {
                case m_Cycle:
                    // The Cycle choice limits the count to the batch and compares the ReadingType
                    // expression, rendered by Dialect.RenderNullExpression, with the Cycle value.
                    sWhereClause += " and batchkey = " + iBatchKey + " And " + Dialect.RenderNullExpression("ReadingType", (int)ReadingType.Cycle) + " = " + (int)ReadingType.Cycle + " ";
                    break;
                case "Additional":
                    // For a batch key above 1, Additional counts rows whose parent is this batch,
                    // plus this batch's own rows with ReadingType Additional. Otherwise only the
                    // batch key is matched.
                    if (iBatchKey > 1)
                    {
                        sWhereClause += " and ( ";
                        sWhereClause += "        ParentKey = " + iBatchKey;
                        sWhereClause += "        Or ( BatchKey = " + iBatchKey + "\tAnd ReadingType = " + (int)ReadingType.Additional + " ) ";
                        sWhereClause += "      )";
                    }
                    else
                    {
                        sWhereClause += " and batchkey = " + iBatchKey;
                    }
                    break;
                case "Both":
                    // For a batch key above 1, Both counts the batch's own rows and those of
                    // batches whose ParentKey is this batch.
                    if (iBatchKey > 1)
                    {
                        sWhereClause += " and (";
                        sWhereClause += "         batchkey = " + iBatchKey;
                        sWhereClause += "         Or ParentKey = " + iBatchKey;
                        sWhereClause += "      )";
                    }
                    else
                    {
                        sWhereClause += " and batchkey = " + iBatchKey;
                    }
                    break;
            }

            //CR# 3850- 4.1.0.0+ To filter the exceptions according to OnSelectionTab and Rereadstatus
            switch (exceptionType)
            {
                // Only these two exception types exclude analyses whose current reading key,
                // rendered through RenderNullExpression with 0, appears among readings matching
                // the READYFLAG condition.
                case WaterMeterReadingExceptionType.NoMRead:
                case WaterMeterReadingExceptionType.Duplicate:
                    //right now valid OnSelectionRead tabs are 'No Read'(NoMRead) tab and 'Dev' (Duplicate) tab
                    sWhereClause += " AND " + Dialect.RenderNullExpression("CURRENTREADINGKEY", 0) + 
                        " NOT IN(SELECT READINGKEY FROM AssetManagement_Water.METERREADING METERREADING WHERE " + 
                        Dialect.RenderUpperExpression("READYFLAG", "'Y'") + ")"; 
                    break;
                }

            string sSqlCount = SQLQUERY + SQLFROM + sWhereClause;

            // The ExecSQL Result is not returned. On failure the method returns 0, which the
            // caller cannot tell apart from a real zero count.
            Result result = DataServices.ExecSQL(CurrentUser.GetProvider(), sSqlCount, null, ref dsSummaryCount);
            // The count is read from the first cell of the first table.
            if(result.IsSuccess)
               iResult = Converter.ConvertToInt32(dsSummaryCount.Tables[0].Rows[0][0]);       
           
            return iResult;
        }

        #endregion
    }
}
