<%@ Page Language="C#" Inherits="WebApp.DialogPage" EnableEventValidation="false" %>
<%@ Register Assembly="DevExpress.ExpressApp.Web.v9.1" Namespace="DevExpress.ExpressApp.Web.Templates.ActionContainers" TagPrefix="xaf" %>
<!DOCTYPE html>
<html>
<head><title>WebApp</title></head>
<body>
<form id="DialogForm" runat="server">
	<h2><asp:Label ID="ViewCaption" runat="server" /></h2>
	<asp:Label ID="ErrorInfo" runat="server" ForeColor="Red" EnableViewState="false" />
	<xaf:ActionContainerHolder ID="Toolbar" runat="server" ContainerStyle="Buttons" Orientation="Horizontal">
		<xaf:WebActionContainer ContainerId="ObjectsCreation" />
		<xaf:WebActionContainer ContainerId="Edit" />
		<xaf:WebActionContainer ContainerId="RecordEdit" />
		<xaf:WebActionContainer ContainerId="Tools" />
	</xaf:ActionContainerHolder>
	<asp:PlaceHolder ID="ViewSite" runat="server" />
	<xaf:WebActionContainer ID="PopupActions" runat="server" ContainerId="PopupActions" ContainerStyle="Buttons" Orientation="Horizontal" />
</form>
</body>
</html>
