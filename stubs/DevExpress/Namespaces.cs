// Stand-in (substituto) for DevExpress: empty declarations of the DevExpress namespaces the first
// commit imports with `using` but from which it uses nothing, so those usings compile.
namespace DevExpress.Data { }
namespace DevExpress.Data.Filtering { }
namespace DevExpress.Data.Helpers { }
namespace DevExpress.Utils { }
namespace DevExpress.Web.Rendering { }
