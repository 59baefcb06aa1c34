<%@ Page Language="C#" AutoEventWireup="true" Inherits="ReportViewer_ReportViewer" %>
<%-- Stand-in for the report renderer (the build copies it into web/ReportViewer/): it shows which report and parameters were asked for. --%>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Report</title>
</head>
<body>
    <h3>Report viewer (stand-in)</h3>
    <asp:Literal ID="litReport" runat="server" />
</body>
</html>
