// Namespaces of the source-control base that the view's files import and that hold nothing used here.
namespace QuavaNex.VisualStudio.CATSCMBase.Model
{
}

namespace QuavaNex.VisualStudio.CATSCMBase.Non_Nls.Common.Paths
{
}

namespace QuavaNex.VisualStudio.CATSCMBase.SCMIDs.Application
{
}
