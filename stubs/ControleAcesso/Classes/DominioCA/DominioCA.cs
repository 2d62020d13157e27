// Stand-in (substituto) for the maker's ControleAcesso library, namespace
// ControleAcesso.Classes.DominioCA: the functionality codes (per module) that the audit history is
// filtered by.
namespace ControleAcesso.Classes.DominioCA
{
    /// <summary>
    /// Funcionalidades do módulo POS (o código é o que as gravações passam à auditoria).
    /// </summary>
    public enum DomFuncionalidadeModuloPOS
    {
        Transportador = 8,
        PosAgente = 10
    }

    /// <summary>
    /// Funcionalidades do módulo Configurações (cadastro de pessoas).
    /// </summary>
    public enum DomFuncionalidadeModuloCF
    {
        CFPessoaEndereco = 2,
        CFPessoaTelefone = 3,
        CFPessoaEnderecoEletronico = 4
    }
}
