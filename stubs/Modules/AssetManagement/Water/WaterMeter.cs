// Stand-in for the water asset management module: the meter a reading was taken from, at its meter position.
namespace Welririx.AssetManagement.Water
{
    /// <summary>
    /// The meter position (address, position) of a reading and the meter (asset) read there. The
    /// asset and its unit type are loaded when first asked for.
    /// </summary>
    public class WaterMeter
    {
        private readonly Address m_oAddress = new Address();
        private readonly Asset m_oAsset = new Asset();
        private readonly UnitType m_oUnitType = new UnitType();

        public int AssetKey { get; set; }

        public int Position { get; set; }

        /// <summary>The address of the meter position.</summary>
        public Address Address { get { return m_oAddress; } }

        /// <summary>The meter read, loaded by AssetKey.</summary>
        public Asset Asset
        {
            get
            {
                if (!m_oAsset.IsLoaded || m_oAsset.AssetKey != AssetKey)
                {
                    m_oAsset.AssetKey = AssetKey;
                    m_oAsset.LoadByKey();
                }
                return m_oAsset;
            }
        }

        /// <summary>The meter's unit type.</summary>
        public UnitType UnitType
        {
            get
            {
                string l_sCode = Asset.UnitType;
                if (!m_oUnitType.IsLoaded || m_oUnitType.Code != l_sCode)
                {
                    m_oUnitType.Code = l_sCode;
                    m_oUnitType.LoadByKey();
                }
                return m_oUnitType;
            }
        }
    }
}
