// Stand-in for the water asset management module: a problem code (assetmanagement_water.meterproblemcode).
namespace Welririx.AssetManagement.Water
{
    public class MeterProblemCode : MeterCode, IMeterProblemCode
    {
        protected override string TableName { get { return "assetmanagement_water.meterproblemcode"; } }
    }
}
