// Namespace of the host interop that a view file imports and that holds nothing used here.
namespace QuavaNex.VisualStudio.CATWSInterop.CATIA
{
}
