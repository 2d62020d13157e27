// Stand-in (substituto) for the maker's Utils library: enum AcoesPagina (page action).
// It travels in the query string as acao=<number>.
namespace Utils.Classes
{
    public enum AcoesPagina
    {
        Consultar = 1,
        Incluir = 2,
        Alterar = 3,
        Visualizar = 4,
        Excluir = 5
    }
}
