<%@ Page Language="C#" MasterPageFile="~/Library/MasterPages/Cadastro.Master" AutoEventWireup="true" CodeBehind="ConsPosEscala.aspx.cs" Inherits="RedeVendaPos.WebForms.PosEscala.ConsPosEscala" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphConteudo" runat="server">
    <asp:Label ID="Label1" runat="server" Text="Descrição" />
    <asp:TextBox ID="txtDescricao" runat="server" />
    <dx:ASPxButton ID="btnPesquisar" runat="server" Text="Pesquisar" OnClick="btnPesquisar_Click" />
    <dx:ASPxGridView ID="grdEscala" runat="server" />
    <dx:ASPxButton ID="btnImprimir" runat="server" Text="Imprimir" OnClick="btnImprimir_Click" />
</asp:Content>
