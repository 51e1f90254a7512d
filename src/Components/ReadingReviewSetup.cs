namespace Welririx.MeterManagement.Water
{
    using System.Drawing;
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.CRM;

    /// <summary>
    /// How readings of one meter unit type are reviewed (metermanagement_water.readingreviewsetup).
    /// The setup with no unit type and IsDefault set is the default one (key 1001).
    /// </summary>
    public class ReadingReviewSetup : BusinessComponent, IReadingReviewSetup
    {
        private ProblemDefinition m_oRereadRequestType;

        protected override string TableName { get { return "metermanagement_water.readingreviewsetup"; } }

        protected override string KeyColumn { get { return "readingreviewsukey"; } }

        public int ReadingReviewSUKey { get; set; }

        /// <summary>The code of the meter unit type; "" for the default setup.</summary>
        public string UnitType { get; set; }

        public bool IsDefault { get; set; }

        public Welririx.AssetManagement.Water.UnitType MeterType
        {
            get
            {
                Welririx.AssetManagement.Water.UnitType oUnitType = new Welririx.AssetManagement.Water.UnitType();
                oUnitType.Code = UnitType ?? NullDefault.StringDefault;
                return oUnitType;
            }
        }

        /// <summary>Usage at or above this percentage of the compare usage is high usage.</summary>
        public double High1Percent { get; set; }
        public double High2Percent { get; set; }
        public double High3Percent { get; set; }

        /// <summary>Usage at or below this percentage of the compare usage is low usage.</summary>
        public double Low1Percent { get; set; }
        public double Low2Percent { get; set; }
        public double Low3Percent { get; set; }

        public int NoReadingBackground { get; set; }
        public int ZeroUsageBackground { get; set; }
        public int ZeroUsageText { get; set; }
        public int NegativeUsageBackground { get; set; }
        public int NegativeUsageText { get; set; }
        public int High1Background { get; set; }
        public int High1Text { get; set; }
        public int High2Background { get; set; }
        public int High2Text { get; set; }
        public int High3Background { get; set; }
        public int High3Text { get; set; }
        public int Low1Background { get; set; }
        public int Low1Text { get; set; }
        public int Low2Background { get; set; }
        public int Low2Text { get; set; }
        public int Low3Background { get; set; }
        public int Low3Text { get; set; }
        public int NoAccountBackground { get; set; }
        public int NoAccountText { get; set; }
        public int EstimatedBackground { get; set; }
        public int EstimatedText { get; set; }
        public int ReaderCodeBackground { get; set; }
        public int ReaderCodeText { get; set; }
        public int ProblemCodeBackground { get; set; }
        public int ProblemCodeText { get; set; }

        public Color EstimatedBackgroundColor
        {
            get { return Color.FromArgb(EstimatedBackground); }
        }

        public Color EstimatedTextColor
        {
            get { return Color.FromArgb(EstimatedText); }
        }

        public ReadingDefaultAction NoReadingDefaultAction { get; set; }
        public ReadingDefaultAction ZeroUsageDefaultAction { get; set; }
        public ReadingDefaultAction NegativeUsageDefaultAction { get; set; }
        public ReadingDefaultAction NoAccountDefaultAction { get; set; }
        public ReadingDefaultAction Hi1DefaultAction { get; set; }
        public ReadingDefaultAction High2DefaultAction { get; set; }
        public ReadingDefaultAction High3DefaultAction { get; set; }
        public ReadingDefaultAction Low1DefaultAction { get; set; }
        public ReadingDefaultAction Low2DefaultAction { get; set; }
        public ReadingDefaultAction Low3DefaultAction { get; set; }

        public int UponCycleReadHandlerKey { get; set; }
        public int UponAdditionalReadHandlerKey { get; set; }

        public ReadingApprovalHandler UponCycleReadApproval
        {
            get { return new ReadingApprovalHandler(UponCycleReadHandlerKey); }
        }

        public ReadingApprovalHandler UponAdditionalReadApproval
        {
            get { return new ReadingApprovalHandler(UponAdditionalReadHandlerKey); }
        }

        public bool PreSelectAccountForBilling { get; set; }

        /// <summary>The crm.probdefn key of the re-read service request type.</summary>
        public int RereadProbKey { get; set; }

        /// <summary>The crm.resolution code given to a cancelled re-read request.</summary>
        public string CancelRereadResolution { get; set; }

        /// <summary>The type (with priority and responsibility) of the re-read service requests.</summary>
        public ProblemDefinition RereadRequestType
        {
            get
            {
                if (m_oRereadRequestType == null || m_oRereadRequestType.ProbKey != RereadProbKey)
                {
                    m_oRereadRequestType = new ProblemDefinition();
                    m_oRereadRequestType.ProbKey = RereadProbKey;
                    m_oRereadRequestType.LoadByKey();
                }
                return m_oRereadRequestType;
            }
        }

        /// <summary>The resolution given to a re-read request cancelled in the review.</summary>
        public Resolution CancelRereadResolutionCode
        {
            get
            {
                Resolution oResolution = new Resolution();
                oResolution.Code = CancelRereadResolution;
                oResolution.LoadByKey();
                return oResolution;
            }
        }

        /// <summary>Loads the setup marked as the default one.</summary>
        public Result LoadDefaultSetup()
        {
            return LoadWhere("isdefault", "Y");
        }

        /// <summary>Loads the setup of ReadingReviewSUKey.</summary>
        public Result Load()
        {
            return LoadByKey();
        }
    }
}
