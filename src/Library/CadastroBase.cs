namespace RedeVendaPos
{
    /// <summary>
    /// Base das páginas de cadastro (inclusão, alteração, visualização); os dados do usuário logado
    /// e da pesquisa vêm de ConsultaBase.
    /// </summary>
    public class CadastroBase : ConsultaBase
    {
    }
}
