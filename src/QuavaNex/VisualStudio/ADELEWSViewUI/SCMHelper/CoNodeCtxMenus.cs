/*
 * Flag values for node context-menu actions, one bit each, so several can be combined into one
 * value with OR and tested with AND; bits 0x100000 through 0x1000000 are not assigned here.
 */
using System;

using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATWSInterop;

namespace QuavaNex.VisualStudio.ADELEWSViewUI.SCMHelper
{
    [Flags]
    public enum CoNodeCtxMenus
    {
        AdlCheckout = 0x1,
        AdlUnCheckout = 0x2,
        AdlMkPriv = 0x4,
        AdlRemovePriv = 0x8,
        AdlForceco = 0x10,
        AdlRestore = 0x20,
        AdlMkElem = 0x40,
        AdlMkData = 0x80,
        AdlCi = 0x100,
        EndOfLine = 0x200,
        Explore = 0x400,
        DeleteFile = 0x800,
        Compare = 0x1000,
        FilterMsg = 0x2000,
        FilterTypes = 0x4000,
        AdlForget = 0x8000,
        AdlMoveFrom = 0x10000,
        AdlLocalDiff = 0x20000,
        AdlMoveTo = 0x40000,
        UnRm = 0x80000,
        QuickReview = 0x2000000,
        FullReview = 0x4000000
    }


}
