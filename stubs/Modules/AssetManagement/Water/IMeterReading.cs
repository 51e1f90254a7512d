// Stand-in for the water asset management module: a meter reading.
namespace Welririx.AssetManagement.Water
{
    using System;
    using Welririx.Core;
    using Welririx.Core.Business;

    /// <summary>A reading of a water meter at a meter position.</summary>
    public interface IMeterReading : IComponent, IReadOnlyComponent
    {
        int ReadingKey { get; set; }

        DateTime ReadingDateTime { get; set; }

        WaterMeter WaterMeter { get; }

        double Reading { get; set; }

        double Usage { get; set; }

        double BillableUsage { get; set; }

        double HighReading { get; set; }

        double HighUsage { get; set; }

        double HighBillableUsage { get; set; }

        bool IsCycle { get; set; }

        bool IsEstimate { get; set; }

        bool IsNoRead { get; set; }

        /// <summary>Approved: the reading is ready to bill.</summary>
        bool IsReadyToBill { get; }

        Result Add(bool p_bCalculateUsage, bool p_bUpdateAnalysisRecords);

        Result Update(bool p_bCalculateUsage, bool p_bUpdateAnalysisRecords);

        Result CopyFrom(IMeterReading p_objSource);

        Result GetPreviousReading(bool p_bSkipNoReads);

        Result ApproveOrUnapproveMeterReading(int p_iReadingKey, int p_iAddressKey, int p_iPosition, bool p_bApprove);

        Result UpdateAnalysisRecords();
    }
}
