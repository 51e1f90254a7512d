// Stand-in for the suite's platform: a control whose value the applet reads and sets (Get/SetControlValueContaining).
namespace Welririx.UI.Web.Controls
{
    /// <summary>
    /// EditBox: its text; DropDownBox: the selected value; CheckBox: bool; Label: its text;
    /// Grid: its GridState.
    /// </summary>
    public interface IValueControl
    {
        object Value { get; set; }
    }
}
