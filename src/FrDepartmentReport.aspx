<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="FrDepartmentReport.aspx.cs" Inherits="SelmeLor.FrDepartmentReport" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Department Report</title>
</head>
<body>
    <form id="form1" runat="server">
        Hospital:
        <asp:DropDownList ID="cboHospital" runat="server" AutoPostBack="true" OnSelectedIndexChanged="cboHospital_SelectedIndexChanged" />
        Department:
        <asp:DropDownList ID="cboDept" runat="server" />
    </form>
</body>
</html>
