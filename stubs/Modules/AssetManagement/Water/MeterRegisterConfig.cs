// Stand-in for the water asset management module: how many registers a meter unit type reads.
namespace Welririx.AssetManagement.Water
{
    /// <summary>The register configuration of a unit type (assetmanagement_water.unittype.configuration).</summary>
    public enum MeterRegisterConfig
    {
        SingleRead = 0,
        DualRead = 1
    }
}
