namespace Welririx.MeterManagement.Water
{
    /// <summary>
    /// The event handler a reading review setup names for the approval of a reading.
    /// </summary>
    public class ReadingApprovalHandler
    {
        public ReadingApprovalHandler(int p_iHandlerKey)
        {
            HandlerKey = p_iHandlerKey;
        }

        public int HandlerKey { get; private set; }
    }
}
