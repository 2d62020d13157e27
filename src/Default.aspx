<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="RedeVendaPos.Default" %>
<%@ Register Src="~/Library/UserControls/UCMenuDevExpress.ascx" TagPrefix="uc" TagName="UCMenuDevExpress" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>Rede de Venda POS</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <uc:UCMenuDevExpress ID="UCMenuDevExpress1" runat="server" />
        <asp:Label ID="lblInfLogin" runat="server" />
        <asp:ImageButton ID="btnMensagem" runat="server" AlternateText="Caixa de Entrada" ToolTip="Caixa de Entrada" Visible="false" OnClick="btnMensagem_Click" />
        <div class="modulos">
            <utl:HoverImageButton ID="btnModuloControleAcesso" runat="server" AlternateText="Controle de Acesso" ToolTip="Módulo Controle de Acesso" OnClick="btnModuloControleAcesso_Click" />
            <utl:HoverImageButton ID="btnModuloConfig" runat="server" AlternateText="Configurações" ToolTip="Módulo Configurações" OnClick="btnModuloConfig_Click" />
            <utl:HoverImageButton ID="btnModuloPdv" runat="server" AlternateText="PDV" ToolTip="Módulo PDV" OnClick="btnModuloPdv_Click" />
            <utl:HoverImageButton ID="btnModuloIntegrador" runat="server" AlternateText="Integrador" ToolTip="Módulo Integrador" OnClick="btnModuloIntegrador_Click" />
        </div>
        <dx:ASPxPopupControl ID="popUp" runat="server" />
        <asp:Button ID="btnGeraPostBack" runat="server" Style="display: none" OnClick="btnGeraPostBack_Click" />
    </form>
</body>
</html>
