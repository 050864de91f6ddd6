// CybeVan.Ui.Base is imported by Core/ARMonoBehaviour.cs and Core/ScriptEngine/EngineComponent.cs; no type of the tree lives in it, so it is declared here empty.
namespace CybeVan.Ui.Base
{
}
