// The CATWSDialog.ViewBase namespace, imported by the attach selection model; it holds no type.
namespace QuavaNex.VisualStudio.CATWSDialog.ViewBase
{
}
