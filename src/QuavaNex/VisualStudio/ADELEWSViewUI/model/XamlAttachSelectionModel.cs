/*
 * Selection states and object kinds used by the attach selection tree.
 */
using System.Windows;

namespace QuavaNex.VisualStudio.ADELEWSViewUI.model
{
    public enum SelectionType
    {
        none,
        partial,
        full
    }

    public enum AttachObjType
    {
        unknown,
        framework,
        module,
        data
    }
}
