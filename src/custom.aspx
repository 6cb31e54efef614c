<%@ Page Language="C#" Inherits="ClientDeploy.CustomPage" %>
<script runat="server">
    // Stands for the class id that VE_Loader.cab registers for the Video Engine loader.
    const string VideoEngineLoaderClassId = "00000000-0000-0000-0000-000000000000";
</script>
<html>
<head>
    <title>ClientDeploy</title>
</head>
<body style="background-color:#003366; color:#ffffff">
    <form id="Form1" runat="server">
        <% Output_WaitForNavigate(); %>
        <% Output_AccessEngine_Cab(); %>
        <% if (VIEInstalled()) installCabfile(VideoEngineLoaderClassId, "VE_Loader.cab", (string)Application["cabVersion"]); %>
    </form>
</body>
</html>
