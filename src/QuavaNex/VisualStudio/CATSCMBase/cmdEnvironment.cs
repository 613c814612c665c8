// The environments a CatDosCommand can ask to run with.
namespace QuavaNex.VisualStudio.CATSCMBase
{
    /// <summary>
    /// Environment of a command: the source-control tools' one, the workspace execution one, or
    /// all of them.
    /// </summary>
    public enum cmdEnvironment
    {
        SCM,
        SCM_EXECUTION,
        AllEnv
    }
}
