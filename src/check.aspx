<%@ Page Language="C#" Inherits="ClientDeploy.LoaderPage" %>
<html>
<head>
    <title><%= String.Format(LoaderTitle(), Application["cabVersion"]) %></title>
</head>
<body style="background-color:#003366; color:#ffffff">
    <form id="Form1" runat="server">
        <% Output_CheckComponents(); %>
    </form>
</body>
</html>
