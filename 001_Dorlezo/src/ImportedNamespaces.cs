// Namespaces that files import without using any type from them; a marker type makes each one
// exist for the assemblies that reference this one.

namespace Dorlezo.Audio
{
    static class NamespaceMarker { }
}

namespace Dorlezo.General
{
    static class NamespaceMarker { }
}

namespace Dorlezo.IDs
{
    static class NamespaceMarker { }
}

namespace Dorlezo.InGameTabs
{
    static class NamespaceMarker { }
}

namespace Dorlezo.Management.Extensions
{
    static class NamespaceMarker { }
}

namespace Dorlezo.Managers.Generation
{
    static class NamespaceMarker { }
}

namespace Dorlezo.Modifications
{
    static class NamespaceMarker { }
}

namespace Dorlezo.Optional
{
    static class NamespaceMarker { }
}

namespace Dorlezo.Sets
{
    static class NamespaceMarker { }
}

namespace Dorlezo.Store
{
    static class NamespaceMarker { }
}

namespace Dorlezo.Upgrades
{
    static class NamespaceMarker { }
}

namespace Dorlezo.WorldObjects
{
    static class NamespaceMarker { }
}
