// Stand-in for the water asset management module: problem codes (assetmanagement_water.meterproblemcode).
namespace Welririx.AssetManagement.Water
{
    using Welririx.Core;

    public class MeterProblemCodeCollection : MeterCodeCollection<MeterProblemCode>, IMeterProblemCodeCollection
    {
        /// <summary>Loads the problem codes that make a reading an exception.</summary>
        public Result LoadExceptionProblemCodes()
        {
            return LoadExceptionCodes();
        }
    }
}
