// Stand-in for the suite's platform: the choices of a DropDownBox.
namespace Welririx.UI.Web.Controls
{
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// The items in order; each value is listed once (adding an item with a value already listed
    /// replaces that item).
    /// </summary>
    public class DropDownItemCollection : IEnumerable<DropDownItem>
    {
        private readonly List<DropDownItem> m_lstItems = new List<DropDownItem>();

        public int Count
        {
            get { return m_lstItems.Count; }
        }

        public DropDownItem this[int p_iIndex]
        {
            get { return m_lstItems[p_iIndex]; }
        }

        /// <summary>Adds the item at the end, or in place of the item with the same value.</summary>
        public void Add(DropDownItem p_oItem)
        {
            int iIndex = m_lstItems.FindIndex(i => i.EffectiveValue == p_oItem.EffectiveValue);
            if (iIndex >= 0)
            {
                m_lstItems[iIndex] = p_oItem;
            }
            else
            {
                m_lstItems.Add(p_oItem);
            }
        }

        public void Clear()
        {
            m_lstItems.Clear();
        }

        public IEnumerator<DropDownItem> GetEnumerator()
        {
            return m_lstItems.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
