// Namespaces the framework's files import but that hold no class of this tree.
namespace ElnoTor.Utils { }
namespace ElnoTor.Data { }
namespace ElnoTor.Debugger { }
namespace Debugger { }
namespace ElnoTor.VuforiaExtension.ImageTarget { }
namespace ElnoTor.Core.Reflection { }
namespace ElnoTor.Module { }
namespace ElnoTor.Nodes.Param { }
namespace ElnoTor.Output { }
