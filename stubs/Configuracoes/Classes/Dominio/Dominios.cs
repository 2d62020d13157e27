// Stand-in (substituto) for the maker's Configuracoes library, namespace
// Configuracoes.Classes.Dominio: the person domains the callers use. NATUREZA 1 = natural person
// (PF), 2 = legal person (PJ).
namespace Configuracoes.Classes.Dominio
{
    /// <summary>
    /// Natureza da pessoa (coluna PESSOA.NATUREZA).
    /// </summary>
    public enum DomNaturezaPessoa
    {
        Fisica = 1,
        Juridica = 2
    }

    /// <summary>
    /// Aplicação em que a pessoa foi cadastrada (coluna PESSOA.ORIGEMCADASTRO).
    /// </summary>
    public enum DomOrigemCadastroPessoa
    {
        Aplicacao_Vendas = 2
    }
}
