// Stand-in for the water asset management module: a set of problem codes.
namespace Welririx.AssetManagement.Water
{
    using System.Collections;
    using Welririx.Core;

    public interface IMeterProblemCodeCollection : IEnumerable
    {
        Result LoadExceptionProblemCodes();
    }
}
