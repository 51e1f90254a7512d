/*
 * Colours the cells of a meter reading review grid from each row's exception, estimated flags and
 * reader and problem codes. It also converts between the exception enum and its string constants,
 * cancels a reread service request, and builds the empty table schema the reviewed rows use. A row
 * shaped by CreateAcceptableDataTable carries its Exception text, which
 * ConvertStringToExceptionType turns into an enum value. A switch then takes background and text
 * colours from the review setup that GetReadingReviewSetupForMeterType returns for the row's
 * ReadingUnitType, and each grid cell is addressed by the row's value in the key column. The two
 * colouring overloads share this logic and differ only in painting a Grid or a GridState, while
 * CancelReReadRequest uses the same setup lookup to get the resolution code it writes.
 */
using System;
using System.Data;
using System.Linq;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.CRM;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.AssetManagement;
using Welririx.AssetManagement.Water;
using Welririx.MeterManagement;

namespace Welririx.MeterManagement.Water
{
    /// <summary>
    /// Applet to display meter readings, which are flagging and errors
    /// .NET applet for WaterNoReadingApplet
    /// </summary>
    public partial class WaterReadingsReviewApplet : VisualApplet
    {
        /// <summary>
        /// This method will read the exception type and accordingly
        /// set the color of the cell
        /// </summary>
        /// <param name="p_drMeterReadingInfo">DataRow object containing consumption information</param>
        /// <param name="p_objGrid">Grid object containing consumption information</param>
        /// <returns>Result object of accepting a reading</returns>
        private Result AssignColorsToMeterReadingColumns(DataRow p_drMeterReadingInfo, Grid p_objGrid, string keycolumn)
        {
            //initialize values
            Result m_objResult = Result.Success;
            // The three colour locals start at NullDefault.IntDefault, which acts as a "not
            // chosen" marker. A switch case replaces one only when the exception calls for it, and
            // the paint blocks further down run only when a value differs from this marker.
            int iCellBackground = NullDefault.IntDefault;
            int iReadingCellBackground = NullDefault.IntDefault;
            int iUsageColor = NullDefault.IntDefault;

            try
            {
                // Both flags are later compared with the exact string "Y". Any other value,
                // including a differently cased one, leaves the matching reading cells out of the
                // estimated colours.
                string sIsCurrentEstimated = Converter.CastToString(p_drMeterReadingInfo["CurrentEstimatedFlag"]);
                string sIsCompareEstimated = Converter.CastToString(p_drMeterReadingInfo["CompareEstimatedFlag"]);

                IReadingReviewSetup m_oReviewSetupForMeterType = null;
                string sUnitType = NullDefault.StringDefault;
                ReadingReviewExceptionType thisException = ReadingReviewExceptionType.NOEXCEPTION;

                //read the unit type
                if (p_drMeterReadingInfo["ReadingUnitType"] != DBNull.Value)
                {
                    // When ReadingUnitType is DBNull, sUnitType keeps NullDefault.StringDefault
                    // and the setup lookup still runs with that value.
                    sUnitType = Converter.CastToString(p_drMeterReadingInfo["ReadingUnitType"]);
                }
                // The setup is the source of every exception and estimated colour below. When the
                // lookup leaves it null, the condition below skips all painting for this row,
                // while the lookup's outcome is still carried back through m_objResult.
                m_objResult += GetReadingReviewSetupForMeterType(sUnitType, out m_oReviewSetupForMeterType);

                //read the exception occured, if NULL return Normal
                object objException = p_drMeterReadingInfo["Exception"];

                //color the cells if the exception column is not empty and the unit type has a setup
                if (objException != null && m_oReviewSetupForMeterType != null)
                {
                    // For example, an Exception value equal to m_sHIGHUSAGE becomes HIGHUSAGE, and
                    // the switch then takes High1Background and High1Text. Text that matches none
                    // of the constants becomes NOEXCEPTION.
                    thisException = ConvertStringToExceptionType(Converter.CastToString(objException));

                    // Ten enum values have a case here. MANUALREVIEW, NORMALEXCEPTION,
                    // UNEXPECTEDEXCEPTION, UNITTYPENOTFOUND and NOEXCEPTION match none, so both
                    // markers stay unset and the usage and no-reading colours are skipped. The
                    // estimated, reader code and problem code colouring below still runs for them.
                    switch (thisException)
                    {
                        case ReadingReviewExceptionType.NOREADING:
                            // A missing reading is shown by colouring the reading cells, not the
                            // usage cells, so this value goes to iReadingCellBackground and iCellBackground
                            // stays at its default.
                            iReadingCellBackground = m_oReviewSetupForMeterType.NoReadingBackground;
                            break;

                        case ReadingReviewExceptionType.ZEROUSAGE:
                            iCellBackground = m_oReviewSetupForMeterType.ZeroUsageBackground;
                            iUsageColor = m_oReviewSetupForMeterType.ZeroUsageText;
                            break;

                        case ReadingReviewExceptionType.NEGATIVEUSAGE:
                            iCellBackground = m_oReviewSetupForMeterType.NegativeUsageBackground;
                            iUsageColor = m_oReviewSetupForMeterType.NegativeUsageText;
                            break;

                        case ReadingReviewExceptionType.HIGHUSAGE:
                            iCellBackground = m_oReviewSetupForMeterType.High1Background;
                            iUsageColor = m_oReviewSetupForMeterType.High1Text;
                            break;

                        case ReadingReviewExceptionType.HIGHERUSAGE:
                            iCellBackground = m_oReviewSetupForMeterType.High2Background;
                            iUsageColor = m_oReviewSetupForMeterType.High2Text;
                            break;

                        case ReadingReviewExceptionType.HIGHESTUSAGE:
                            iCellBackground = m_oReviewSetupForMeterType.High3Background;
                            iUsageColor = m_oReviewSetupForMeterType.High3Text;
                            break;

                        case ReadingReviewExceptionType.LOWUSAGE:
                            iCellBackground = m_oReviewSetupForMeterType.Low1Background;
                            iUsageColor = m_oReviewSetupForMeterType.Low1Text;
                            break;

                        case ReadingReviewExceptionType.LOWERUSAGE:
                            iCellBackground = m_oReviewSetupForMeterType.Low2Background;
                            iUsageColor = m_oReviewSetupForMeterType.Low2Text;
                            break;

                        case ReadingReviewExceptionType.LOWESTUSAGE:
                            iCellBackground = m_oReviewSetupForMeterType.Low3Background;
                            iUsageColor = m_oReviewSetupForMeterType.Low3Text;
                            break;

                        case ReadingReviewExceptionType.NOACCOUNTUSAGE:
                            iCellBackground = m_oReviewSetupForMeterType.NoAccountBackground;
                            iUsageColor = m_oReviewSetupForMeterType.NoAccountText;
                            break;
                    }

                    // Every case that sets iCellBackground also sets iUsageColor, so whenever this
                    // block runs the foreground comes from the same setup pair as the background.
                    // That pair is applied to both CurrentUsage and CurrentHighUsage, each cell
                    // addressed by the text of this row's key column value.
                    if (iCellBackground != NullDefault.IntDefault)
                    {
                        p_objGrid.SetCellBackground(Converter.CastToString(p_drMeterReadingInfo[keycolumn]), "CurrentUsage", IntToColor(iCellBackground));
                        p_objGrid.SetCellForeground(Converter.CastToString(p_drMeterReadingInfo[keycolumn]), "CurrentUsage", IntToColor(iUsageColor));
                        p_objGrid.SetCellBackground(Converter.CastToString(p_drMeterReadingInfo[keycolumn]), "CurrentHighUsage", IntToColor(iCellBackground));
                        p_objGrid.SetCellForeground(Converter.CastToString(p_drMeterReadingInfo[keycolumn]), "CurrentHighUsage", IntToColor(iUsageColor));
                    }
                    // NOREADING takes precedence over the estimated flag. When it set
                    // iReadingCellBackground, the current reading cells get that background only
                    // and the estimated colours are not applied, even if CurrentEstimatedFlag is
                    // "Y". In that case their text colour is not touched.
                    if (iReadingCellBackground != NullDefault.IntDefault)
                    {
                        p_objGrid.SetCellBackground(Converter.CastToString(p_drMeterReadingInfo[keycolumn]), "CurrentReading", IntToColor(iReadingCellBackground));
                        p_objGrid.SetCellBackground(Converter.CastToString(p_drMeterReadingInfo[keycolumn]), "CurrentHighReading", IntToColor(iReadingCellBackground));
                    }
                    else if (sIsCurrentEstimated.Equals("Y"))
                    {
                        //Color it with Estimated colors
                        p_objGrid.SetCellBackground(Converter.CastToString(p_drMeterReadingInfo[keycolumn]), "CurrentReading", m_oReviewSetupForMeterType.EstimatedBackgroundColor);
                        p_objGrid.SetCellForeground(Converter.CastToString(p_drMeterReadingInfo[keycolumn]), "CurrentReading", m_oReviewSetupForMeterType.EstimatedTextColor);
                        p_objGrid.SetCellBackground(Converter.CastToString(p_drMeterReadingInfo[keycolumn]), "CurrentHighReading", m_oReviewSetupForMeterType.EstimatedBackgroundColor);
                        p_objGrid.SetCellForeground(Converter.CastToString(p_drMeterReadingInfo[keycolumn]), "CurrentHighReading", m_oReviewSetupForMeterType.EstimatedTextColor);
                    }

                    // The compare reading cells depend only on CompareEstimatedFlag and not on the
                    // exception type. A row whose exception matched no case can still have them
                    // painted, as long as a setup was found.
                    if (sIsCompareEstimated.Equals("Y"))
                    {
                        //Color it with Estimated colors
                        p_objGrid.SetCellBackground(Converter.CastToString(p_drMeterReadingInfo[keycolumn]), "CompareReading", m_oReviewSetupForMeterType.EstimatedBackgroundColor);
                        p_objGrid.SetCellForeground(Converter.CastToString(p_drMeterReadingInfo[keycolumn]), "CompareReading", m_oReviewSetupForMeterType.EstimatedTextColor);
                        p_objGrid.SetCellBackground(Converter.CastToString(p_drMeterReadingInfo[keycolumn]), "CompareHighReading", m_oReviewSetupForMeterType.EstimatedBackgroundColor);
                        p_objGrid.SetCellForeground(Converter.CastToString(p_drMeterReadingInfo[keycolumn]), "CompareHighReading", m_oReviewSetupForMeterType.EstimatedTextColor);
                    }
                    // Reader code colours come from the row's own ReaderCodeBackColor and
                    // ReaderCodeTextColor columns rather than from the setup. Each is converted
                    // with Converter.CastToInt and then IntToColor.
                    string sReaderCode = NullDefault.StringDefault;
                    if (p_drMeterReadingInfo["ReaderCode"] != DBNull.Value)
                    {
                        sReaderCode = Converter.CastToString(p_drMeterReadingInfo["ReaderCode"]);
                    }

                    // Both conditions must hold. A row with no current reading keeps its reader
                    // code cell unpainted even when a code is present.
                    if (p_drMeterReadingInfo["CurrentReading"] != DBNull.Value && sReaderCode.Trim() != NullDefault.StringDefault)
                    {
                        p_objGrid.SetCellBackground(Converter.CastToString(p_drMeterReadingInfo[keycolumn]), "ReaderCode", IntToColor(Converter.CastToInt(p_drMeterReadingInfo["ReaderCodeBackColor"])));
                        p_objGrid.SetCellForeground(Converter.CastToString(p_drMeterReadingInfo[keycolumn]), "ReaderCode", IntToColor(Converter.CastToInt(p_drMeterReadingInfo["ReaderCodeTextColor"])));
                    }

                    string sProblemCode = NullDefault.StringDefault;
                    if (p_drMeterReadingInfo["ProblemCode"] != DBNull.Value)
                    {
                        sProblemCode = Converter.CastToString(p_drMeterReadingInfo["ProblemCode"]);
                    }

                    // Problem code colouring follows the same rule as the reader code: a current
                    // reading is required, and the colours come from the row's
                    // ProblemCodeBackColor and ProblemCodeTextColor columns.
                    if (p_drMeterReadingInfo["CurrentReading"] != DBNull.Value && sProblemCode.Trim() != NullDefault.StringDefault)
                    {
                        p_objGrid.SetCellBackground(Converter.CastToString(p_drMeterReadingInfo[keycolumn]), "ProblemCode", IntToColor(Converter.CastToInt(p_drMeterReadingInfo["ProblemCodeBackColor"])));
                        p_objGrid.SetCellForeground(Converter.CastToString(p_drMeterReadingInfo[keycolumn]), "ProblemCode", IntToColor(Converter.CastToInt(p_drMeterReadingInfo["ProblemCodeTextColor"])));
                    }
                }
            }
            catch (Exception exp)
            {
                // Any exception inside the try is written to the row itself through
                // UpdateErrorDesciption, with the method name prefixed. m_objResult is not changed
                // here, so the returned Result reflects only the setup lookup, and cells painted
                // before the throw keep their colours.
                this.UpdateErrorDesciption(p_drMeterReadingInfo, "Error in AssignColorsToMeterReadingColumns Method. " + exp.Message);
            }
            return (m_objResult);
        }

