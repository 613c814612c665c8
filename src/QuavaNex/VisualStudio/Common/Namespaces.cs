// Namespaces of the common services that the view's files import and that hold nothing used here.
namespace QuavaNex.VisualStudio.Common.Package.DialogMessage
{
}

namespace QuavaNex.VisualStudio.Common.Task
{
}

namespace QuavaNex.VisualStudio.Common.Registry
{
}

namespace QuavaNex.VisualStudio.Common.Notifications
{
}
