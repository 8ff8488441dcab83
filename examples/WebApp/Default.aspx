<%@ Page Language="C#" Inherits="WebApp.DefaultPage" EnableEventValidation="false" %>
<%@ Register Assembly="DevExpress.ExpressApp.Web.v9.1" Namespace="DevExpress.ExpressApp.Web.Templates.ActionContainers" TagPrefix="xaf" %>
<!DOCTYPE html>
<html>
<head><title>WebApp</title></head>
<body>
<form id="MainForm" runat="server">
	<xaf:NavigationMenuActionContainer ID="Navigation" runat="server" ContainerId="ViewsNavigation" />
	<xaf:NavigationLinksActionContainer ID="NavigationLinks" runat="server" ContainerId="ViewsNavigation" />
	<h2><asp:Label ID="ViewCaption" runat="server" /></h2>
	<asp:Label ID="ErrorInfo" runat="server" ForeColor="Red" EnableViewState="false" />
	<xaf:ActionContainerHolder ID="Toolbar" runat="server" ContainerStyle="Buttons" Orientation="Horizontal">
		<xaf:WebActionContainer ContainerId="ObjectsCreation" />
		<xaf:WebActionContainer ContainerId="Save" />
		<xaf:WebActionContainer ContainerId="Edit" />
		<xaf:WebActionContainer ContainerId="RecordEdit" />
		<xaf:WebActionContainer ContainerId="RecordsNavigation" />
		<xaf:WebActionContainer ContainerId="OpenObject" />
		<xaf:WebActionContainer ContainerId="View" />
		<xaf:WebActionContainer ContainerId="Search" />
		<xaf:WebActionContainer ContainerId="Filters" />
		<xaf:WebActionContainer ContainerId="Tools" />
		<xaf:WebActionContainer ContainerId="Export" />
	</xaf:ActionContainerHolder>
	<asp:PlaceHolder ID="ViewSite" runat="server" />
</form>
</body>
</html>
