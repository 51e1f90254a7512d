// Stand-in for the suite's platform: a drop-down list whose value is the chosen item's value.
namespace Welririx.UI.Web.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Text;
    using System.Web.UI;
    using Welririx.Core;

    /// <summary>
    /// Markup: DropDownItem children, Handler (applet method called when the posted choice
    /// differs from the shown one; the list then also posts back on change). Renders a select
    /// named by the UniqueID; the option values are the item values. Items added at run time
    /// and the choice are kept in the view state.
    /// </summary>
    public class DropDownBox : Control, IPostBackDataHandler, IValueControl
    {
        private readonly DropDownItemCollection m_oItems = new DropDownItemCollection();

        /// <summary>The items.</summary>
        public DropDownItemCollection Items
        {
            get { return m_oItems; }
        }

        /// <summary>The applet method a change of the choice calls.</summary>
        public string Handler
        {
            get { return (string)ViewState["Handler"]; }
            set { ViewState["Handler"] = value; }
        }

        /// <summary>Chooses the item with that text.</summary>
        public string SelectedText
        {
            set
            {
                foreach (DropDownItem oItem in m_oItems)
                {
                    if (oItem.Text == value)
                    {
                        SelectedValue = oItem.EffectiveValue;
                        return;
                    }
                }
            }
        }

        /// <summary>The chosen item's value (the first item's when none was chosen; null when the list is empty).</summary>
        public object Value
        {
            get
            {
                DropDownItem oItem = SelectedItem;
                return oItem == null ? null : oItem.EffectiveValue;
            }
            set
            {
                // An enum stands for its number, as the item values hold numbers.
                SelectedValue = value is Enum ? Convert.ToInt32(value).ToString() : Converter.CastToString(value);
            }
        }

        /// <summary>The value of the chosen item, as chosen (it may name no item).</summary>
        private string SelectedValue
        {
            get { return (string)ViewState["SelectedValue"]; }
            set { ViewState["SelectedValue"] = value; }
        }

        /// <summary>The chosen item, else the first item, else null.</summary>
        private DropDownItem SelectedItem
        {
            get
            {
                foreach (DropDownItem oItem in m_oItems)
                {
                    if (oItem.EffectiveValue == SelectedValue)
                    {
                        return oItem;
                    }
                }
                return m_oItems.Count > 0 ? m_oItems[0] : null;
            }
        }

        /// <summary>Adds the item.</summary>
        public Result AddItem(DropDownItem p_oItem)
        {
            m_oItems.Add(p_oItem);
            return Result.Success;
        }

        protected override void AddParsedSubObject(object obj)
        {
            DropDownItem oItem = obj as DropDownItem;
            if (oItem != null)
            {
                m_oItems.Add(oItem);
            }
        }

        protected override object SaveViewState()
        {
            List<string[]> lstItems = new List<string[]>();
            foreach (DropDownItem oItem in m_oItems)
            {
                lstItems.Add(new[] { oItem.Text, oItem.Value, oItem.ToolTip });
            }
            return new Pair(base.SaveViewState(), lstItems.ToArray());
        }

        protected override void LoadViewState(object savedState)
        {
            Pair oState = (Pair)savedState;
            base.LoadViewState(oState.First);
            m_oItems.Clear();
            foreach (string[] aItem in (string[][])oState.Second)
            {
                m_oItems.Add(new DropDownItem(aItem[0], aItem[1], aItem[2]));
            }
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string sPosted = postCollection[postDataKey];
            object oShown = Value;
            if (sPosted == null || sPosted == (string)oShown)
            {
                return false;
            }
            SelectedValue = sPosted;
            return true;
        }

        public void RaisePostDataChangedEvent()
        {
            ControlSupport.Raise(this, Handler);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            StringBuilder sbHtml = new StringBuilder();
            sbHtml.Append("<select id=\"" + ControlSupport.Attr(ClientID) + "\" name=\"" + ControlSupport.Attr(UniqueID) + "\"");
            if (!string.IsNullOrEmpty(Handler))
            {
                sbHtml.Append(" onchange=\"" + ControlSupport.Attr(ControlSupport.PostBackScript(this, "")) + "\"");
            }
            sbHtml.Append(">");
            DropDownItem oSelected = SelectedItem;
            foreach (DropDownItem oItem in m_oItems)
            {
                sbHtml.Append("<option value=\"" + ControlSupport.Attr(oItem.EffectiveValue) + "\"");
                if (oItem == oSelected)
                {
                    sbHtml.Append(" selected=\"selected\"");
                }
                if (!string.IsNullOrEmpty(oItem.ToolTip))
                {
                    sbHtml.Append(" title=\"" + ControlSupport.Attr(oItem.ToolTip) + "\"");
                }
                sbHtml.Append(">" + ControlSupport.Html(oItem.Text) + "</option>");
            }
            sbHtml.Append("</select>");
            writer.Write(sbHtml.ToString());
        }
    }
}
