/*
 * Declares a callback type that passes only the sender and no event arguments.
 */
namespace QuavaNex.VisualStudio.ADELEWSViewUI
{
    public delegate void FilterStatusChangedEventHandler(object sender);
}
