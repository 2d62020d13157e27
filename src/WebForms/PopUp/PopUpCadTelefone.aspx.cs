using System;
using System.Data;
using System.Globalization;
using System.Web.UI.WebControls;
using Configuracoes.Classes.Pessoa;
using Configuracoes.Classes.PessoaEndereco;
using Configuracoes.Classes.PessoaTelefone;
using Utils.Classes;

namespace RedeVendaPos.WebForms.PopUp
{
    /// <summary>
    /// Popup de telefone da pessoa: inclui (acao=2) ou altera (acao=3, IdPessoaTelefone) uma linha da
    /// tabela da sessão "pessoaTelefone" da página que o abriu. O telefone pode apontar um dos
    /// endereços em edição (sessão "pessoaEndereco"), inclusive um ainda não gravado (chave negativa,
    /// que o Salvar da página troca pela gravada). Nada vai ao banco daqui.
    /// </summary>
    public partial class PopUpCadTelefone : PopUpBase
    {
        public PopUpCadTelefone() : base("pessoaTelefone", "IdPessoaTelefone", "Telefone não encontrado!") { }

        protected override Button BotaoSalvar { get { return btnSalvar; } }

        private DsPESSOAENDERECO.PESSOAENDERECO_CONSULTADataTable pessoaEndereco
        {
            get { return (DsPESSOAENDERECO.PESSOAENDERECO_CONSULTADataTable)Session["pessoaEndereco"]; }
        }

        #region Métodos

        protected override DataTable NovaTabela()
        {
            return new DsPESSOATELEFONE.PESSOATELEFONE_CONSULTADataTable();
        }

        protected override void PreencherListas()
        {
            ddlTipo.Items.Clear();
            ddlTipo.Items.AddRange(Dominio.GetDominio(Dominio.Dominios.TipoTelefone));
            PreencherEndereco();
        }

        /// <summary>
        /// Colunas só de exibição da grade (endereço, tipo, situação e principal).
        /// </summary>
        protected override void PreencherDescricoes(DataRow linha)
        {
            DsPESSOATELEFONE.PESSOATELEFONE_CONSULTARow row = (DsPESSOATELEFONE.PESSOATELEFONE_CONSULTARow)linha;
            row.NMTIPO = ddlTipo.SelectedItem.Text;
            row.DSSITUACAO = rbSituacao.SelectedValue == "1" ? "ATIVO" : "INATIVO";
            row.DSPRINCIPAL = rbPrincipal.SelectedValue == "1" ? "SIM" : "NÃO";

            DsPESSOAENDERECO.PESSOAENDERECO_CONSULTARow endereco = null;
            if (!row.IsIDPESSOAENDERECONull() && pessoaEndereco != null)
                endereco = pessoaEndereco.FindByIDPESSOAIDPESSOAENDERECO(row.IDPESSOA, row.IDPESSOAENDERECO);

            if (endereco == null)
                row.SetDSENDERECONull();
            else
                row.DSENDERECO = DescricaoEndereco(endereco);
        }

        /// <summary>
        /// Endereços da pessoa em edição (não excluídos); o primeiro item, vazio, é "nenhum".
        /// </summary>
        private void PreencherEndereco()
        {
            ddlEndereco.Items.Clear();
            ddlEndereco.Items.Add(new ListItem("", ""));

            if (pessoaEndereco == null)
                return;

            foreach (DsPESSOAENDERECO.PESSOAENDERECO_CONSULTARow endereco in pessoaEndereco.Rows)
            {
                if (endereco.RowState == DataRowState.Deleted)
                    continue;

                string texto = DescricaoEndereco(endereco);
                if (!endereco.IsNMMUNICIPIONull())
                    texto += " - " + endereco.NMMUNICIPIO;

                ddlEndereco.Items.Add(new ListItem(texto, endereco.IDPESSOAENDERECO.ToString(CultureInfo.InvariantCulture)));
            }
        }

        /// <summary>
        /// "Logradouro, número", como a consulta dos telefones monta DSENDERECO.
        /// </summary>
        private static string DescricaoEndereco(DsPESSOAENDERECO.PESSOAENDERECO_CONSULTARow endereco)
        {
            string texto = endereco.IsLOGRADOURONull() ? "" : endereco.LOGRADOURO;
            if (!endereco.IsNUMERONull())
                texto += ", " + endereco.NUMERO;
            return texto;
        }

        #endregion
    }
}
