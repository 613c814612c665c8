// Image indexes of the workspace tree nodes.
namespace QuavaNex.VisualStudio.CATWSViewBase.Model
{
    /// <summary>
    /// Index of a node image in the workspace tree. Indexes 0 to 3 are the workspace, framework,
    /// module and data outside source control, 4 to 7 the same under source control (the framework
    /// and data nodes use 1/5 and 3/7 directly).
    /// </summary>
    public enum CatImageListType
    {
        HSE_EDIT = 2,
        WS_ADL = 4,
        HSE_ADL = 6
    }
}