        /// <summary>
        /// This method will read the exception type and accordingly
        /// set the color of the cell
        /// </summary>
        /// <param name="p_drMeterReadingInfo">DataRow object containing consumption information</param>
        /// <param name="p_objGrid">GridState object containing consumption information</param>
        /// <returns>Result object of accepting a reading</returns>
        private Result AssignColorsToMeterReadingColumns(DataRow p_drMeterReadingInfo, GridState p_objGrid, string keycolumn)
        {
            //initialize values
            Result m_objResult = Result.Success;
            // This overload uses the same marker scheme as the Grid overload but paints a
            // GridState. Each colour stays at NullDefault.IntDefault until a switch case picks a
            // setup value.
            int iCellBackground = NullDefault.IntDefault;
            int iReadingCellBackground = NullDefault.IntDefault;
            int iUsageColor = NullDefault.IntDefault;

            try
            {
                // The flags are read before the setup lookup. If either column is missing from the
                // row, the DataRow indexer throws here and the catch below records it before any
                // cell is painted.
                string sIsCurrentEstimated = Converter.CastToString(p_drMeterReadingInfo["CurrentEstimatedFlag"]);
                string sIsCompareEstimated = Converter.CastToString(p_drMeterReadingInfo["CompareEstimatedFlag"]);

                IReadingReviewSetup m_oReviewSetupForMeterType = null;
                string sUnitType = NullDefault.StringDefault;
                ReadingReviewExceptionType thisException = ReadingReviewExceptionType.NOEXCEPTION;

                //read the unit type
                if (p_drMeterReadingInfo["ReadingUnitType"] != DBNull.Value)
                {
                    sUnitType = Converter.CastToString(p_drMeterReadingInfo["ReadingUnitType"]);
                }

                // Every colour below is read from this setup. A null setup skips the whole nested
                // block, so the row is left unpainted while the lookup result is still returned.
                m_objResult += GetReadingReviewSetupForMeterType(sUnitType, out m_oReviewSetupForMeterType);

                if (m_oReviewSetupForMeterType != null)
                {
                    //read the exception occured, if NULL return Normal
                    object objException = p_drMeterReadingInfo["Exception"];

                    //color the cells if the exception column is not empty
                    if (objException != null)
                    {
                        // Unrecognised exception text becomes NOEXCEPTION, which matches no case
                        // below and leaves both colour markers unset.
                        thisException = ConvertStringToExceptionType(Converter.CastToString(objException));

                        // These are the same ten cases as the Grid overload. NOREADING is again
                        // the only one that sets the reading colour instead of the usage colours.
                        switch (thisException)
                        {
                            case ReadingReviewExceptionType.NOREADING:
                                // A missing reading is shown by colouring the reading cells, not
                                // the usage cells, so this value goes to iReadingCellBackground and
                                // iCellBackground stays at its default.
                                iReadingCellBackground = m_oReviewSetupForMeterType.NoReadingBackground;
                                break;

                            case ReadingReviewExceptionType.ZEROUSAGE:
                                iCellBackground = m_oReviewSetupForMeterType.ZeroUsageBackground;
                                iUsageColor = m_oReviewSetupForMeterType.ZeroUsageText;
                                break;

                            case ReadingReviewExceptionType.NEGATIVEUSAGE:
                                iCellBackground = m_oReviewSetupForMeterType.NegativeUsageBackground;
                                iUsageColor = m_oReviewSetupForMeterType.NegativeUsageText;
                                break;

                            case ReadingReviewExceptionType.HIGHUSAGE:
                                iCellBackground = m_oReviewSetupForMeterType.High1Background;
                                iUsageColor = m_oReviewSetupForMeterType.High1Text;
                                break;

                            case ReadingReviewExceptionType.HIGHERUSAGE:
                                iCellBackground = m_oReviewSetupForMeterType.High2Background;
                                iUsageColor = m_oReviewSetupForMeterType.High2Text;
                                break;

                            case ReadingReviewExceptionType.HIGHESTUSAGE:
                                iCellBackground = m_oReviewSetupForMeterType.High3Background;
                                iUsageColor = m_oReviewSetupForMeterType.High3Text;
                                break;

                            case ReadingReviewExceptionType.LOWUSAGE:
                                iCellBackground = m_oReviewSetupForMeterType.Low1Background;
                                iUsageColor = m_oReviewSetupForMeterType.Low1Text;
                                break;

                            case ReadingReviewExceptionType.LOWERUSAGE:
                                iCellBackground = m_oReviewSetupForMeterType.Low2Background;
                                iUsageColor = m_oReviewSetupForMeterType.Low2Text;
                                break;

                            case ReadingReviewExceptionType.LOWESTUSAGE:
                                iCellBackground = m_oReviewSetupForMeterType.Low3Background;
                                iUsageColor = m_oReviewSetupForMeterType.Low3Text;
                                break;

                            case ReadingReviewExceptionType.NOACCOUNTUSAGE:
                                iCellBackground = m_oReviewSetupForMeterType.NoAccountBackground;
                                iUsageColor = m_oReviewSetupForMeterType.NoAccountText;
                                break;
                        }

                        if (iCellBackground != NullDefault.IntDefault)
                        {
                            p_objGrid.SetCellBackground(Converter.CastToString(p_drMeterReadingInfo[keycolumn]), "CurrentUsage", IntToColor(iCellBackground));
                            p_objGrid.SetCellForeground(Converter.CastToString(p_drMeterReadingInfo[keycolumn]), "CurrentUsage", IntToColor(iUsageColor));
                            p_objGrid.SetCellBackground(Converter.CastToString(p_drMeterReadingInfo[keycolumn]), "CurrentHighUsage", IntToColor(iCellBackground));
                            p_objGrid.SetCellForeground(Converter.CastToString(p_drMeterReadingInfo[keycolumn]), "CurrentHighUsage", IntToColor(iUsageColor));
                        }
                        // A no-reading colour replaces the estimated colours on the current
                        // reading cells. The estimated colours apply only when no exception chose
                        // a reading colour.
                        if (iReadingCellBackground != NullDefault.IntDefault)
                        {
                            p_objGrid.SetCellBackground(Converter.CastToString(p_drMeterReadingInfo[keycolumn]), "CurrentReading", IntToColor(iReadingCellBackground));
                            p_objGrid.SetCellBackground(Converter.CastToString(p_drMeterReadingInfo[keycolumn]), "CurrentHighReading", IntToColor(iReadingCellBackground));
                        }
                        else if (sIsCurrentEstimated.Equals("Y"))
                        {
                            //Color it with Estimated colors
                            p_objGrid.SetCellBackground(Converter.CastToString(p_drMeterReadingInfo[keycolumn]), "CurrentReading", m_oReviewSetupForMeterType.EstimatedBackgroundColor);
                            p_objGrid.SetCellForeground(Converter.CastToString(p_drMeterReadingInfo[keycolumn]), "CurrentReading", m_oReviewSetupForMeterType.EstimatedTextColor);
                            p_objGrid.SetCellBackground(Converter.CastToString(p_drMeterReadingInfo[keycolumn]), "CurrentHighReading", m_oReviewSetupForMeterType.EstimatedBackgroundColor);
                            p_objGrid.SetCellForeground(Converter.CastToString(p_drMeterReadingInfo[keycolumn]), "CurrentHighReading", m_oReviewSetupForMeterType.EstimatedTextColor);
                        }

                        // This depends only on CompareEstimatedFlag, so it runs for any exception
                        // type once a setup exists.
                        if (sIsCompareEstimated.Equals("Y"))
                        {
                            //Color it with Estimated colors
                            p_objGrid.SetCellBackground(Converter.CastToString(p_drMeterReadingInfo[keycolumn]), "CompareReading", m_oReviewSetupForMeterType.EstimatedBackgroundColor);
                            p_objGrid.SetCellForeground(Converter.CastToString(p_drMeterReadingInfo[keycolumn]), "CompareReading", m_oReviewSetupForMeterType.EstimatedTextColor);
                            p_objGrid.SetCellBackground(Converter.CastToString(p_drMeterReadingInfo[keycolumn]), "CompareHighReading", m_oReviewSetupForMeterType.EstimatedBackgroundColor);
                            p_objGrid.SetCellForeground(Converter.CastToString(p_drMeterReadingInfo[keycolumn]), "CompareHighReading", m_oReviewSetupForMeterType.EstimatedTextColor);
                        }
                        string sReaderCode = NullDefault.StringDefault;
                        if (p_drMeterReadingInfo["ReaderCode"] != DBNull.Value)
                        {
                            sReaderCode = Converter.CastToString(p_drMeterReadingInfo["ReaderCode"]);
                        }

                        // Painting requires a non-null CurrentReading. The colours come from the
                        // row's colour columns rather than from the setup.
                        if (p_drMeterReadingInfo["CurrentReading"] != DBNull.Value && sReaderCode.Trim() != NullDefault.StringDefault)
                        {
                            p_objGrid.SetCellBackground(Converter.CastToString(p_drMeterReadingInfo[keycolumn]), "ReaderCode", IntToColor(Converter.CastToInt(p_drMeterReadingInfo["ReaderCodeBackColor"])));
                            p_objGrid.SetCellForeground(Converter.CastToString(p_drMeterReadingInfo[keycolumn]), "ReaderCode", IntToColor(Converter.CastToInt(p_drMeterReadingInfo["ReaderCodeTextColor"])));
                        }

                        string sProblemCode = NullDefault.StringDefault;
                        if (p_drMeterReadingInfo["ProblemCode"] != DBNull.Value)
                        {
                            sProblemCode = Converter.CastToString(p_drMeterReadingInfo["ProblemCode"]);
                        }

                        if (p_drMeterReadingInfo["CurrentReading"] != DBNull.Value && sProblemCode.Trim() != NullDefault.StringDefault)
                        {
                            p_objGrid.SetCellBackground(Converter.CastToString(p_drMeterReadingInfo[keycolumn]), "ProblemCode", IntToColor(Converter.CastToInt(p_drMeterReadingInfo["ProblemCodeBackColor"])));
                            p_objGrid.SetCellForeground(Converter.CastToString(p_drMeterReadingInfo[keycolumn]), "ProblemCode", IntToColor(Converter.CastToInt(p_drMeterReadingInfo["ProblemCodeTextColor"])));
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                // Errors are recorded on the row's error description, not in the returned Result.
                this.UpdateErrorDesciption(p_drMeterReadingInfo, "Error in AssignColorsToMeterReadingColumns Method. " + exp.Message);
            }

            return (m_objResult);
        }

        /// <summary>
        /// Method to cancel reread for the service request associated with the service request anme
        /// </summary>
        /// <param name="oAnalysis">IWaterMeterAnalysis object</param>
        /// <returns>Result</returns>
        private Result CancelReReadRequest(IWaterMeterAnalysis oAnalysis)
        {
            // Marks the analysis's reread service request as resolved and cancelled, then
            // refreshes the analysis records of the current reading. Each step runs only when the
            // one before it succeeded.
            Result result = Welririx.Core.Result.Success;
            // The component is created outside the try block. The as cast gives null when the
            // component is not an IServiceRequest, and that case goes to the else branch below
            // instead of being used.
            IServiceRequest objSR = base.NewComponent(m_SERVICEREQUESTMoniker, base.CurrentUser) as IServiceRequest;
            IReadingReviewSetup m_oReviewSetupForMeterType = null;
            try
            {
                if (objSR != null)
                {
                    // The request is identified by the reread number stored on the analysis. The
                    // outcome of loading it is added into result, which is checked below.
                    objSR.ServiceRequestNumber = oAnalysis.ReReadServiceRequestNo;
                    result += objSR.LoadByKey();
                    string sReadingUnitType = NullDefault.StringDefault;
                    // An empty unit type leaves sReadingUnitType at its default, and that default
                    // is still passed to the setup lookup.
                    if (oAnalysis.ReadingUnitType.Length > 0)
                    {
                        sReadingUnitType = oAnalysis.ReadingUnitType;
                    }
                    result += GetReadingReviewSetupForMeterType(sReadingUnitType, out m_oReviewSetupForMeterType);
                    // Both the load and the setup lookup were added into result before this test.
                    // The cancellation goes ahead only when the combined result is a success and
                    // reports no missing data.
                    if (result.IsSuccess && !result.IsNoDataFound)
                    {
                        objSR.IsResolved = true;
                        // DateTime.Today carries the current date with the time set to midnight,
                        // so only the day is recorded as the resolved time.
                        objSR.ResolvedDateTime = System.DateTime.Today;
                        // The resolution code comes from the setup for the analysis's unit type.
                        // The comment text marks the request as cancelled from reading review.
                        objSR.Resolution.Code = m_oReviewSetupForMeterType.CancelRereadResolutionCode.Code;
                        objSR.Comments = "-->Cancelled in Reading Review";
                        // The resolved flag, date, code and comments set above are already on the
                        // object when this call runs. The call also receives the analysis's
                        // address key and position.
                        result += objSR.CancelReadingReviewReReadServiceRequest(oAnalysis.AddressKey, oAnalysis.Position);
                        // Only a successful cancellation goes on to refresh the analysis records
                        // of the reading.
                        if (result.IsSuccess)
                        {
                            // The collection is created by its full type name and cast directly. A
                            // component of another type would throw InvalidCastException, which is
                            // caught below, and a null return is covered by the null check.
                            IMeterReadingCollection moReadingCollection = (IMeterReadingCollection)NewComponent("Welririx.AssetManagement.Water.MeterReadingCollection", CurrentUser);
                            if (moReadingCollection != null)
                            {
                                // The collection is keyed on the analysis's current reading, and
                                // the first item of the load is the reading whose analysis records
                                // are refreshed.
                                moReadingCollection.ReadingKey = oAnalysis.CurrentReadingKey;
                                // Plain assignment replaces the accumulated result. From here on,
                                // the returned Result reflects only this load and, if it runs,
                                // UpdateAnalysisRecords.
                                result = moReadingCollection.LoadByKey();
                                if (result.IsSuccess && !result.IsNoDataFound)
                                {
                                    // Only the first item is refreshed. A no-data load skips this
                                    // step, and the load result is what gets returned.
                                    result = ((IMeterReading)moReadingCollection[0]).UpdateAnalysisRecords();
                                }
                            }
                        }
                    }
                }
                else
                {
                    // This is reached when the component is null or not an IServiceRequest. It is
                    // recorded as a Severe NULLObject result, and nothing is loaded or changed.
                    result += new Result(this, ResultCodesApplet.NULLObject, ResultSeverity.Severe, "ServiceRequest component is null in AddReReadRequest");
                }
            }
            catch (Exception ex)
            {
                // Any exception from the load, the setup lookup, the cancellation or the refresh
                // is added as a Severe FAILEDOperation result with the exception attached, so the
                // caller sees it in the returned Result.
                result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Severe, "Error occurred while cancelling ReRead", ex);
            }
            return (result);
        }

        /// <summary>
        /// Method to color Reader Code based on grid attributes
        /// </summary>
        /// <param name="p_sReaderCode">string reader code</param>
        /// <param name="p_sReaderCodeBackgroundcolor">string Reader code Background color</param>
        /// <param name="p_sReaderCodeTextcolor">string Reader code Text color</param>
        /// <param name="p_sColoredReaderCode">fromatted ReaderCode</param>
        private void ColorReaderCode(string p_sReaderCode, string p_sReaderCodeBackgroundcolor, string p_sReaderCodeTextcolor, out string p_sColoredReaderCode)
        {
            p_sColoredReaderCode = p_sReaderCode;
        }

        /// <summary>
        /// Method to color Reader Code based on grid attributes
        /// </summary>
        /// <param name="p_sProblemCode">string problem code</param>
        /// <param name="p_sProblemCodeBackgroundcolor">string Problem code Background color</param>
        /// <param name="p_sProblemCodeTextcolor"> string Problem code Text color</param>
        /// <param name="p_sColoredProblemCode">fromatted ProblemCode</param>
        private void ColorProblemCode(string p_sProblemCode, string p_sProblemCodeBackgroundcolor, string p_sProblemCodeTextcolor, out string p_sColoredProblemCode)
        {
           p_sColoredProblemCode = p_sProblemCode;
        }

        /// <summary>
        /// This method will give an description of Exceptions that are defined in the enum
        /// </summary>
        /// <param name="p_enReadingReviewExceptionType">enum of Exception Type</param>
        /// <returns>description of exceptions</returns>
        private string ConvertExceptionTypeToString(ReadingReviewExceptionType p_enReadingReviewExceptionType)
        {
            // Maps each enum value to the string constant that ConvertStringToExceptionType
            // matches. A round trip therefore returns the original value for every one of the
            // fourteen cases listed here.
            string sReadingReviewExveptionType = NullDefault.StringDefault;

            switch (p_enReadingReviewExceptionType)
            {
                case ReadingReviewExceptionType.HIGHERUSAGE:
                    sReadingReviewExveptionType = m_sHIGHERUSAGE;
                    break;

                case ReadingReviewExceptionType.HIGHESTUSAGE:
                    sReadingReviewExveptionType = m_sHIGHESTUSAGE;
                    break;

                case ReadingReviewExceptionType.HIGHUSAGE:
                    sReadingReviewExveptionType = m_sHIGHUSAGE;
                    break;

                case ReadingReviewExceptionType.LOWERUSAGE:
                    sReadingReviewExveptionType = m_sLOWERUSAGE;
                    break;

                case ReadingReviewExceptionType.LOWESTUSAGE:
                    sReadingReviewExveptionType = m_sLOWESTUSAGE;
                    break;

                case ReadingReviewExceptionType.LOWUSAGE:
                    sReadingReviewExveptionType = m_sLOWUSAGE;
                    break;

                case ReadingReviewExceptionType.MANUALREVIEW:
                    sReadingReviewExveptionType = m_sMANUALREVIEW;
                    break;

                case ReadingReviewExceptionType.NEGATIVEUSAGE:
                    sReadingReviewExveptionType = m_sNEGATIVEUSAGE;
                    break;

                case ReadingReviewExceptionType.NOREADING:
                    sReadingReviewExveptionType = m_sNOREADING;
                    break;

                // The names differ across this pair: NORMALEXCEPTION maps to m_sNORMALUSAGE, and
                // the reverse method maps m_sNORMALUSAGE back to NORMALEXCEPTION.
                // UNEXPECTEDEXCEPTION and UNITTYPENOTFOUND pair with m_sUNEXPECTEDERROR and
                // m_sNOUNITTYPE in the same way.
                case ReadingReviewExceptionType.NORMALEXCEPTION:
                    sReadingReviewExveptionType = m_sNORMALUSAGE;
                    break;

                case ReadingReviewExceptionType.UNEXPECTEDEXCEPTION:
                    sReadingReviewExveptionType = m_sUNEXPECTEDERROR;
                    break;

                case ReadingReviewExceptionType.UNITTYPENOTFOUND:
                    sReadingReviewExveptionType = m_sNOUNITTYPE;
                    break;

                case ReadingReviewExceptionType.NOACCOUNTUSAGE:
                    sReadingReviewExveptionType = m_sNOACCOUNTUSAGE;
                    break;

                case ReadingReviewExceptionType.ZEROUSAGE:
                    sReadingReviewExveptionType = m_sZEROUSAGE;
                    break;

                // NOEXCEPTION and any value without its own case, including an undefined integer
                // cast to the enum, become m_sNOEXCEPTION.
                default:
                    sReadingReviewExveptionType = m_sNOEXCEPTION;
                    break;
            }

            return sReadingReviewExveptionType;
        }

        /// <summary>
        /// This method stores the respective exception  from the string into exception enumerator
        /// </summary>
        /// <param name="p_sReadingReviewExceptionType">string of Reading Review Exception</param>
        /// <returns>Returns enum ReadingReviewExceptionType</returns>
        private ReadingReviewExceptionType ConvertStringToExceptionType(string p_sReadingReviewExceptionType)
        {
            ReadingReviewExceptionType enReadingReviewExceptionType = ReadingReviewExceptionType.NOEXCEPTION;

            // C# accepts only constants as string case labels, so the m_s fields matched here must
            // be const. Matching is exact and case-sensitive, and a null argument matches no case
            // and falls to default.
            switch (p_sReadingReviewExceptionType)
            {
                case m_sHIGHERUSAGE  :
                    enReadingReviewExceptionType = ReadingReviewExceptionType.HIGHERUSAGE;
                    break;

                case m_sHIGHESTUSAGE:
                    enReadingReviewExceptionType = ReadingReviewExceptionType.HIGHESTUSAGE;
                    break;

                case m_sHIGHUSAGE:
                    enReadingReviewExceptionType = ReadingReviewExceptionType.HIGHUSAGE;
                    break;

                case m_sLOWERUSAGE:
                    enReadingReviewExceptionType = ReadingReviewExceptionType.LOWERUSAGE;
                    break;

                case m_sLOWESTUSAGE:
                    enReadingReviewExceptionType = ReadingReviewExceptionType.LOWESTUSAGE;
                    break;

                case m_sLOWUSAGE:
                    enReadingReviewExceptionType = ReadingReviewExceptionType.LOWUSAGE;
                    break;

                case m_sMANUALREVIEW:
                    enReadingReviewExceptionType = ReadingReviewExceptionType.MANUALREVIEW;
                    break;

                case m_sNEGATIVEUSAGE:
                    enReadingReviewExceptionType = ReadingReviewExceptionType.NEGATIVEUSAGE;
                    break;

                case m_sNOREADING:
                    enReadingReviewExceptionType = ReadingReviewExceptionType.NOREADING;
                    break;

                // Text equal to m_sNORMALUSAGE becomes NORMALEXCEPTION, which the colouring switch
                // has no case for, so such a row gets no usage or no-reading colours.
                case m_sNORMALUSAGE:
                    enReadingReviewExceptionType = ReadingReviewExceptionType.NORMALEXCEPTION;
                    break;

                case m_sUNEXPECTEDERROR:
                    enReadingReviewExceptionType = ReadingReviewExceptionType.UNEXPECTEDEXCEPTION;
                    break;

                case m_sNOUNITTYPE:
                    enReadingReviewExceptionType = ReadingReviewExceptionType.UNITTYPENOTFOUND;
                    break;

                case m_sNOACCOUNTUSAGE:
                    enReadingReviewExceptionType = ReadingReviewExceptionType.NOACCOUNTUSAGE;
                    break;

                case m_sZEROUSAGE:
                    enReadingReviewExceptionType = ReadingReviewExceptionType.ZEROUSAGE;
                    break;

                // Any other text, including m_sNOEXCEPTION itself, yields NOEXCEPTION.
                default:
                    enReadingReviewExceptionType = ReadingReviewExceptionType.NOEXCEPTION;
                    break;

            }
            return(enReadingReviewExceptionType) ;
        }

        /// <summary>
        /// Method to create acceptable datatable used by responsehandlers
        /// </summary>
        /// <param name="p_dTableAcceptable">DataTable datatable to create</param>
        /// <returns>Result</returns>
        private Result CreateAcceptableDataTable(ref DataTable p_dTableAcceptable)
        {
            // Builds the column schema only and adds no rows. The table is handed back through the
            // ref parameter whether or not every column was added.
            Result m_objResult = Result.Success;
            DataTable p_dTableAccept = new DataTable();
            try
            {
                // Populating the DataTable with the meter reads which needs approval.
                p_dTableAccept.Columns.Add(new DataColumn("ReadingCompKey", typeof(int)));
                // This column is named by the m_CurrentReadingKey field rather than a literal. If
                // that value equalled another column name, Columns.Add would throw
                // DuplicateNameException and every later column would be missing.
                p_dTableAccept.Columns.Add(new DataColumn(m_CurrentReadingKey, typeof(int)));
                p_dTableAccept.Columns.Add(new DataColumn("CompareReading", typeof(string)));      // Char to Varchar Change 
                p_dTableAccept.Columns.Add(new DataColumn("CompareHighReading", typeof(string)));
                // The colouring methods read CurrentReading from the row to decide whether reader
                // and problem code cells are painted, and they use these same reading names as
                // grid column names.
                p_dTableAccept.Columns.Add(new DataColumn("CurrentReading", typeof(string)));      // Char to Varchar Change
                p_dTableAccept.Columns.Add(new DataColumn("CurrentHighReading", typeof(string)));
                p_dTableAccept.Columns.Add(new DataColumn("CompareUsage", typeof(double)));
                // CurrentUsage is typed as string here while CompareUsage is a double, so the two
                // usage values are held in different types.
                p_dTableAccept.Columns.Add(new DataColumn("CurrentUsage", typeof(string)));       // Char to Varchar Change
                p_dTableAccept.Columns.Add(new DataColumn("CompareBillable", typeof(double)));
                p_dTableAccept.Columns.Add(new DataColumn("CurrentBillable", typeof(double)));
                p_dTableAccept.Columns.Add(new DataColumn("DefaultAction", typeof(string)));        // Char to Varchar Change 
                p_dTableAccept.Columns.Add(new DataColumn("OtherAction", typeof(string)));          // Char to Varchar Change
                p_dTableAccept.Columns.Add(new DataColumn("Approve", typeof(string)));            // Char to Varchar Change
                p_dTableAccept.Columns.Add(new DataColumn("Reread", typeof(string)));            // Char to Varchar Change
                p_dTableAccept.Columns.Add(new DataColumn("NoReadFlag", typeof(string)));           // Char to Varchar Change 
                p_dTableAccept.Columns.Add(new DataColumn("AuditFlag", typeof(string)));            // Char to Varchar Change 
                p_dTableAccept.Columns.Add(new DataColumn("ReaderCode", typeof(string)));           // Char to Varchar Change 
                p_dTableAccept.Columns.Add(new DataColumn("ProblemCode", typeof(string)));          // Char to Varchar Change 
                p_dTableAccept.Columns.Add(new DataColumn("CurrentFieldNotes", typeof(string)));    // Char to Varchar Change
                p_dTableAccept.Columns.Add(new DataColumn("CurrentReadingDate", typeof(DateTime)));
                p_dTableAccept.Columns.Add(new DataColumn("CurrentMeterId", typeof(string)));       // Char to Varchar Change 
                p_dTableAccept.Columns.Add(new DataColumn("OldestAccountNo", typeof(string)));      // Char to Varchar Change 
                p_dTableAccept.Columns.Add(new DataColumn("Address", typeof(string)));              // Char to Varchar Change 
                p_dTableAccept.Columns.Add(new DataColumn("Position", typeof(int)));

                p_dTableAccept.Columns.Add(new DataColumn("RouteID", typeof(string)));              // Char to Varchar Change 
                p_dTableAccept.Columns.Add(new DataColumn("SequenceNo", typeof(string)));           // Char to Varchar Change 
                // Exception holds the text that ConvertStringToExceptionType parses.
                // ReadingUnitType is the value the colouring methods pass to the review setup
                // lookup.
                p_dTableAccept.Columns.Add(new DataColumn("Exception", typeof(string)));            // Char to Varchar Change 
                p_dTableAccept.Columns.Add(new DataColumn("ReadingUnitType", typeof(string)));      
                p_dTableAccept.Columns.Add(new DataColumn("IsReadingApproved", typeof(string)));    // Char to Varchar Change 
                p_dTableAccept.Columns.Add(new DataColumn("ManualReviewFlag", typeof(string)));     // Char to Varchar Change 

                p_dTableAccept.Columns.Add(new DataColumn("ExceptionDescription", typeof(string))); // Char to Varchar Change 
                p_dTableAccept.Columns.Add(new DataColumn("UsagePercentage", typeof(double)));
                p_dTableAccept.Columns.Add(new DataColumn("ReReadServiceRequestNo", typeof(int)));
                p_dTableAccept.Columns.Add(new DataColumn("IsRereadResolved", typeof(string)));
                p_dTableAccept.Columns.Add(new DataColumn("OldestAccountKey", typeof(int)));
                p_dTableAccept.Columns.Add(new DataColumn("IndexNo", typeof(int))); // used to display index in the grid
                p_dTableAccept.Columns.Add(new DataColumn("CompareReadingKey", typeof(int))); // used in Get WorkOrder condition where clause to get the Reading Tack value
                p_dTableAccept.Columns.Add(new DataColumn("CurrentUsageReadingKeys", typeof(string)));    // used in Get WorkOrder condition where clause to get the Reading Tack value
                p_dTableAccept.Columns.Add(new DataColumn("CompareUsageReadingKeys", typeof(string)));    // used in Get WorkOrder condition where clause to get the Reading Tack value
                p_dTableAccept.Columns.Add(new DataColumn("AddressKey", typeof(int)));                     // Used to know the Address entity has been clicked in Unified grid view in Consumption Analysis

                // The colouring methods compare these flags with "Y". Any other value leaves the
                // reading cells out of the estimated colours.
                p_dTableAccept.Columns.Add(new DataColumn("CurrentEstimatedFlag", typeof(string)));  
                p_dTableAccept.Columns.Add(new DataColumn("CompareEstimatedFlag", typeof(string)));  

                // The four colour columns are strings, and the colouring methods pass their values
                // through Converter.CastToInt and then IntToColor before painting.
                p_dTableAccept.Columns.Add(new DataColumn("ReaderCodeBackColor", typeof(string)));  
                p_dTableAccept.Columns.Add(new DataColumn("ReaderCodeTextColor", typeof(string)));  
                p_dTableAccept.Columns.Add(new DataColumn("ProblemCodeBackColor", typeof(string)));  
                p_dTableAccept.Columns.Add(new DataColumn("ProblemCodeTextColor", typeof(string)));
                                                
                // This column is named through the m_SVKeyColumn field. Its value must differ from
                // every name above, or Add throws and the last column is not added.
                p_dTableAccept.Columns.Add(new DataColumn(m_SVKeyColumn, typeof(string)));
                p_dTableAccept.Columns.Add(new DataColumn("WaterMeterAnalysisKey", typeof(int)));
            }
            catch (Exception exp)
            {
                // A failure here, such as a duplicate column name, becomes a Severe result with
                // code 1 and the exception attached. Columns added before the failure remain on
                // the table.
                m_objResult += new Result(this, 1, ResultSeverity.Severe, "Unable to create Acceptable datatable", exp);
            }
            // This assignment sits after the try, so the caller gets the table even when building
            // failed part way. The caller must check the returned Result to know whether the
            // schema is complete.
            p_dTableAcceptable = p_dTableAccept;
            return m_objResult;
        }
    }
}
