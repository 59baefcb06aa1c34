// Stand-in for the report renderer's page (~/ReportViewer/ReportViewer.aspx): it renders no
// report, it decrypts the query values with the session's key and lists which report ("rpt") and
// parameters were asked for.
using System;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using Jalsano.Framework;

public partial class ReportViewer_ReportViewer : BasePage
{
    protected Literal litReport;

    protected void Page_Load(object sender, EventArgs e)
    {
        StringBuilder text = new StringBuilder("<table border=\"1\" cellpadding=\"3\" cellspacing=\"0\">");
        foreach (string name in Request.QueryString.AllKeys)
        {
            text.Append("<tr><th>" + HttpUtility.HtmlEncode(name) + "</th><td id=\"" + HttpUtility.HtmlAttributeEncode(name) + "\">"
                + HttpUtility.HtmlEncode(Decrypt_Query_String_Others(Request.QueryString[name], string.Empty)) + "</td></tr>");
        }
        litReport.Text = text.Append("</table>").ToString();
    }
}
