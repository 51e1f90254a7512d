namespace Welririx.MeterManagement.Water
{
    using System.Collections.Generic;
    using Welririx.Core;
    using Welririx.Core.Business;

    /// <summary>
    /// One row of a water meter analysis: the review of the current reading of one meter position
    /// in one analysis batch (metermanagement_water.watermeteranalysis).
    /// </summary>
    public interface IWaterMeterAnalysis : IComponent, IReadOnlyComponent
    {
        int WaterMeterAnalysisKey { get; set; }

        /// <summary>The batch (analysis run) the row belongs to.</summary>
        IWaterMeterReadingBatch BatchKey { get; }

        ReadingType ReadingType { get; }

        int RouteKey { get; }

        string RouteId { get; }

        int AddressKey { get; }

        int Position { get; }

        /// <summary>The asset key of the meter at the position.</summary>
        int ReadingCompKey { get; }

        string ReadingUnitType { get; }

        string ReadingMeterId { get; }

        string CurrentMeterId { get; }

        int CurrentReadingKey { get; }

        double CurrentReading { get; }

        int OldestAccountKey { get; }

        /// <summary>The description of the exception found ("High Usage", ...).</summary>
        string Exception { get; }

        /// <summary>The error met while working the row.</summary>
        string ExceptionDescription { get; set; }

        string ManualReviewFlag { get; }

        string ReaderCode { get; }

        string ProblemCode { get; }

        string DefaultAction { get; }

        string OtherAction { get; }

        string Approve { get; }

        string ReRead { get; }

        int ReReadServiceRequestNo { get; }

        /// <summary>"Create" when a service request can be raised, else the number and status of the one raised.</summary>
        string SerReq { get; }

        /// <summary>"Create" when a work order can be raised, else the number and status of the one raised.</summary>
        string WorkOrder { get; }

        /// <summary>Re-runs the analysis of the row's meter position in the batch and writes a new row.</summary>
        Result RunSingleMeter(IWaterMeterReadingBatch p_objBatch, IWaterMeterAnalysis p_objAnalysis);

        /// <summary>
        /// Approves or unapproves the readings. Each entry: reading key, address key, position,
        /// route key, approval handler key, reading component key, reading type, exception type,
        /// oldest account key.
        /// </summary>
        Result ApproveReadings(int p_iBatchKey, bool p_bApprove, List<int[]> p_lstReadings);

        /// <summary>Marks the accounts of the addresses for billing.</summary>
        Result PreSelectAccount(List<int> p_lstAddressKeys);

        Result AddReaderCodeServiceRequest();

        Result AddReaderCodeWorkOrderRequest();

        Result AddProblemCodeServiceRequest();

        Result AddProblemCodeWorkOrderRequest();
    }
}
