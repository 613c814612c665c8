// The licence check of the source-control view.
namespace QuavaNex.VisualStudio.CATSCMBase
{
    /// <summary>
    /// Licence checks.
    /// </summary>
    public static class CatLicenseManager
    {
        /// <summary>
        /// True only for a holder of an internal licence. The check stays in force: there is no
        /// licence server here and no key, so the answer is false.
        /// </summary>
        public static bool IsInternal()
        {
            return false;
        }
    }
}
