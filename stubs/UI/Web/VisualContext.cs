// Stand-in for the suite's platform: the context of the event an applet is handling.
namespace Welririx.UI.Web
{
    /// <summary>
    /// What the applet can learn about the event it is handling.
    /// </summary>
    public class VisualContext
    {
        /// <summary>The ID of the control that raised the event.</summary>
        public string SourceID { get; set; }
    }
}
