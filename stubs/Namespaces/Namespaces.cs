// Stand-in for namespaces of plug-ins that the code names only in a `using` (libraries not rebuilt): one empty placeholder type each, as a namespace needs a type to exist.
namespace JSON { internal static class NamespaceMarker { } }
namespace EvtaZoNetworking { internal static class NamespaceMarker { } }
namespace GH_ClientObjectives { internal static class NamespaceMarker { } }
namespace GH_RacingClientEvents { internal static class NamespaceMarker { } }
namespace Holoville.HOTween { internal static class NamespaceMarker { } }
namespace Holoville.HOTween.Plugins { internal static class NamespaceMarker { } }
namespace P31RestKit { internal static class NamespaceMarker { } }
