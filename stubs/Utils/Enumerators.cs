// Stand-in (substituto) for the maker's Utils library: Utils.Enumerators is only imported
// (using Utils.Enumerators;) and nothing of it is used, so an empty declaration meets the using.
namespace Utils.Enumerators { }
