/*
 * Lists plain, non-flag states numbered from zero, so a default value is Uncontrolled.
 */
namespace QuavaNex.VisualStudio.ADELEWSViewUI
{
    public enum SourceControlStatus
    {
        Uncontrolled,
        CheckedIn,
        CheckedOut,
        PrivateCheckout,
        Deleted,
        Directory
    }
}
