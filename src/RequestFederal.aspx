<%@ Page Language="C#" Inherits="PaymentGateway_RequestFederal" %>
<html>
<body onload="document.forms[0].submit()">
    <form method="post" action="<%= strURL %>">
        <input type="hidden" id="enc" runat="server" />
    </form>
</body>
</html>
