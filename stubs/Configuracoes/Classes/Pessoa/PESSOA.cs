// Stand-in (substituto) for the maker's Configuracoes library, class
// Configuracoes.Classes.Pessoa.PESSOA: reads a person with its natural (PESSOAFISICA) and legal
// (PESSOAJURIDICA) person columns into DsPESSOA.Pessoa.
using System.Configuration;
using Utils.Classes;
using static Utils.Classes.READ;

namespace Configuracoes.Classes.Pessoa
{
    public class PESSOA
    {
        private const string Campos =
            "P.IDPESSOA, P.NOMEPESSOA, P.IDEMPRESA, P.IDUSUARIOREGISTRO, P.ORIGEMCADASTRO, P.NATUREZA, "
          + "CASE WHEN P.NATUREZA = 1 THEN 'PF' ELSE 'PJ' END AS NATUREZADESCR, "
          + "PF.DATANASCIMENTO, PF.SEXO, PF.NOMEMAE, PF.NOMEPAI, PF.RGNUMERO, PF.RGUF, PF.RGORGAO, PF.CPF, "
          + "PJ.NOMEFANTASIA, PJ.CNPJ, PJ.IESTADUAL, PJ.IMUNICIPAL";

        #region Métodos

        /// <summary>
        /// Pessoas (físicas e jurídicas) pelos filtros dados; filtro nulo ou vazio é ignorado. Nomes,
        /// CPF e CNPJ por "contém"; os demais por igualdade. Ordenadas pelo nome.
        /// </summary>
        public DsPESSOA.PessoaDataTable GetPessoaGenerico(string idPessoa, string nomePessoa, string natureza, string cpf, string cnpj,
                                                           string nomeFantasia, string rgNumero, string nomeMae, string idEmpresa,
                                                           string origemCadastro, string idUsuarioRegistro)
        {
            CamposPesq2 myCampoPesq = new CamposPesq2(11);
            Campo(myCampoPesq, 0, "P.IDPESSOA", DomTipoCampo.decimalCampo, DomTipoPesq.igualA, idPessoa);
            Campo(myCampoPesq, 1, "P.NOMEPESSOA", DomTipoCampo.stringCampo, DomTipoPesq.contem, nomePessoa);
            Campo(myCampoPesq, 2, "P.NATUREZA", DomTipoCampo.decimalCampo, DomTipoPesq.igualA, natureza);
            Campo(myCampoPesq, 3, "PF.CPF", DomTipoCampo.stringCampo, DomTipoPesq.contem, cpf);
            Campo(myCampoPesq, 4, "PJ.CNPJ", DomTipoCampo.stringCampo, DomTipoPesq.contem, cnpj);
            Campo(myCampoPesq, 5, "PJ.NOMEFANTASIA", DomTipoCampo.stringCampo, DomTipoPesq.contem, nomeFantasia);
            Campo(myCampoPesq, 6, "PF.RGNUMERO", DomTipoCampo.stringCampo, DomTipoPesq.igualA, rgNumero);
            Campo(myCampoPesq, 7, "PF.NOMEMAE", DomTipoCampo.stringCampo, DomTipoPesq.contem, nomeMae);
            Campo(myCampoPesq, 8, "P.IDEMPRESA", DomTipoCampo.decimalCampo, DomTipoPesq.igualA, idEmpresa);
            Campo(myCampoPesq, 9, "P.ORIGEMCADASTRO", DomTipoCampo.decimalCampo, DomTipoPesq.igualA, origemCadastro);
            Campo(myCampoPesq, 10, "P.IDUSUARIOREGISTRO", DomTipoCampo.decimalCampo, DomTipoPesq.igualA, idUsuarioRegistro);

            DsPESSOA.PessoaDataTable myTable = new DsPESSOA.PessoaDataTable();
            READ.Pesquisar(myTable,
                           "PESSOA P LEFT JOIN PESSOAFISICA PF ON P.IDPESSOA = PF.IDPESSOA LEFT JOIN PESSOAJURIDICA PJ ON P.IDPESSOA = PJ.IDPESSOA",
                           myCampoPesq, Campos, "P.NOMEPESSOA", null,
                           ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString);
            return myTable;
        }

        /// <summary>
        /// A pessoa jurídica de id dado (vazia se a pessoa não existe ou não é jurídica).
        /// </summary>
        public DsPESSOA.PessoaDataTable GetPessoaJuridicaByIdPessoa(string idPessoa)
        {
            CamposPesq2 myCampoPesq = new CamposPesq2(1);
            Campo(myCampoPesq, 0, "P.IDPESSOA", DomTipoCampo.decimalCampo, DomTipoPesq.igualA, idPessoa);

            DsPESSOA.PessoaDataTable myTable = new DsPESSOA.PessoaDataTable();
            READ.Pesquisar(myTable,
                           "PESSOA P INNER JOIN PESSOAJURIDICA PJ ON P.IDPESSOA = PJ.IDPESSOA LEFT JOIN PESSOAFISICA PF ON P.IDPESSOA = PF.IDPESSOA",
                           myCampoPesq, Campos, "P.NOMEPESSOA", null,
                           ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString);
            return myTable;
        }

        #endregion

        private static void Campo(CamposPesq2 campos, int i, string nomeCampo, DomTipoCampo tipoCampo, DomTipoPesq tipoPesquisa, string valor)
        {
            campos.ListaCampos[i].NomeCampo = nomeCampo;
            campos.ListaCampos[i].NomeParametro = nomeCampo.Substring(nomeCampo.IndexOf('.') + 1).ToLowerInvariant();
            campos.ListaCampos[i].TipoCampo = tipoCampo;
            campos.ListaCampos[i].TipoPesquisa = tipoPesquisa;
            campos.ListaCampos[i].ValorPesquisa = valor;
        }
    }
}
