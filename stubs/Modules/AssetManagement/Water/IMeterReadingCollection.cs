// Stand-in for the water asset management module: a set of meter readings.
namespace Welririx.AssetManagement.Water
{
    using System.Collections;
    using Welririx.Core;

    /// <summary>A set of meter readings.</summary>
    public interface IMeterReadingCollection : IEnumerable
    {
        IMeterReading this[int p_iIndex] { get; }

        /// <summary>The key LoadByKey loads by.</summary>
        int ReadingKey { get; set; }

        Result LoadByKey();

        Result Add(IMeterReading p_objReading);

        Result ApproveOrUnapproveMeterReadings(bool p_bApprove);

        Result ApproveOrUnapproveMeterReadings(ArrayList p_arlAddressPositions, bool p_bApprove);

        Result LoadMeterReadingsInUsage(ArrayList p_arlReadingKeys, bool p_bLatestFirst);
    }
}
