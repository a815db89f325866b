<%@ Page Language="C#" AutoEventWireup="true" Inherits="Customer._Default" %>
<%@ Register Assembly="AjaxControlToolkit" Namespace="AjaxControlToolkit" TagPrefix="ajaxToolkit" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>顧客予定</title>
</head>
<body>
    <form id="form1" runat="server">
        <ajaxToolkit:ToolkitScriptManager ID="ToolkitScriptManager1" runat="server" />
        <asp:Literal ID="Literal2" runat="server" />
        <p>
            <asp:DropDownList ID="cmbCustHead" runat="server" AutoPostBack="true" OnSelectedIndexChanged="cmbCustHead_SelectedIndexChanged">
                <asp:ListItem Value="" Text="全て" />
                <asp:ListItem Value="あ" Text="あ" />
                <asp:ListItem Value="か" Text="か" />
                <asp:ListItem Value="さ" Text="さ" />
                <asp:ListItem Value="た" Text="た" />
                <asp:ListItem Value="な" Text="な" />
                <asp:ListItem Value="は" Text="は" />
                <asp:ListItem Value="ま" Text="ま" />
                <asp:ListItem Value="や" Text="や" />
                <asp:ListItem Value="ら" Text="ら" />
                <asp:ListItem Value="わ" Text="わ" />
            </asp:DropDownList>
            <asp:Button ID="btnShowSchedule" runat="server" Text="予定表示" OnClick="btnShowSchedule_Click" />
            <asp:Literal ID="ltHead" runat="server" />
        </p>
        <asp:ListBox ID="lstCustomer" runat="server" Rows="10" AutoPostBack="true"
            OnInit="lstCustomer_Init" OnLoad="lstCustomer_Load" OnSelectedIndexChanged="lstCustomer_SelectedIndexChanged" />
        <p><asp:Literal ID="ltCustInfo" runat="server" /></p>
        <p><asp:Literal ID="lt1CustSchedule" runat="server" /></p>
        <asp:ListBox ID="lstCustSchedule" runat="server" Rows="8" />
        <asp:Button ID="btnDelSchedule" runat="server" Text="予定削除" OnClick="btnDelSchedule_Click" />
        <asp:HyperLink ID="hLReadCust" runat="server" Text="カレンダー" />
        <p>
            開始日 <asp:TextBox ID="txtSingleDate" runat="server" />
            <ajaxToolkit:FilteredTextBoxExtender ID="txtSingleDate_FilteredTextBoxExtender" runat="server" TargetControlID="txtSingleDate" FilterType="Custom, Numbers" ValidChars="/" />
            <ajaxToolkit:CalendarExtender ID="txtSingleDate_CalendarExtender" runat="server" TargetControlID="txtSingleDate" Format="yyyy/MM/dd" />
            <asp:CheckBox ID="chkmorning" runat="server" Text="朝" />
            <asp:CheckBox ID="chkday" runat="server" Text="昼" />
            <asp:CheckBox ID="chkeve" runat="server" Text="夕" />
            <asp:CheckBox ID="chkClear" runat="server" Text="クリア" />
            メモ <asp:TextBox ID="txtSingleNote" runat="server" />
        </p>
        <p>
            中間日
            <asp:RadioButton ID="rdoME" runat="server" GroupName="middle" Text="朝夕" Checked="true" />
            <asp:RadioButton ID="rdoMorning" runat="server" GroupName="middle" Text="朝" />
            <asp:RadioButton ID="rdoEvening" runat="server" GroupName="middle" Text="夕" />
        </p>
        <p>
            終了日 <asp:TextBox ID="txtFinishDate" runat="server" />
            <ajaxToolkit:FilteredTextBoxExtender ID="FilteredTextBoxExtender1" runat="server" TargetControlID="txtFinishDate" FilterType="Custom, Numbers" ValidChars="/" />
            <ajaxToolkit:CalendarExtender ID="CalendarExtender1" runat="server" TargetControlID="txtFinishDate" Format="yyyy/MM/dd" />
            <asp:CheckBox ID="chkFinMo" runat="server" Text="朝" />
            <asp:CheckBox ID="chkFinDay" runat="server" Text="昼" />
            <asp:CheckBox ID="chkFinEve" runat="server" Text="夕" />
        </p>
        <p>
            <asp:CheckBox ID="chkwkmon" runat="server" Text="月" />
            <asp:CheckBox ID="chkwktue" runat="server" Text="火" />
            <asp:CheckBox ID="chkwkwed" runat="server" Text="水" />
            <asp:CheckBox ID="chkwkthu" runat="server" Text="木" />
            <asp:CheckBox ID="chkwkfri" runat="server" Text="金" />
            <asp:CheckBox ID="chkwksat" runat="server" Text="土" />
            <asp:CheckBox ID="chkwksun" runat="server" Text="日" />
        </p>
        <asp:Button ID="btnConfirm" runat="server" Text="確認" OnClick="btnConfirm_Click" />
        <asp:ListBox ID="lstScheduleConfirm" runat="server" Rows="8" />
        <asp:Button ID="btnCreateSingle" runat="server" Text="予定作成" OnClick="btnCreateSingle_Click" />
        <p><asp:Literal ID="ltStatus" runat="server" /></p>
        <asp:Literal ID="Literal1" runat="server" />
    </form>
</body>
</html>
