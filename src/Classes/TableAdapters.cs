// Os DataSets tipados do Visual Studio trazem, junto, um namespace ...TableAdapters; aqui os DataSets
// são gerados pelo xsd do Mono, que não os gera. Nada deles é usado: só os usings os nomeiam.
namespace RedeVendaPos.DsPOSAGENTETIPOTableAdapters { }

namespace RedeVendaPos.DsPOSREGIAOTableAdapters { }

namespace RedeVendaPos.Classes.PosBoleto.DsPOSBOLETOTableAdapters { }
