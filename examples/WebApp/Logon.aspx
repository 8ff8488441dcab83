<%@ Page Language="C#" Inherits="WebApp.LogonPage" EnableEventValidation="false" %>
<%@ Register Assembly="DevExpress.ExpressApp.Web.v9.1" Namespace="DevExpress.ExpressApp.Web.Templates.ActionContainers" TagPrefix="xaf" %>
<!DOCTYPE html>
<html>
<head><title>WebApp: Log On</title></head>
<body>
<form id="LogonForm" runat="server">
	<h2><asp:Label ID="ViewCaption" runat="server" /></h2>
	<asp:Label ID="ErrorInfo" runat="server" ForeColor="Red" EnableViewState="false" />
	<asp:PlaceHolder ID="ViewSite" runat="server" />
	<xaf:ActionContainerHolder ID="PopupActions" runat="server" ContainerStyle="Buttons" Orientation="Horizontal">
		<xaf:WebActionContainer ContainerId="PopupActions" />
	</xaf:ActionContainerHolder>
</form>
</body>
</html>
