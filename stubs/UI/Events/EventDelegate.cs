// Stand-in for the suite's platform: the delegate through which a popup, a child applet or a message box hands values back to the applet.
namespace Welririx.UI.Web.Events
{
    using Welririx.Core;

    /// <summary>
    /// Called with the values a closed window returns (a child applet's CloseModalView values, the
    /// chosen row of a search window as a GridState, or the "Yes"/"No" answer of a message box).
    /// </summary>
    public delegate Result EventDelegate(params object[] args);
}
