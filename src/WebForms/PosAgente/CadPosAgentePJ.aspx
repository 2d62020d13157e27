<%@ Page Language="C#" MasterPageFile="~/Library/MasterPages/Cadastro.Master" AutoEventWireup="true" CodeBehind="CadPosAgentePJ.aspx.cs" Inherits="RedeVendaPos.WebForms.PosAgente.CadPosAgentePJ" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphConteudo" runat="server">
    <dx:ASPxPageControl ID="ASPxPageControl1" runat="server">
        <%-- Aba 0: informações gerais do agente (pessoa jurídica) --%>
        <dx:TabPage runat="server" Text="Informações Gerais">
            <dx:ContentControl ID="ContentControl1" runat="server">
                <table>
                    <tr>
                        <td><asp:Label ID="lbNomeRSocial" runat="server" Text="Razão Social" /></td>
                        <td colspan="3"><utl:TextBoxUtils ID="txtNomeRSocial" runat="server" NomeCampo="NOMEPESSOA" Descricao="Razão Social" Obrigatorio="true" MaxLength="150" Width="400px" /></td>
                    </tr>
                    <tr>
                        <td><asp:Label ID="Label19" runat="server" Text="Nome Fantasia" /></td>
                        <td colspan="3"><utl:TextBoxUtils ID="txtNomeFantasia" runat="server" NomeCampo="NOMEFANTASIA" Descricao="Nome Fantasia" MaxLength="150" Width="400px" /></td>
                    </tr>
                    <tr>
                        <td><asp:Label ID="Label21" runat="server" Text="C.N.P.J." /></td>
                        <td colspan="3"><utl:TextBoxUtils ID="txtCNPJ" runat="server" NomeCampo="CNPJ" Descricao="C.N.P.J." Obrigatorio="true" MaxLength="18" /></td>
                    </tr>
                    <tr>
                        <td><asp:Label ID="Label26" runat="server" Text="Inscrição Estadual" /></td>
                        <td><utl:TextBoxUtils ID="txtInscEstadual" runat="server" NomeCampo="IESTADUAL" Descricao="Inscrição Estadual" MaxLength="20" /></td>
                        <td><asp:Label ID="Label5" runat="server" Text="Inscrição Municipal" /></td>
                        <td><utl:TextBoxUtils ID="txtInscMunicipal" runat="server" NomeCampo="IMUNICIPAL" Descricao="Inscrição Municipal" MaxLength="20" /></td>
                    </tr>
                    <tr>
                        <td><asp:Label ID="Label1" runat="server" Text="Tipo de Agente" /></td>
                        <td>
                            <utl:DropDownListUtils ID="ddlAgenteTipo" runat="server" NomeCampo="IDAGENTETIPO" Descricao="Tipo de Agente" Obrigatorio="true" />
                            <ajx:ListSearchExtender ID="ListSearchExtender2" runat="server" TargetControlID="ddlAgenteTipo" />
                        </td>
                        <td><asp:Label ID="Label2" runat="server" Text="Código Integração Loja" /></td>
                        <td><utl:TextBoxUtils ID="txtCodIntLoja" runat="server" NomeCampo="CODINTLOJA" Descricao="Código Integração Loja" MaxLength="10" /></td>
                    </tr>
                    <tr>
                        <td><asp:Label ID="Label3" runat="server" Text="Tipo de Venda" /></td>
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
                        <td><asp:Label ID="Label6" runat="server" Text="Situação" /></td>
                        <td colspan="3">
                            <utl:RadioButtonListUtils ID="rbSituacao" runat="server" NomeCampo="SITUACAO" Descricao="Situação" Obrigatorio="true" RepeatDirection="Horizontal">
                                <asp:ListItem Value="1" Text="Ativo" Selected="True" />
                                <asp:ListItem Value="0" Text="Inativo" />
                            </utl:RadioButtonListUtils>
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
