using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Web.UI.WebControls;
using Configuracoes.Classes.Pessoa;
using Configuracoes.Classes.PessoaEnderecoEletronico;
using Utils.Classes;

namespace RedeVendaPos.WebForms.PopUp
{
    /// <summary>
    /// Popup de endereço eletrônico (e-mail / home page) da pessoa: inclui (acao=2) ou altera (acao=3,
    /// IdPessoaEnderecoEletronico) uma linha da tabela da sessão "pessoaEnderecoEletronico" da página
    /// que o abriu. Nada vai ao banco daqui.
    /// </summary>
    public partial class PopUpCadEnderecoEletronico : PopUpBase
    {
        // Valor do tipo "E-MAIL" no domínio TIPOENDERECOELETRONICO
        private const string TipoEmail = "1";

        public PopUpCadEnderecoEletronico() : base("pessoaEnderecoEletronico", "IdPessoaEnderecoEletronico", "Endereço eletrônico não encontrado!") { }

        protected override Button BotaoSalvar { get { return btnSalvar; } }

        #region Métodos

        protected override DataTable NovaTabela()
        {
            return new DsPESSOAENDERECOELETRONICO.PESSOAENDERECOELETRONICO_CONSULTADataTable();
        }

        protected override void PreencherListas()
        {
            ddlTipo.Items.Clear();
            ddlTipo.Items.AddRange(Dominio.GetDominio(Dominio.Dominios.TipoEnderecoEletronico));
        }

        protected override string ValidarCampos()
        {
            string msgErro = base.ValidarCampos();

            // E-mail precisa ao menos de algo@algo
            if (ddlTipo.SelectedValue == TipoEmail && txtEndereco.Text.Trim() != String.Empty
                && !Regex.IsMatch(txtEndereco.Text.Trim(), @"^[^@\s]+@[^@\s]+$"))
            {
                msgErro = msgErro.Equals(String.Empty) ? " - O E-mail Informado é Inválido!" : msgErro + "\\n - O E-mail Informado é Inválido!";
            }
            return msgErro;
        }

        /// <summary>
        /// Colunas só de exibição da grade (tipo, situação e principal).
        /// </summary>
        protected override void PreencherDescricoes(DataRow linha)
        {
            DsPESSOAENDERECOELETRONICO.PESSOAENDERECOELETRONICO_CONSULTARow row = (DsPESSOAENDERECOELETRONICO.PESSOAENDERECOELETRONICO_CONSULTARow)linha;
            row.NMTIPO = ddlTipo.SelectedItem.Text;
            row.DSSITUACAO = rbSituacao.SelectedValue == "1" ? "ATIVO" : "INATIVO";
            row.DSPRINCIPAL = rbPrincipal.SelectedValue == "1" ? "SIM" : "NÃO";
        }

        #endregion
    }
}
