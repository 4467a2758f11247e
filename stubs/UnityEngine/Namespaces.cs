// Stand-in for Unity's engine: namespaces src/ names but uses nothing from. Not Unity; see README.
namespace UnityEngine.Networking { internal static class Empty { } }
namespace UnityEngine.Assertions { internal static class Empty { } }
namespace UnityEngine.Playables { internal static class Empty { } }
