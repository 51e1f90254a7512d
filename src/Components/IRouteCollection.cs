namespace Welririx.MeterManagement.Water
{
    using System.Collections;
    using Welririx.Core;
    using Welririx.Core.Data;

    /// <summary>
    /// The routes of a reading cycle.
    /// </summary>
    public interface IRouteCollection : IEnumerable
    {
        /// <summary>The code of the cycle whose routes Load reads.</summary>
        string ReadingCycle { set; }

        void SetOrderBy(string p_sColumn, OrderByDirection p_enDirection);

        Result Load();
    }
}
