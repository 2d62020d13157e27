<%@ Page Language="C#" MasterPageFile="~/Library/MasterPages/Cadastro.Master" AutoEventWireup="true" CodeBehind="IncPosAgente.aspx.cs" Inherits="RedeVendaPos.WebForms.PosAgente.IncPosAgente" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphConteudo" runat="server">
    <table>
        <tr>
            <td><asp:Label ID="Label1" runat="server" Text="Natureza" /></td>
            <td>
                <asp:RadioButtonList ID="rbNatureza" runat="server" RepeatDirection="Horizontal">
                    <asp:ListItem Value="1" Text="Física" Selected="True" />
                    <asp:ListItem Value="2" Text="Jurídica" />
                </asp:RadioButtonList>
            </td>
        </tr>
        <tr>
            <td><asp:Label ID="Label2" runat="server" Text="C.P.F. / C.N.P.J." /></td>
            <td><asp:TextBox ID="txtCPFCNPJ" runat="server" MaxLength="18" /></td>
        </tr>
    </table>
    <dx:ASPxButton ID="btnContinuar" runat="server" Text="Continuar" OnClick="btnContinuar_Click" />
    <dx:ASPxButton ID="btnFechar" runat="server" Text="Fechar" OnClick="btnFechar_Click" />
</asp:Content>
