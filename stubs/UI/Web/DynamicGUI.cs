// Stand-in for the suite's platform: builds content of a group area at run time (text lines with places, and labels that may call applet methods).
namespace Welririx.UI.Web
{
    using Welririx.Core;
    using Welririx.UI.Web.Controls;

    /// <summary>
    /// Creating a DynamicGUI on a group area starts the area's run-time content afresh. Lines
    /// (AddTextTemplate) and labels (AddLabel) go under the current parent: the area itself
    /// (SetToDefaultParent, or SetParent with a name that is no line added before) or a line
    /// added before (SetParent with its id), whose places {0}, {1}, ... the labels fill in order.
    /// A label with a handler name is a link that calls that applet method. With no area (null)
    /// nothing is shown.
    /// </summary>
    public class DynamicGUI
    {
        /// <summary>Where a label's text sits in its width.</summary>
        public enum ControlAlignment
        {
            Left,
            InLine,
            Right,
            Center
        }

        private readonly GroupArea m_gaArea;
        private string m_sParentID;

        public DynamicGUI(GroupArea p_gaArea)
        {
            m_gaArea = p_gaArea;
            if (m_gaArea != null)
            {
                m_gaArea.ClearDynamicContent();
            }
        }

        /// <summary>What follows goes into the area itself.</summary>
        public Result SetToDefaultParent()
        {
            m_sParentID = null;
            return Result.Success;
        }

        /// <summary>What follows goes into the line of that id (into the area when there is none).</summary>
        public Result SetParent(string p_sParentID)
        {
            m_sParentID = p_sParentID;
            return Result.Success;
        }

        /// <summary>Adds a line: p_sFormat with places {0}, {1}, ... and {img:path}; p_bSummary shows it in bold.</summary>
        public Result AddTextTemplate(string p_sID, string p_sFormat, int p_iWidth, bool p_bSummary)
        {
            if (m_gaArea != null)
            {
                m_gaArea.AddDynamicTemplate(m_sParentID, p_sID, p_sFormat, p_iWidth, p_bSummary);
            }
            return Result.Success;
        }

        /// <summary>
        /// Adds a label: p_sText is HTML; p_sHandler names the applet method a click calls (empty:
        /// no link); p_bVisible shows it; p_bWrap is not used by the plain rendering.
        /// </summary>
        public Result AddLabel(string p_sID, string p_sText, string p_sHandler, bool p_bVisible, ControlAlignment p_enAlignment, bool p_bWrap, int p_iWidth, string p_sToolTip)
        {
            if (m_gaArea != null)
            {
                string sAlign = p_enAlignment == ControlAlignment.InLine ? null : p_enAlignment.ToString().ToLowerInvariant();
                m_gaArea.AddDynamicLabel(m_sParentID, p_sID, p_sText, p_sHandler, p_bVisible, sAlign, p_iWidth, p_sToolTip);
            }
            return Result.Success;
        }
    }
}
