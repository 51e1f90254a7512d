namespace Welririx.MeterManagement.Water
{
    using System;
    using Welririx.Core.Business;

    /// <summary>
    /// A reading cycle (metermanagement_water.readingcycle); LoadByID finds it by its code.
    /// </summary>
    public class ReadingCycle : BusinessComponent, IReadingCycle
    {
        protected override string TableName { get { return "metermanagement_water.readingcycle"; } }

        protected override string KeyColumn { get { return "readingcyclekey"; } }

        protected override string CodeColumn { get { return "code"; } }

        public int ReadingCycleKey { get; set; }

        public string Code { get; set; }

        /// <summary>The first day of the current reading period.</summary>
        public DateTime PeriodStartDate { get; set; }
    }
}
