// The framework's namespaces that files import (`using Telretor.Tools;` ...) and that hold no
// type yet: a namespace exists in C# only through a type, so each holds one empty placeholder.
namespace Telretor.Tools { internal static class Namespace { } }
namespace Telretor.Collections { internal static class Namespace { } }
namespace Telretor.Systems { internal static class Namespace { } }
namespace Telretor.Models { internal static class Namespace { } }
namespace Telretor.Entities.Shortcuts { internal static class Namespace { } }
namespace Telretor.Entities.Attributes { internal static class Namespace { } }
namespace Telretor.Utils { internal static class Namespace { } }
namespace Telretor.Utilities.Files { internal static class Namespace { } }
