// Stand-in for the water asset management module: reader or problem codes of one table.
namespace Welririx.AssetManagement.Water
{
    using Welririx.Core;
    using Welririx.Core.Business;

    public abstract class MeterCodeCollection<TCode> : BusinessComponentCollection<TCode>
        where TCode : MeterCode, new()
    {
        /// <summary>Loads the codes that make a reading an exception, by code.</summary>
        protected Result LoadExceptionCodes()
        {
            return LoadWhere("exceptflag = 'Y' AND code <> ' '", null, "code");
        }
    }
}
