<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PopUpCadEnderecoEletronico.aspx.cs" Inherits="RedeVendaPos.WebForms.PopUp.PopUpCadEnderecoEletronico" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>Endereço Eletrônico</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <table>
            <tr>
                <td><asp:Label ID="Label1" runat="server" Text="Tipo" /></td>
                <td><utl:DropDownListUtils ID="ddlTipo" runat="server" NomeCampo="TIPO" Descricao="Tipo" Obrigatorio="true" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="Label2" runat="server" Text="Endereço" /></td>
                <td><utl:TextBoxUtils ID="txtEndereco" runat="server" NomeCampo="ENDERECO" Descricao="Endereço" Obrigatorio="true" MaxLength="200" Width="400px" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="Label3" runat="server" Text="Principal" /></td>
                <td>
                    <utl:RadioButtonListUtils ID="rbPrincipal" runat="server" NomeCampo="PRINCIPAL" Descricao="Principal" Obrigatorio="true" RepeatDirection="Horizontal">
                        <asp:ListItem Value="1" Text="Sim" />
                        <asp:ListItem Value="0" Text="Não" Selected="True" />
                    </utl:RadioButtonListUtils>
                </td>
            </tr>
            <tr>
                <td><asp:Label ID="Label4" runat="server" Text="Situação" /></td>
                <td>
                    <utl:RadioButtonListUtils ID="rbSituacao" runat="server" NomeCampo="SITUACAO" Descricao="Situação" Obrigatorio="true" RepeatDirection="Horizontal">
                        <asp:ListItem Value="1" Text="Ativo" Selected="True" />
                        <asp:ListItem Value="0" Text="Inativo" />
                    </utl:RadioButtonListUtils>
                </td>
            </tr>
        </table>
        <dx:ASPxButton ID="btnSalvar" runat="server" Text="Salvar" OnClick="btnSalvar_Click" />
        <dx:ASPxButton ID="btnFechar" runat="server" Text="Fechar" OnClick="btnFechar_Click" />
    </form>
</body>
</html>
