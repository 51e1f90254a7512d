namespace Welririx.MeterManagement.Water
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The condition of an analysis task: what the batch run analyses. Kept as XML
    /// (XmlSerializer) in the task's condition.
    /// </summary>
    [Serializable]
    public class WaterMeterReadingsBatchConfig
    {
        /// <summary>The route to analyse; 1 or less means every route of the cycle.</summary>
        public int routeKey;

        /// <summary>The code of the reading cycle.</summary>
        public string MeterReadingCycle;

        /// <summary>The compare options; the run analyses with the first one.</summary>
        public List<ReadingReviewComparisonOptions> comparisonOptions = new List<ReadingReviewComparisonOptions>();

        /// <summary>Leaves out the meter positions that have no current reading.</summary>
        public bool excludeMeters;
    }
}
