<%@ Page Language="C#" Inherits="ClientDeploy.ErrorPage" %>
<html>
<head>
    <title>ClientDeploy</title>
</head>
<body style="background-color:#003366; color:#ffffff">
    <form id="Form1" runat="server">
        <% Output_ErrorComponents(); %>
    </form>
</body>
</html>
