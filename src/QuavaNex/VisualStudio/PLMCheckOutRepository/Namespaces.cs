// Namespace of the check-out repository services that a view file imports and that holds nothing used here.
namespace QuavaNex.VisualStudio.PLMCheckOutRepository.Services
{
}
