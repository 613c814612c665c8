// The CATWSViewBase.Commands namespace: imported by the workspace model (AdlModule.cs); it holds no type.
namespace QuavaNex.VisualStudio.CATWSViewBase.Commands
{
}
