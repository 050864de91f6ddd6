// CybeVan.Core.Exceptions is imported by Core/ScriptEngine/EngineComponent.cs; no type of the tree lives in it, so it is declared here empty.
namespace CybeVan.Core.Exceptions
{
}
