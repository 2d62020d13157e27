<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PopUpCadEndereco.aspx.cs" Inherits="RedeVendaPos.WebForms.PopUp.PopUpCadEndereco" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>Endereço</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <table>
            <tr>
                <td><asp:Label ID="Label1" runat="server" Text="País" /></td>
                <td><utl:DropDownListUtils ID="ddlPais" runat="server" NomeCampo="IDPAIS" Descricao="País" Obrigatorio="true" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="Label2" runat="server" Text="UF" /></td>
                <td><utl:DropDownListUtils ID="ddlUF" runat="server" NomeCampo="UF" Descricao="UF" Obrigatorio="true" AutoPostBack="true" OnSelectedIndexChanged="ddlUF_SelectedIndexChanged" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="Label3" runat="server" Text="Município" /></td>
                <td><utl:DropDownListUtils ID="ddlMunicipio" runat="server" NomeCampo="IDMUNICIPIO" Descricao="Município" Obrigatorio="true" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="Label4" runat="server" Text="Logradouro" /></td>
                <td><utl:TextBoxUtils ID="txtLogradouro" runat="server" NomeCampo="LOGRADOURO" Descricao="Logradouro" Obrigatorio="true" MaxLength="150" Width="400px" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="Label5" runat="server" Text="Número" /></td>
                <td><utl:TextBoxUtils ID="txtNumero" runat="server" NomeCampo="NUMERO" Descricao="Número" MaxLength="10" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="Label6" runat="server" Text="Complemento" /></td>
                <td><utl:TextBoxUtils ID="txtComplemento" runat="server" NomeCampo="COMPLEMENTO" Descricao="Complemento" MaxLength="100" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="Label7" runat="server" Text="Bairro" /></td>
                <td><utl:TextBoxUtils ID="txtBairro" runat="server" NomeCampo="BAIRRO" Descricao="Bairro" MaxLength="100" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="Label8" runat="server" Text="CEP" /></td>
                <td><utl:TextBoxUtils ID="txtCEP" runat="server" NomeCampo="CEP" Descricao="CEP" MaxLength="9" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="Label9" runat="server" Text="Tipo" /></td>
                <td><utl:DropDownListUtils ID="ddlTipo" runat="server" NomeCampo="TIPO" Descricao="Tipo" Obrigatorio="true" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="Label10" runat="server" Text="Principal" /></td>
                <td>
                    <utl:RadioButtonListUtils ID="rbPrincipal" runat="server" NomeCampo="PRINCIPAL" Descricao="Principal" Obrigatorio="true" RepeatDirection="Horizontal">
                        <asp:ListItem Value="1" Text="Sim" />
                        <asp:ListItem Value="0" Text="Não" Selected="True" />
                    </utl:RadioButtonListUtils>
                </td>
            </tr>
            <tr>
                <td><asp:Label ID="Label11" runat="server" Text="Situação" /></td>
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
