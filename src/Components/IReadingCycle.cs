namespace Welririx.MeterManagement.Water
{
    using System;
    using Welririx.Core.Business;

    /// <summary>
    /// A reading cycle (metermanagement_water.readingcycle), found by its code.
    /// </summary>
    public interface IReadingCycle : IComponent, IReadOnlyComponent, IComponentCode
    {
        int ReadingCycleKey { get; set; }

        string Description { get; }

        /// <summary>The first day of the cycle's current reading period.</summary>
        DateTime PeriodStartDate { get; }
    }
}
