// Stand-in for the water asset management module: a water meter asset and the address it is installed at.
namespace Welririx.AssetManagement.Water
{
    using Welririx.Core.Business;

    /// <summary>A water meter asset (assetmanagement_water.watermeter).</summary>
    public class Asset : BusinessComponent
    {
        private readonly Address m_oAddress = new Address();

        protected override string TableName { get { return "assetmanagement_water.watermeter"; } }

        protected override string KeyColumn { get { return "assetkey"; } }

        public int AssetKey { get; set; }

        public string MeterID { get; set; }

        public string UnitType { get; set; }

        /// <summary>The address the meter is installed at.</summary>
        public Address Address { get { return m_oAddress; } }

        public int AddressKey
        {
            get { return m_oAddress.AddressKey; }
            set { m_oAddress.AddressKey = value; }
        }
    }
}
