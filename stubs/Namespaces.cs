// Stand-in for three libraries the game's scripts import (`using EasyFramework;`, `using Extensions;`,
// `using FSLocal;`) without using anything from them: only the namespaces need to exist.
namespace EasyFramework { internal static class Namespace { } }
namespace Extensions { internal static class Namespace { } }
namespace FSLocal { internal static class Namespace { } }
