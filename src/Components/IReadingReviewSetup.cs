namespace Welririx.MeterManagement.Water
{
    using System.Drawing;
    using Welririx.AssetManagement.Water;
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.CRM;

    /// <summary>
    /// How readings of one meter unit type are reviewed (metermanagement_water.readingreviewsetup):
    /// the colours (ARGB integers), the default actions, the approval handlers,
    /// the re-read request type and the resolution of a cancelled re-read.
    /// </summary>
    public interface IReadingReviewSetup : IComponent, IReadOnlyComponent
    {
        int ReadingReviewSUKey { get; set; }

        /// <summary>The meter unit type the setup is for; its Code is "" for the default setup.</summary>
        UnitType MeterType { get; }

        int NoReadingBackground { get; }
        int ZeroUsageBackground { get; }
        int ZeroUsageText { get; }
        int NegativeUsageBackground { get; }
        int NegativeUsageText { get; }
        int High1Background { get; }
        int High1Text { get; }
        int High2Background { get; }
        int High2Text { get; }
        int High3Background { get; }
        int High3Text { get; }
        int Low1Background { get; }
        int Low1Text { get; }
        int Low2Background { get; }
        int Low2Text { get; }
        int Low3Background { get; }
        int Low3Text { get; }
        int NoAccountBackground { get; }
        int NoAccountText { get; }
        Color EstimatedBackgroundColor { get; }
        Color EstimatedTextColor { get; }

        ReadingDefaultAction NoReadingDefaultAction { get; }
        ReadingDefaultAction ZeroUsageDefaultAction { get; }
        ReadingDefaultAction NegativeUsageDefaultAction { get; }
        ReadingDefaultAction NoAccountDefaultAction { get; }
        ReadingDefaultAction Hi1DefaultAction { get; }
        ReadingDefaultAction High2DefaultAction { get; }
        ReadingDefaultAction High3DefaultAction { get; }
        ReadingDefaultAction Low1DefaultAction { get; }
        ReadingDefaultAction Low2DefaultAction { get; }
        ReadingDefaultAction Low3DefaultAction { get; }

        ReadingApprovalHandler UponCycleReadApproval { get; }
        ReadingApprovalHandler UponAdditionalReadApproval { get; }

        bool PreSelectAccountForBilling { get; }

        /// <summary>The type (with priority and responsibility) of the re-read service requests.</summary>
        ProblemDefinition RereadRequestType { get; }

        /// <summary>The resolution given to a re-read request cancelled in the review.</summary>
        Resolution CancelRereadResolutionCode { get; }

        /// <summary>Loads the setup marked as the default one.</summary>
        Result LoadDefaultSetup();

        /// <summary>Loads the setup of ReadingReviewSUKey.</summary>
        Result Load();
    }
}
