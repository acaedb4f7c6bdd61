// Stand-in for the host program's assemblies: namespaces that src/ names in `using` lines without
// taking anything from them. Each holds one empty marker class so that the `using` line compiles.
namespace FTM.Shared.Annotations { public static class NamespaceMarker { } }
namespace FTM.Shared.CommerceFlow { public static class NamespaceMarker { } }
namespace FTM.Shared.Extensions { public static class NamespaceMarker { } }
namespace FTM.Shared.Logging { public static class NamespaceMarker { } }
namespace FTM.Shared.View { public static class NamespaceMarker { } }
namespace MyFamily.Shared.ExpirationHandlers { public static class NamespaceMarker { } }
namespace MyFamily.Shared.Security { public static class NamespaceMarker { } }
namespace Microsoft.Practices.CompositeUI.Utility { public static class NamespaceMarker { } }
namespace FtmFramework { public static class NamespaceMarker { } }
namespace Library { public static class NamespaceMarker { } }
namespace Library.YS { public static class NamespaceMarker { } }
namespace Library.JaltalorCloudService { public static class NamespaceMarker { } }
namespace ProxyServices.SyncManager.v2.Model { public static class NamespaceMarker { } }
namespace SyncProvider.v2.Models { public static class NamespaceMarker { } }
namespace Sync.Shared { public static class NamespaceMarker { } }
namespace Sync.Shared.Services { public static class NamespaceMarker { } }
namespace Sync.Shared.CloudServices { public static class NamespaceMarker { } }
namespace Sync.Shared.Quota { public static class NamespaceMarker { } }
