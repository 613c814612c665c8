// Identifiers of the host commands carried by the CatEventManager events.
namespace QuavaNex.VisualStudio.CATWSInterop
{
    /// <summary>
    /// Host command identifiers. Names given to one command by its sender and by its listeners
    /// have the same value.
    /// </summary>
    public enum CATCommands
    {
        CmdSynchronize = 1,
        CMDWORKSPACESTRUCTURE_V1 = 2,
        CmdOpenEnv = 3,
        CmdUpdateTree = 4,
        CatCommandRefreshTree = 5,
        CatCmdDskVisibleWorkbench = 6,

        // The environment changed: a workspace was entered.
        CmdDriveChanged = 10,
        EditOpenADLWS = CmdDriveChanged,
        ECMD_CATWsEnter = CmdDriveChanged,
        EditCloseADLWS = 11,
        ECMD_CATWsExit = 12,

        CWS_DecCs2 = 20,
        CWS_DecCs3 = 21,
        CATCmdId_Save = 30,
        CATCmdId_SaveAs = 31
    }
}
