<%@ Page Language="C#" MasterPageFile="~/Library/MasterPages/Cadastro.Master" AutoEventWireup="true" CodeBehind="ConsPosAgente.aspx.cs" Inherits="RedeVendaPos.WebForms.PosAgente.ConsPosAgente" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphConteudo" runat="server">
    <asp:Label ID="Label1" runat="server" Text="Nome / Razão Social" />
    <asp:TextBox ID="txtNome" runat="server" />
    <asp:Label ID="Label2" runat="server" Text="C.P.F." />
    <asp:TextBox ID="txtCPF" runat="server" MaxLength="14" />
    <asp:Label ID="Label3" runat="server" Text="C.N.P.J." />
    <asp:TextBox ID="txtCNPJ" runat="server" MaxLength="18" />
    <dx:ASPxButton ID="btnPesquisar" runat="server" Text="Pesquisar" OnClick="btnPesquisar_Click" />
    <dx:ASPxGridView ID="grdAgente" runat="server" KeyFieldName="IDAGENTE" />
    <dx:ASPxButton ID="btnIncluir" runat="server" Text="Incluir" OnClick="btnIncluir_Click" />
    <dx:ASPxButton ID="btnAlterar" runat="server" Text="Alterar" OnClick="btnAlterar_Click" />
    <dx:ASPxButton ID="btnVisualizar" runat="server" Text="Visualizar" OnClick="btnVisualizar_Click" />
    <dx:ASPxButton ID="btnExcluir" runat="server" Text="Excluir" OnClick="btnExcluir_Click" />
</asp:Content>
