// Namespaces that files import without using any type from them; a marker type makes each one
// exist.

namespace Assets.Scripts.Audio
{
    static class NamespaceMarker { }
}

namespace Assets.Scripts.Command_and_Conquer
{
    static class NamespaceMarker { }
}

namespace Assets.Scripts.Exceptions
{
    static class NamespaceMarker { }
}

namespace Assets.Scripts.Managers
{
    static class NamespaceMarker { }
}

namespace Assets.Scripts.UI.Popups
{
    static class NamespaceMarker { }
}

namespace Assets.Scripts.Utilities.Attributes
{
    static class NamespaceMarker { }
}

namespace NordeVex.Sceptre
{
    static class NamespaceMarker { }
}

namespace Utilities.Extensions
{
    static class NamespaceMarker { }
}
