// Stand-in for the other modules' viewer screens: the base of a small popup that shows one record.
namespace Welririx.UI.Web
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Web;
    using Welririx.Core;

    /// <summary>
    /// A child applet that shows one record (a title and label/value lines) on RecordViewerPage;
    /// its Close button closes the window, and the opener's delegate is called.
    /// </summary>
    public abstract class RecordViewerApplet : ChildVisualApplet
    {
        private const string m_VIEWERUrl = "/RecordViewer.axd";
        private string m_sTitle = NullDefault.StringDefault;
        private readonly List<string[]> m_lstFields = new List<string[]>();

        protected override string PageUrl { get { return PagePath + m_VIEWERUrl; } }

        /// <summary>Keeps the record to show (label, value, label, value...) and opens the view page.</summary>
        protected Result ShowRecord(string p_sTitle, params object[] p_aLabelsAndValues)
        {
            m_sTitle = p_sTitle;
            m_lstFields.Clear();
            for (int i = 0; i + 1 < p_aLabelsAndValues.Length; i += 2)
            {
                object l_objValue = p_aLabelsAndValues[i + 1];
                string l_sValue = l_objValue is DateTime
                    ? ((DateTime)l_objValue == NullDefault.DateTimeDefault ? NullDefault.StringDefault : ((DateTime)l_objValue).ToString("yyyy-MM-dd HH:mm"))
                    : Converter.CastToString(l_objValue);
                m_lstFields.Add(new string[] { Converter.CastToString(p_aLabelsAndValues[i]), l_sValue });
            }
            return SetViewPage(PageUrl);
        }

        /// <summary>The record as HTML: a heading and a table of its lines.</summary>
        public string RenderRecord()
        {
            StringBuilder l_sbHtml = new StringBuilder();
            l_sbHtml.Append("<h3>" + HttpUtility.HtmlEncode(m_sTitle) + "</h3><table class=\"recordViewer\">");
            foreach (string[] l_asField in m_lstFields)
            {
                l_sbHtml.Append("<tr><th>" + HttpUtility.HtmlEncode(l_asField[0]) + "</th><td>" + HttpUtility.HtmlEncode(l_asField[1]) + "</td></tr>");
            }
            l_sbHtml.Append("</table>");
            return l_sbHtml.ToString();
        }

        /// <summary>Close button: closes the window.</summary>
        public Result OnClickClose()
        {
            return CloseModalView();
        }
    }
}
