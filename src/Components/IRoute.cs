namespace Welririx.MeterManagement.Water
{
    using System.Data;
    using Welririx.Core;
    using Welririx.Core.Business;

    /// <summary>
    /// A reading route of a reading cycle (metermanagement_water.route).
    /// </summary>
    public interface IRoute : IComponent, IReadOnlyComponent
    {
        int RouteKey { get; set; }

        string RouteId { get; }

        /// <summary>Fills the table with the compare options: column "id" (the option's number) and "value" (its text).</summary>
        Result GetReadingReviewCompareOptions(ref DataTable p_dtCompareOptions);
    }
}
