// Stand-in (substituto) for the maker's Lib library: the module only imports the namespace
// (using Lib;) and uses nothing from it, so an empty declaration meets those usings.
namespace Lib { }
