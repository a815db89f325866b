<%@ Page Language="C#" AutoEventWireup="true" Inherits="Customer.jobcalender" %>
<%@ Register Assembly="AjaxControlToolkit" Namespace="AjaxControlToolkit" TagPrefix="ajaxToolkit" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>作業カレンダー</title>
    <style>.cal { border: 1px solid #999; width: 6em; height: 4em; vertical-align: top; }</style>
</head>
<body>
    <form id="form1" runat="server">
        <ajaxToolkit:ToolkitScriptManager ID="ToolkitScriptManager1" runat="server" />
        <h1><asp:Literal ID="ltName" runat="server" /></h1>
        <asp:TextBox ID="txtStart" runat="server" />
        <ajaxToolkit:CalendarExtender ID="txtStart_CalendarExtender" runat="server" TargetControlID="txtStart" Format="yyyy/MM/dd" />
        <asp:TextBox ID="txtFinish" runat="server" />
        <ajaxToolkit:CalendarExtender ID="txtFinish_CalendarExtender" runat="server" TargetControlID="txtFinish" Format="yyyy/MM/dd" />
        <asp:Button ID="btnShow" runat="server" Text="表示" OnClick="btnShow_Click" />
        <asp:Literal ID="ltCalender" runat="server" />
    </form>
</body>
</html>
