/*
 * A child applet that shows the meter readings behind one usage figure. InitView stores the
 * comma-separated reading keys and a current/compare flag in state, then opens the detail page in
 * a modal window. When that page loads, InitialLoad reads both values back, titles the grid from
 * the flag, splits the keys and hands them to the reading collection. SetDefaultValues creates
 * that collection and registers it under "MeterReadings", where InitialLoad looks it up.
 * CleanUpStateSettings clears both stored values.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.SessionState;
using System.Resources;
using Welririx.AssetManagement.Water;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.MeterManagement.Water
{
	/// <summary>
	/// Implements the VisualApplet for the Water Readings Review submitted usage readings detail strip.
    /// Entry Points:
    ///     InitView
	/// </summary>
    public class WaterReadingsReviewUsageReadingsDetailApplet: ChildVisualApplet
    {
        // Result codes of the applet.
        private struct ResultCodesApplet
        {
            /// <summary>
            /// NULLCompList is reported when the collection cannot be created or found, and
            /// NULLObject when a state value or the grid is missing.
            /// </summary>
            public const long NULLCompList      = 0;
            public const long NULLObject        = 1;
            public const long FAILEDOperation   = 2;
            public const long NOTFOUNDControl   = 3;
            public const long UNABLEToReadResource = 4;
        }
        /// <summary>
        /// This ID registers the collection in CompList in SetDefaultValues, and InitialLoad
        /// fetches it back by the same ID.
        /// </summary>
        private const string m_METERREADINGS = "MeterReadings";
        private const string m_METERREADINGSMoniker = "Welririx.Assetmanagement.Water.MeterReadingCollection";
        private const string m_ReadingsReviewUsageReadingsDetailPage = "/WaterReadingsReviewUsageReadingsDetail.aspx";
        private const int m_iWidth = 1000;
        private const int m_iHeight = 400;
        /// <summary>
        /// InitView writes these state keys, InitialLoad reads them, and CleanUpStateSettings
        /// removes them, so a later opening cannot pick up stale keys or a stale flag.
        /// </summary>
        private const string m_SVReadingKeys = "ReadingKeys";
		private const string m_SVIsCurrentUsage = "IsCurrentUsage";

        /// <summary>
        /// Default constructor
        /// </summary>
        public WaterReadingsReviewUsageReadingsDetailApplet()
		{
        }

        /// <summary>
        /// CleanUpStateSettings
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
			this.ClearStateValue(m_SVReadingKeys);
			this.ClearStateValue(m_SVIsCurrentUsage);
        }

        /// <summary>
        /// SetDefaultValues
        /// </summary>
        /// <returns></returns>
        protected override Result SetDefaultValues()
        {
             Result result = Result.Success;
             // Results add up with +=, and the collection is only created when the base defaults
             // succeeded.
             result += base.SetDefaultValues();
			if (result.IsSuccess)
            {
                // The as-cast yields null if the component is not an IMeterReadingCollection, and
                // that case is reported as NULLCompList.
                IMeterReadingCollection theMeterReadings = NewComponent(m_METERREADINGSMoniker, CurrentUser) as IMeterReadingCollection;
                if (theMeterReadings != null)
                {
                    CompList.Add(theMeterReadings, m_METERREADINGS);
                }
                else
                {
                    result += new Result(this, ResultCodesApplet.NULLCompList, ResultSeverity.Error, "MeterReadingCollection component is null in SetDefaultValues");
                }
            }
            return result;
        }


		/// <summary>
		/// Entry point. Saves the reading keys and opens the usage readings detail page.
		/// </summary>
		/// <param name="p_objReadingKeys">Comma separated reading keys</param>
        /// <param name="p_bIsCurrent">IsCurrentUsage for which Reading belongs</param>
		/// <returns></returns>
		public Result InitView(object p_objReadingKeys, bool p_bIsCurrent)
		{
			Result result = Result.Success;

            // The values are saved before the window opens so that the detail page's InitialLoad
            // can read them from state.
            SaveStateValue(m_SVReadingKeys, p_objReadingKeys);
            SaveStateValue(m_SVIsCurrentUsage, p_bIsCurrent);

            // Both branches open the same page at the same size, and the flag only changes the
            // window title.
            if (p_bIsCurrent)
			{
             result += OpenModalWindow(PagePath + m_ReadingsReviewUsageReadingsDetailPage, m_iWidth, m_iHeight, "Water Meter Readings for the Current Usage");
			}
			else
			{
             result += OpenModalWindow(PagePath + m_ReadingsReviewUsageReadingsDetailPage, m_iWidth, m_iHeight, "Water Meter Readings for the Compare Usage");
			}
			return result;
		}

		
		
		/// <summary>
        /// Initial load of applet.
        /// </summary>
        /// <returns>Result Object</returns>
		protected override Result InitialLoad()
		{	
			Result result = Result.Success;

			result += base.InitialLoad();
			IMeterReadingCollection theMeterReadings = CompList.GetByID(m_METERREADINGS) as IMeterReadingCollection;
			if (theMeterReadings != null)
			{
				Object objReadingKeys = GetStateValue(m_SVReadingKeys);
				Object objIsCurrent = GetStateValue(m_SVIsCurrentUsage);
				Grid grdUsageReadings = FindControl("grdUsageReadings") as Grid;
				// The error message names only the reading keys, but this branch is also taken
				// when the flag or the grid is missing.
				if ((objReadingKeys != null) 
					&& (objIsCurrent != null) 
					&& (grdUsageReadings != null))
				{
					// This cast relies on the value being stored as a bool, which InitView does.
					Boolean bIsCurrent = (Boolean) objIsCurrent;
					if (bIsCurrent)
					{
						grdUsageReadings.Title = "Current Usage Reading Details";
					}
					else
					{
						grdUsageReadings.Title = "Compare Usage Reading Details";
					}
					ArrayList theReadingKeys = new ArrayList();
					// Splitting does not trim, so "12,15,20" gives "12", "15", "20", while "12,
					// 15" gives "12" and " 15". An empty string yields one empty key.
					String [] readingKeys = Converter.CastToString(objReadingKeys).Split(',');
					for(int k = 0; k < readingKeys.Length; k++)
					{
						theReadingKeys.Add(readingKeys[k]);
					}				
					// The keys are passed as an ArrayList of strings, and any failure is merged
					// into the returned result.
					result += theMeterReadings.LoadMeterReadingsInUsage(theReadingKeys, true);
				}
				else
				{   
					result += new Result(this, ResultCodesApplet.NULLObject, ResultSeverity.Error, "ReadingKeys missing from SessionState in InitialLoad");
				}
			}
			else
			{
				result += new Result(this, ResultCodesApplet.NULLCompList, ResultSeverity.Error, "MeterReadingCollection is null in InitialLoad");
			}
			
			return result;
		}
    }
}
