<%@ Page Language="C#" MasterPageFile="~/Library/MasterPages/Cadastro.Master" AutoEventWireup="true" CodeBehind="CadPosTransportador.aspx.cs" Inherits="RedeVendaPos.WebForms.PosTransportador.CadPosTransportador" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphConteudo" runat="server">
    <table>
        <tr>
            <td><asp:Label ID="Label6" runat="server" Text="Código" /></td>
            <td><utl:TextBoxUtils ID="txtCodigo" runat="server" NomeCampo="IDTRANSPORTADOR" Descricao="Código" ReadOnly="true" /></td>
        </tr>
        <tr>
            <td><asp:Label ID="Label2" runat="server" Text="Nome" /></td>
            <td><utl:TextBoxUtils ID="txtNome" runat="server" NomeCampo="NOME" Descricao="Nome" Obrigatorio="true" MaxLength="100" /></td>
        </tr>
        <tr>
            <td><asp:Label ID="Label1" runat="server" Text="Situação" /></td>
            <td>
                <utl:RadioButtonListUtils ID="rbSituacao" runat="server" NomeCampo="SITUACAO" Descricao="Situação" Obrigatorio="true" RepeatDirection="Horizontal">
                    <asp:ListItem Value="1" Text="Ativo" />
                    <asp:ListItem Value="0" Text="Inativo" />
                </utl:RadioButtonListUtils>
            </td>
        </tr>
    </table>
    <dx:ASPxPopupControl ID="popUp" runat="server" />
    <dx:ASPxButton ID="btnSalvarNovo" runat="server" Text="Salvar e Novo" OnClick="btnSalvarNovo_Click" />
    <dx:ASPxButton ID="btnSalvarFechar" runat="server" Text="Salvar e Fechar" OnClick="btnSalvarFechar_Click" />
    <dx:ASPxButton ID="btnHistorico" runat="server" Text="Histórico" OnClick="btnHistorico_Click" />
    <dx:ASPxButton ID="btnFechar" runat="server" Text="Fechar" OnClick="btnFechar_Click" />
</asp:Content>
