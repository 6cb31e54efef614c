<%@ Application Inherits="ClientDeploy.Global" %>
