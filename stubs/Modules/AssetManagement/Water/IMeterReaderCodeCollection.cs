// Stand-in for the water asset management module: a set of reader codes.
namespace Welririx.AssetManagement.Water
{
    using System.Collections;
    using Welririx.Core;

    public interface IMeterReaderCodeCollection : IEnumerable
    {
        Result LoadExceptionReaderCodes();
    }
}
