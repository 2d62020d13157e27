<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="VisualizaRelatorioWeb.aspx.cs" Inherits="RedeVendaPos.WebForms.Relatorio.VisualizaRelatorioWeb" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Relatório</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <dx:ASPxFormLayout ID="ASPxFormLayoutCad" runat="server">
            <dxr:ASPxWebDocumentViewer ID="DV" runat="server" />
        </dx:ASPxFormLayout>
    </form>
</body>
</html>
