namespace Welririx.MeterManagement.Water
{
    /// <summary>
    /// Which earlier reading the analysis compares the current usage with, and whether readings
    /// already approved are analysed (watermeterreadingbatch.compareoptions).
    /// </summary>
    public enum ReadingReviewComparisonOptions : int
    {
        /// <summary>The reading before the current one; every reading is analysed.</summary>
        Default = 1,

        /// <summary>As Default, but meter positions whose current reading is already approved are left out.</summary>
        AllReadingsWithoutApproved = 2,

        /// <summary>The last cycle reading before the current one.</summary>
        PreviousCycleReading = 3,

        /// <summary>The last reading before the current one that is not estimated.</summary>
        PreviousActualReading = 4,

        /// <summary>The reading nearest to one year before the current reading.</summary>
        SameReadingLastYear = 5,

        /// <summary>The average usage of the last three periods before the current one.</summary>
        AverageOfLastThreeReadings = 6
    }
}
