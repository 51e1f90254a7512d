// Stand-in for the water asset management module: a service address.
namespace Welririx.AssetManagement.Water
{
    using Welririx.Core.Business;

    /// <summary>A service address (assetmanagement_water.address).</summary>
    public class Address : BusinessComponent
    {
        protected override string TableName { get { return "assetmanagement_water.address"; } }

        protected override string KeyColumn { get { return "addresskey"; } }

        public int AddressKey { get; set; }

        public string AddressLine { get; set; }
    }
}
