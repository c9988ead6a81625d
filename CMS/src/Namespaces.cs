// Namespaces that pages import (user_edit, collect_list, collect_readylist, del_Picutre_NoPic,
// xs/_Test) while using nothing from them yet; each needs one type to exist.
namespace CMS.Business.xn.comm
{
    internal static class NamespaceDoc { }
}

namespace CMS.Common
{
    internal static class NamespaceDoc { }
}

namespace Novel.Business.xn
{
    internal static class NamespaceDoc { }
}

namespace Novel.Collection
{
    internal static class NamespaceDoc { }
}
