namespace Welririx.MeterManagement.Water
{
    /// <summary>
    /// The category of an analysis row as the tab summaries count it (watermeteranalysis.exceptiontype).
    /// Exception, Acceptable and Approved have the values of ReadingReviewExceptionType.Exception,
    /// noException and approvedRecords, so the counts describe the same rows as the grids.
    /// </summary>
    public enum WaterMeterReadingExceptionType
    {
        NoReading = 0,
        Exception = 1,
        Acceptable = 2,
        Approved = 3,
        NoMRead = 6,
        Duplicate = 7
    }
}
