namespace Welririx.MeterManagement.Water
{
    using Welririx.Core.Business;

    /// <summary>
    /// A reading cycle (metermanagement_water.readingcycle), found by its code.
    /// </summary>
    public interface IReadingCycle : IComponent, IReadOnlyComponent, IComponentCode
    {
    }
}
