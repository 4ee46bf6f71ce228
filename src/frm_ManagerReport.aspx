<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="frm_ManagerReport.aspx.cs" Inherits="SelmeLor.frm_ManagerReport" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Manager Report</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Button ID="btnRefresh" runat="server" Text="Refresh" OnClick="btnRefresh_Click" />
        <asp:GridView ID="gvWFM" runat="server" OnRowDataBound="gvWFM_RowDataBound" />
    </form>
</body>
</html>
