// Stand-in for the water asset management module: a meter unit type.
namespace Welririx.AssetManagement.Water
{
    using Welririx.Core.Business;

    /// <summary>A meter unit type and its register configuration (assetmanagement_water.unittype).</summary>
    public class UnitType : BusinessComponent
    {
        protected override string TableName { get { return "assetmanagement_water.unittype"; } }

        protected override string KeyColumn { get { return "code"; } }

        public string Code { get; set; }

        public MeterRegisterConfig Configuration { get; set; }
    }
}
