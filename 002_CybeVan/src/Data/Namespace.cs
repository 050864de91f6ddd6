// CybeVan.Data is imported by Core/ARMonoBehaviour.cs; no type of the tree lives in it, so it is declared here empty.
namespace CybeVan.Data
{
}
