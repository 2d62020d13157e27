<%@ Page Language="C#" MasterPageFile="~/Library/MasterPages/Cadastro.Master" AutoEventWireup="true" CodeBehind="CadPosAgente.aspx.cs" Inherits="RedeVendaPos.WebForms.PosAgente.CadPosAgentePF" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphConteudo" runat="server">
    <dx:ASPxPageControl ID="ASPxPageControl1" runat="server">
        <%-- Aba 0: informações gerais do agente (pessoa física) --%>
        <dx:TabPage runat="server" Text="Informações Gerais">
            <dx:ContentControl ID="ContentControl1" runat="server">
                <table>
                    <tr>
                        <td><asp:Label ID="lbNomeRSocial" runat="server" Text="Nome" /></td>
                        <td colspan="3"><utl:TextBoxUtils ID="txtNomeRSocial" runat="server" NomeCampo="NOMEPESSOA" Descricao="Nome" Obrigatorio="true" MaxLength="150" Width="400px" /></td>
                    </tr>
                    <tr>
                        <td><asp:Label ID="Label21" runat="server" Text="C.P.F." /></td>
                        <td><utl:TextBoxUtils ID="txtCPF" runat="server" NomeCampo="CPF" Descricao="C.P.F." Obrigatorio="true" MaxLength="14" /></td>
                        <td><asp:Label ID="Label26" runat="server" Text="Data de Nascimento" /></td>
                        <td><utl:TextBoxUtils ID="txtDataNascimento" runat="server" NomeCampo="DATANASCIMENTO" Descricao="Data de Nascimento" Obrigatorio="true" MaxLength="10" /></td>
                    </tr>
                    <tr>
                        <td><asp:Label ID="Label5" runat="server" Text="Sexo" /></td>
                        <td colspan="3">
                            <utl:RadioButtonListUtils ID="rbSexo" runat="server" NomeCampo="SEXO" Descricao="Sexo" Obrigatorio="true" RepeatDirection="Horizontal">
                                <asp:ListItem Value="M" Text="Masculino" />
                                <asp:ListItem Value="F" Text="Feminino" />
                            </utl:RadioButtonListUtils>
                        </td>
                    </tr>
                    <tr>
                        <td><asp:Label ID="Label28" runat="server" Text="R.G." /></td>
                        <td><utl:TextBoxUtils ID="txtRGNumero" runat="server" NomeCampo="RGNUMERO" Descricao="R.G." MaxLength="20" /></td>
                        <td><asp:Label ID="Label29" runat="server" Text="Órgão Expedidor" /></td>
                        <td><utl:DropDownListUtils ID="ddlRGOrgao" runat="server" NomeCampo="RGORGAO" Descricao="Órgão Expedidor" Obrigatorio="true" /></td>
                    </tr>
                    <tr>
                        <td><asp:Label ID="Label30" runat="server" Text="UF do R.G." /></td>
                        <td colspan="3"><utl:DropDownListUtils ID="ddlRGUF" runat="server" NomeCampo="RGUF" Descricao="UF do R.G." /></td>
                    </tr>
                    <tr>
                        <td><asp:Label ID="Label27" runat="server" Text="Nome da Mãe" /></td>
                        <td colspan="3"><utl:TextBoxUtils ID="txtNomeMae" runat="server" NomeCampo="NOMEMAE" Descricao="Nome da Mãe" MaxLength="150" Width="400px" /></td>
                    </tr>
                    <tr>
                        <td><asp:Label ID="Label1" runat="server" Text="Nome do Pai" /></td>
                        <td colspan="3"><utl:TextBoxUtils ID="txtNomePai" runat="server" NomeCampo="NOMEPAI" Descricao="Nome do Pai" MaxLength="150" Width="400px" /></td>
                    </tr>
                    <tr>
                        <td><asp:Label ID="Label2" runat="server" Text="Tipo de Agente" /></td>
                        <td>
                            <utl:DropDownListUtils ID="ddlAgenteTipo" runat="server" NomeCampo="IDAGENTETIPO" Descricao="Tipo de Agente" Obrigatorio="true" />
                            <ajx:ListSearchExtender ID="ListSearchExtender2" runat="server" TargetControlID="ddlAgenteTipo" />
                        </td>
                        <td><asp:Label ID="Label3" runat="server" Text="Código Integração Loja" /></td>
                        <td><utl:TextBoxUtils ID="txtCodIntLoja" runat="server" NomeCampo="CODINTLOJA" Descricao="Código Integração Loja" MaxLength="10" /></td>
                    </tr>
                    <tr>
                        <td><asp:Label ID="Label6" runat="server" Text="Tipo de Venda" /></td>
                        <td colspan="3">
                            <utl:DropDownListUtils ID="ddlAgenteVendaTipo" runat="server" NomeCampo="IDAGENTEVENDATIPO" Descricao="Tipo de Venda" />
                            <ajx:ListSearchExtender ID="ListSearchExtender1" runat="server" TargetControlID="ddlAgenteVendaTipo" />
                        </td>
                    </tr>
                    <tr>
                        <td><asp:Label ID="Label4" runat="server" Text="Observação" /></td>
                        <td colspan="3"><utl:TextBoxUtils ID="txtObservacao" runat="server" NomeCampo="OBSERVACAO" Descricao="Observação" MaxLength="4000" Width="400px" /></td>
                    </tr>
                    <tr>
                        <td><asp:Label ID="Label7" runat="server" Text="Situação" /></td>
                        <td colspan="3">
                            <utl:RadioButtonListUtils ID="rbSituacao" runat="server" NomeCampo="SITUACAO" Descricao="Situação" Obrigatorio="true" RepeatDirection="Horizontal">
                                <asp:ListItem Value="1" Text="Ativo" Selected="True" />
                                <asp:ListItem Value="0" Text="Inativo" />
                            </utl:RadioButtonListUtils>
                        </td>
                    </tr>
                    <tr>
                        <td><asp:Label ID="Label8" runat="server" Text="Usuário do Sistema" /></td>
                        <td colspan="3">
                            <utl:DropDownListUtils ID="ddlUsuario" runat="server" NomeCampo="IDUSUARIO" Descricao="Usuário do Sistema" />
                            <ajx:ListSearchExtender ID="ListSearchExtender3" runat="server" TargetControlID="ddlUsuario" />
                        </td>
                    </tr>
                </table>
            </dx:ContentControl>
        </dx:TabPage>
        <%-- Aba 1: endereços (tabela da sessão pessoaEndereco) --%>
        <dx:TabPage runat="server" Text="Endereços">
            <dx:ContentControl ID="ContentControl2" runat="server">
                <dx:ASPxGridView ID="grdEndereco" runat="server" KeyFieldName="IDPESSOAENDERECO" />
                <dx:ASPxButton ID="btnIncluirEnd" runat="server" Text="Incluir" OnClick="btnIncluirEnd_Click" />
                <dx:ASPxButton ID="btnAlterarEnd" runat="server" Text="Alterar" OnClick="btnAlterarEnd_Click" />
                <dx:ASPxButton ID="btnExcluirEnd" runat="server" Text="Excluir" OnClick="btnExcluirEnd_Click" />
            </dx:ContentControl>
        </dx:TabPage>
        <%-- Aba 2: telefones (tabela da sessão pessoaTelefone) --%>
        <dx:TabPage runat="server" Text="Telefones">
            <dx:ContentControl ID="ContentControl3" runat="server">
                <dx:ASPxGridView ID="grdTelefone" runat="server" KeyFieldName="IDPESSOATELEFONE" />
                <dx:ASPxButton ID="btnIncluirTel" runat="server" Text="Incluir" OnClick="btnIncluirTel_Click" />
                <dx:ASPxButton ID="btnAlterarTel" runat="server" Text="Alterar" OnClick="btnAlterarTel_Click" />
                <dx:ASPxButton ID="btnExcluirTel" runat="server" Text="Excluir" OnClick="btnExcluirTel_Click" />
            </dx:ContentControl>
        </dx:TabPage>
        <%-- Aba 3: e-mails / home-page (tabela da sessão pessoaEnderecoEletronico) --%>
        <dx:TabPage runat="server" Text="Emails/Home-Page">
            <dx:ContentControl ID="ContentControl4" runat="server">
                <dx:ASPxGridView ID="grdEnderecoEletronico" runat="server" KeyFieldName="IDPESSOAENDERECOELETRONICO" />
                <dx:ASPxButton ID="btnIncluirEndElet" runat="server" Text="Incluir" OnClick="btnIncluirEndElet_Click" />
                <dx:ASPxButton ID="btnAlterarEndElet" runat="server" Text="Alterar" OnClick="btnAltEndElet_Click" />
                <dx:ASPxButton ID="btnExcluirEndElet" runat="server" Text="Excluir" OnClick="btnExcluirEndElet_Click" />
            </dx:ContentControl>
        </dx:TabPage>
    </dx:ASPxPageControl>
    <%-- Clicado por CallBackAtualizaForm quando um popup fecha: o postback religa as grades --%>
    <asp:Button ID="btnGeraPostBack" runat="server" Style="display: none" OnClick="btnGeraPostBack_Click" />
    <dx:ASPxPopupControl ID="popUp" runat="server" />
    <dx:ASPxButton ID="btnSalvarNovo" runat="server" Text="Salvar e Novo" OnClick="btnSalvarNovo_Click" />
    <dx:ASPxButton ID="btnSalvarFechar" runat="server" Text="Salvar e Fechar" OnClick="btnSalvarFechar_Click" />
    <dx:ASPxButton ID="btnHistorico" runat="server" Text="Histórico" OnClick="btnHistorico_Click" />
    <dx:ASPxButton ID="btnFechar" runat="server" Text="Fechar" OnClick="btnFechar_Click" />
</asp:Content>
