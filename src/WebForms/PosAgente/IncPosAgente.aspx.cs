using System;
using System.Text.RegularExpressions;
using System.Web.UI;
using Utils.Classes;
using RedeVendaPos.Library.MasterPages;
using Configuracoes.Classes.Pessoa;

namespace RedeVendaPos.WebForms.PosAgente
{
    /// <summary>
    /// Entrada da inclusão de agente: pede o C.P.F. ou C.N.P.J. e a natureza, confere os dígitos e
    /// procura a pessoa com esse documento. Existindo, o cadastro abre com os dados dela (IdPessoa);
    /// senão, abre vazio com o documento já preenchido (CPFCNPJ).
    /// </summary>
    public partial class IncPosAgente : ConsultaBase
    {
        public const string PaginaCadastroPF = "/WebForms/PosAgente/CadPosAgente.aspx";
        public const string PaginaCadastroPJ = "/WebForms/PosAgente/CadPosAgentePJ.aspx";
        public const string PaginaConsulta = "/WebForms/PosAgente/ConsPosAgente.aspx";

        #region Eventos

        protected void Page_Load(object sender, EventArgs e)
        {
            ((Cadastro)Master).Titulo = "Incluir Agente";
            if (!IsPostBack)
            {
                ScriptManager.GetCurrent(Page).SetFocus(txtCPFCNPJ);
            }
        }

        protected void btnContinuar_Click(object sender, EventArgs e)
        {
            string url = null;
            try
            {
                bool fisica = rbNatureza.SelectedValue != "2";
                string documento = Regex.Replace(txtCPFCNPJ.Text, "[^0-9]", "");

                // Documento vazio ou com dígitos verificadores errados: fica na página
                if (fisica && !Validacoes.ValidarCPF(documento))
                {
                    Utilitarios.Alerta(txtCPFCNPJ, " - O C.P.F. Informado é Inválido!");
                    return;
                }
                if (!fisica && !Validacoes.ValidarCnpj(documento))
                {
                    Utilitarios.Alerta(txtCPFCNPJ, " - O C.N.P.J. Informado é Inválido!");
                    return;
                }

                string pagina = fisica ? PaginaCadastroPF : PaginaCadastroPJ;
                string idPessoa = PesquisarPessoa(documento, fisica);

                // Pessoa já cadastrada: o cadastro traz os dados dela; senão, só o documento
                if (idPessoa != null)
                    url = Utilitarios.Redirecionar(pagina, AcoesPagina.Incluir, "IdPessoa", idPessoa);
                else
                    url = Utilitarios.Redirecionar(pagina, AcoesPagina.Incluir, "CPFCNPJ", documento);
            }
            catch (Exception ex)
            {
                Utilitarios.Alerta(txtCPFCNPJ, Utilitarios.MensagemErro(ex));
            }

            if (url != null)
                Response.Redirect(url);
        }

        protected void btnFechar_Click(object sender, EventArgs e)
        {
            Response.Redirect(Utilitarios.Redirecionar(PaginaConsulta, AcoesPagina.Consultar, null));
        }

        #endregion

        #region Métodos

        /// <summary>
        /// Id da pessoa da natureza dada cujo documento (só os dígitos) é o informado, ou null.
        /// </summary>
        private string PesquisarPessoa(string documento, bool fisica)
        {
            DsPESSOA.PessoaDataTable pessoaDT = new PESSOA().GetPessoaGenerico(null, null, fisica ? "1" : "2",
                                                                               fisica ? documento : null, fisica ? null : documento,
                                                                               null, null, null, null, null, null);

            // O filtro do documento é por "contém": confere o documento inteiro
            foreach (DsPESSOA.PessoaRow pessoa in pessoaDT)
            {
                string doc = fisica ? (pessoa.IsCPFNull() ? null : pessoa.CPF) : (pessoa.IsCNPJNull() ? null : pessoa.CNPJ);
                if (Regex.Replace(doc ?? "", "[^0-9]", "") == documento)
                    return pessoa.IDPESSOA.ToString();
            }
            return null;
        }

        #endregion
    }
}
