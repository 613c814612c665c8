// The kinds of WPF workspace explorer elements: workspace, framework, module and data.
using QuavaNex.VisualStudio.CATWSViewBase.Model;

namespace QuavaNex.VisualStudio.CATWSViewBase.WsExplorer
{
    /// <summary>
    /// Element of a workspace.
    /// </summary>
    public class WsXWorkspace : WsExploreElement
    {
        public WsXWorkspace(CatWsViewObject ws, WsExploreElement parent)
            : base(ws, parent)
        {
        }
    }

    /// <summary>
    /// Element of a framework.
    /// </summary>
    public class WsXFramework : WsExploreElement
    {
        public WsXFramework(CatWsViewObject fw, WsExploreElement parent)
            : base(fw, parent)
        {
        }
    }

    /// <summary>
    /// Element of a module.
    /// </summary>
    public class WsXModule : WsExploreElement
    {
        public WsXModule(CatWsViewObject module, WsExploreElement parent)
            : base(module, parent)
        {
        }
    }

    /// <summary>
    /// Element of a data folder.
    /// </summary>
    public class WsXData : WsExploreElement
    {
        public WsXData(CatWsViewObject data, WsExploreElement parent)
            : base(data, parent)
        {
        }
    }
}
