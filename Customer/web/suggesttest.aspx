<%@ Page Language="C#" AutoEventWireup="true" Inherits="Customer.suggesttest" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>suggest test</title>
</head>
<body>
    <form id="form1" runat="server">
        <input id="q" type="text" oninput="fetch('suggest.aspx?q=' + encodeURIComponent(this.value)).then(r => r.text()).then(t => document.getElementById('list').textContent = t)" />
        <pre id="list"></pre>
    </form>
</body>
</html>
