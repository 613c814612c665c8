// Identifiers of the source-control commands carried by the SCM events.
namespace QuavaNex.VisualStudio.CATWSInterop
{
    /// <summary>
    /// Source-control command identifiers. Names given to one command by its sender and by its
    /// listeners have the same value, so that a listener gets the event whatever name it uses.
    /// </summary>
    public enum AdlCommands
    {
        // Requests (ScmEventManager.RequestScmCommand)
        NewWorkspace = 1,
        OpenWorkspace = 2,
        Synchronize = 3,
        PromoteChs = 4,

        // Whole workspace
        AdlSync = 10,
        CWS_ADLSYNCHRONIZE = AdlSync,
        ADL_COMMAND_SYNCHRO = AdlSync,
        AdlPromote = 11,
        CWS_ADLPROMOTE = AdlPromote,
        ADL_COMMAND_SUBMIT = AdlPromote,
        ADL_COMMAND_SUBMITCS = 12,
        CWS_ADLWSEND = 13,
        CWS_ADLWSCANCEL = 14,
        ADL_PUBLISH = 15,

        // Frameworks, modules and data
        AdlMkfw = 20,
        ADL_CREATE = AdlMkfw,
        AdlMkmod = AdlMkfw,
        AdlMkData = 21,
        AdlAttachProcess = 22,
        ADL_ATTACH = AdlAttachProcess,
        ADL_DETACH = 23,
        ADL_DETACH_UNDER_SCM = 24,
        ADL_DECLARE_WEB_ENABLED = 25,
        ADL_DECLARE_UNDER_WEB = 26,
        ADL_IMPORT = 27,
        ADL_IS_LOCKED = 28,
        ADL_SYNC_MODULE = 29,
        ADL_PROMOTE_MODULE = 30,

        // Elements
        AddClass = 40,
        AdlCheckout = 41,
        ADL_COMMAND_CO = AdlCheckout,
        AdlUnCheckout = 42,
        ADL_COMMAND_UNDO = AdlUnCheckout,
        AdlPrivCheckout = 43,
        ADL_COMMAND_COAS = AdlPrivCheckout,
        AdlPrivUnCheckout = 44,
        AdlCi = 45,
        ADL_COMMAND_CI = AdlCi,
        AdlRemove = 46,
        AdlUnRemove = 47,
        ADL_COMMAND_RESTORE = AdlUnRemove,
        AdlMove = 48,
        ADL_COMMAND_RENAME = AdlMove,
        AdlForget = 49,
        ADL_COMMAND_UMODIF = AdlForget,
        ADL_COMMAND_STUB = 50,
        ADL_COMMAND_OVERRIDE = 51
    }
}
