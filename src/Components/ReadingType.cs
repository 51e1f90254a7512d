namespace Welririx.MeterManagement.Water
{
    /// <summary>
    /// The type of a meter reading (meterreading.readingtype, watermeteranalysis.readingtype).
    /// </summary>
    public enum ReadingType
    {
        Cycle = 1,
        CYCLE = Cycle,
        Additional = 3
    }
}
