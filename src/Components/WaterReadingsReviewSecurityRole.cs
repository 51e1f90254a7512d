namespace Welririx.MeterManagement.Water
{
    /// <summary>
    /// The roles that open the Water Readings Review screen.
    /// </summary>
    public enum WaterReadingsReviewSecurityRole
    {
        roleWATERREADINGSREVIEW = 1
    }
}
