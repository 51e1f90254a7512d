// Stand-in for the water asset management module: reader codes (assetmanagement_water.meterreadercode).
namespace Welririx.AssetManagement.Water
{
    using Welririx.Core;

    public class MeterReaderCodeCollection : MeterCodeCollection<MeterReaderCode>, IMeterReaderCodeCollection
    {
        /// <summary>Loads the reader codes that make a reading an exception.</summary>
        public Result LoadExceptionReaderCodes()
        {
            return LoadExceptionCodes();
        }
    }
}
