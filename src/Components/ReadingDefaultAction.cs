namespace Welririx.MeterManagement.Water
{
    /// <summary>
    /// What a reading review setup proposes for a reading with an exception.
    /// </summary>
    public enum ReadingDefaultAction
    {
        None = 0,
        Reread = 1,
        Estimate = 2
    }
}
