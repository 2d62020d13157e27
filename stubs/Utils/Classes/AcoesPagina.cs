// Stand-in (substituto) for the maker's Utils library: enum AcoesPagina (page action).
// It travels in the query string as acao=<number>; the callers give one action several names,
// and equal names share a value (see CONTRATOS.md).
namespace Utils.Classes
{
    public enum AcoesPagina
    {
        Consultar = 1,

        // Inclusão
        Incluir = 2,
        Inclusao = 2,
        Inserir = 2,

        // Alteração
        Alterar = 3,
        Alteracao = 3,

        // Visualização
        Visualizar = 4,
        Detalhar = 4,

        // Exclusão
        Excluir = 5,
        EXCLUIR = 5,
        exclusao = 5,
        Delete = 5,
        Deletar = 5
    }
}
