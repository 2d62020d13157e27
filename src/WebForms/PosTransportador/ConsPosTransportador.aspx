<%@ Page Language="C#" MasterPageFile="~/Library/MasterPages/Cadastro.Master" AutoEventWireup="true" CodeBehind="ConsPosTransportador.aspx.cs" Inherits="RedeVendaPos.WebForms.PosTransportador.ConsPosTransportador" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphConteudo" runat="server">
    <asp:Label ID="Label1" runat="server" Text="Nome" />
    <asp:TextBox ID="txtNome" runat="server" />
    <asp:Label ID="Label2" runat="server" Text="Situação" />
    <asp:DropDownList ID="ddlSituacao" runat="server">
        <asp:ListItem Value="" Text="Todas" />
        <asp:ListItem Value="1" Text="Ativo" />
        <asp:ListItem Value="0" Text="Inativo" />
    </asp:DropDownList>
    <dx:ASPxButton ID="btnPesquisar" runat="server" Text="Pesquisar" OnClick="btnPesquisar_Click" />
    <dx:ASPxGridView ID="grdTransportador" runat="server" />
    <dx:ASPxButton ID="btnIncluir" runat="server" Text="Incluir" OnClick="btnIncluir_Click" />
    <dx:ASPxButton ID="btnAlterar" runat="server" Text="Alterar" OnClick="btnAlterar_Click" />
    <dx:ASPxButton ID="btnVisualizar" runat="server" Text="Visualizar" OnClick="btnVisualizar_Click" />
    <dx:ASPxButton ID="btnExcluir" runat="server" Text="Excluir" OnClick="btnExcluir_Click" />
</asp:Content>
