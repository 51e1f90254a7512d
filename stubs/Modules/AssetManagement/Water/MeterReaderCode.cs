// Stand-in for the water asset management module: a reader code (assetmanagement_water.meterreadercode).
namespace Welririx.AssetManagement.Water
{
    public class MeterReaderCode : MeterCode, IMeterReaderCode
    {
        protected override string TableName { get { return "assetmanagement_water.meterreadercode"; } }
    }
}
