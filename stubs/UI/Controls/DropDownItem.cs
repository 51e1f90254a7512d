// Stand-in for the suite's platform: one choice of a DropDownBox (declared in its markup or added at run time).
namespace Welririx.UI.Web.Controls
{
    using System.Web.UI;

    /// <summary>
    /// Markup (inside a DropDownBox): Text, Value, ToolTip.
    /// </summary>
    public class DropDownItem : Control
    {
        public DropDownItem()
        {
        }

        public DropDownItem(string p_sText, string p_sValue, string p_sToolTip)
        {
            Text = p_sText;
            Value = p_sValue;
            ToolTip = p_sToolTip;
        }

        /// <summary>The text shown.</summary>
        public string Text { get; set; }

        /// <summary>The value the box gives when this item is chosen (the text when not set).</summary>
        public string Value { get; set; }

        /// <summary>The tooltip.</summary>
        public string ToolTip { get; set; }

        /// <summary>The value, or the text when the item has no value.</summary>
        internal string EffectiveValue
        {
            get { return Value ?? Text ?? string.Empty; }
        }
    }
}
