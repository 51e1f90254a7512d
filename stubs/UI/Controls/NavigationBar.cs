// Stand-in for the suite's platform: the bar of buttons at the top of a screen or popup.
namespace Welririx.UI.Web.Controls
{
    /// <summary>
    /// A plain container: renders its child controls in a div.
    /// </summary>
    public class NavigationBar : UserControlContainer
    {
    }
}
