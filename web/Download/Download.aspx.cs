using System;
using Jalsano.Framework;

/// <summary>
/// Sends the file whose physical path is the encrypted "URL" query value, as an attachment.
/// </summary>
public partial class Download_Download : BasePage
{
    protected void Page_Load(object sender, EventArgs e)
    {
        string path = Decrypt_Query_String_Others(Request.QueryString["URL"], string.Empty);
        string fileName = path.Substring(path.LastIndexOfAny(new[] { '\\', '/' }) + 1);
        Response.Clear();
        Response.ContentType = "application/octet-stream";
        Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName);
        Response.TransmitFile(path);
        Response.End();
    }
}
