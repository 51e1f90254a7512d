namespace Welririx.MeterManagement.Water
{
    /// <summary>
    /// The exception a reading review finds for a meter reading, and the category (tab) of an
    /// analysis row. The code names one exception in several ways (upper case, short and label
    /// names); the names of one exception share one value. The category values are the ones
    /// stored in watermeteranalysis.exceptiontype: Exception 1, noException (acceptable) 2,
    /// approvedRecords 3, problemCode 4, readerCode 5. The order of the names within a value is
    /// chosen so that ToString under Mono gives the label name ("ZeroCurrentUsage", "HighUsage").
    /// </summary>
    public enum ReadingReviewExceptionType
    {
        /// <summary>Category: a reading with an exception. Also no current reading, the exception that "exclude meters" leaves out.</summary>
        Exception = 1,
        NoCurrentReading = Exception,
        NOREADING = Exception,

        /// <summary>Category: an acceptable reading; also "no exception" and "no filter".</summary>
        noException = 2,
        NOEXCEPTION = noException,
        All = noException,
        None = noException,
        Standard = noException,

        /// <summary>Category: an approved reading.</summary>
        approvedRecords = 3,

        /// <summary>Category: a reading with a problem code flagged as exception.</summary>
        problemCode = 4,

        /// <summary>Category: a reading with a reader code flagged as exception.</summary>
        readerCode = 5,


        ZEROUSAGE = 7,
        ZeroCurrentUsage = ZEROUSAGE,
        ZeroUsage = ZEROUSAGE,

        NEGATIVEUSAGE = 8,
        NegativeCurrentUsage = NEGATIVEUSAGE,
        NegativeUsage = NEGATIVEUSAGE,

        NOACCOUNTUSAGE = 9,
        UsageAndNoAccount = NOACCOUNTUSAGE,

        ManualReviewOnMeterPosition = 10,
        MANUALREVIEW = ManualReviewOnMeterPosition,

        UNITTYPENOTFOUND = 11,

        HIGHUSAGE = 12,
        HighUsage = HIGHUSAGE,
        HiUse1 = HIGHUSAGE,

        HIGHERUSAGE = 13,
        HigherUsage = HIGHERUSAGE,
        HiUse2 = HIGHERUSAGE,

        HIGHESTUSAGE = 14,
        HighestUsage = HIGHESTUSAGE,
        HiUse3 = HIGHESTUSAGE,

        LOWUSAGE = 15,
        LowUsage = LOWUSAGE,
        LowUse1 = LOWUSAGE,

        LOWERUSAGE = 16,
        LowerUsage = LOWERUSAGE,
        LowUse2 = LOWERUSAGE,

        LOWESTUSAGE = 17,
        LowestUsage = LOWESTUSAGE,
        LowUse3 = LOWESTUSAGE,

        NORMALEXCEPTION = 18,
        NormalUsage = NORMALEXCEPTION,

        UnexpectedError = 19,
        UNEXPECTEDEXCEPTION = UnexpectedError
    }
}
