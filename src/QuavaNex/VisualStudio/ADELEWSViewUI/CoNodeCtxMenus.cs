/*
 * Defines a set of bit flags where each member is a distinct power of two, so several can be
 * combined in one value and tested with bitwise AND.
 */
namespace QuavaNex.VisualStudio.ADELEWSViewUI
{
    [System.Flags]
    public enum CoNodeCtxMenus
    {
        AdlCheckout = 1,
        AdlUnCheckout = 2,
        AdlMkPriv = 4,
        AdlRemovePriv = 8,
        AdlForceco = 16,
        AdlRestore = 32,
        AdlMkElem = 64,
        AdlMkData = 128,
        AdlCi = 256,
        EndOfLine = 512,
        Explore = 1024,
        DeleteFile = 2048,
        Compare = 4096,
        FilterMsg = 8192,
        FilterTypes = 16384,
        AdlForget = 32768,
        AdlMoveFrom = 65536,
        AdlLocalDiff = 131072,
        AdlMoveTo = 262144,
        UnRm = 524288,
        /// <summary>
        /// Bits 20 to 24 (values 1048576 to 16777216) are unassigned, so these two flags sit apart
        /// from the lower run.
        /// </summary>
        QuickReview = 33554432,
        FullReview = 67108864
    }
}
