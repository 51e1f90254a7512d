// Stand-in for the other modules' viewer pages: the page (no markup; RecordViewer.axd) of a RecordViewerApplet.
namespace Welririx.UI.Web
{
    using System;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using Welririx.UI.Web.Controls;

    /// <summary>Shows the record of its applet and a Close button.</summary>
    public class RecordViewerPage : Welririx.UI.Web.Controls.Page, IRequiresSessionState
    {
        private readonly LiteralControl m_litRecord = new LiteralControl();

        protected override void OnInit(EventArgs e)
        {
            HtmlForm l_frmViewer = new HtmlForm();
            l_frmViewer.ID = "frmViewer";
            l_frmViewer.Controls.Add(m_litRecord);
            Button l_btnClose = new Button();
            l_btnClose.ID = "btnClose";
            l_btnClose.Text = "Close";
            l_btnClose.Handler = "OnClickClose";
            l_frmViewer.Controls.Add(l_btnClose);
            Controls.Add(new LiteralControl("<html><head><title>Viewer</title></head><body>"));
            Controls.Add(l_frmViewer);
            Controls.Add(new LiteralControl("</body></html>"));
            base.OnInit(e);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            RecordViewerApplet l_oViewer = Applet as RecordViewerApplet;
            if (l_oViewer != null)
            {
                m_litRecord.Text = l_oViewer.RenderRecord();
            }
        }
    }
}
