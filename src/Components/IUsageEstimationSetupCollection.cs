/*
 * Exposes the usage estimation setups after Load, to enumerate, count and read by position.
 */
namespace Welririx.MeterManagement.Water
{
    using System.Collections;
    using Welririx.Core;

    /// <summary>
    /// The usage estimation setups.
    /// </summary>
    public interface IUsageEstimationSetupCollection : IEnumerable
    {
        int Count { get; }

        object this[int p_iIndex] { get; }

        Result Load();
    }
}
