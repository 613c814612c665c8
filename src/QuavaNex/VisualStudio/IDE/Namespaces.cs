// Namespace of the IDE services that a view file imports and that holds nothing used here.
namespace QuavaNex.VisualStudio.IDE.OutputViewServices
{
}
