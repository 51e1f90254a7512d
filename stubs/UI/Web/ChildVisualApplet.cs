// Stand-in for the suite's platform: the base of an applet that another applet opens (CallChildApplet) in a popup window.
namespace Welririx.UI.Web
{
    /// <summary>
    /// An applet shown in a popup window of its opener; CloseModalView closes the window and hands
    /// the values to the opener's delegate. Everything it does is VisualApplet's.
    /// </summary>
    public class ChildVisualApplet : VisualApplet
    {
    }
}
