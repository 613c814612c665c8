/*
 * Defines a separate flag set whose four members use bits zero to three, so any combination is
 * below 16.
 */
namespace QuavaNex.VisualStudio.SCM.ADELEWSVUI
{
    [System.Flags]
    public enum SCMCSNodeCtxMenu
    {
        cs_ch_cs = 1,
        cs_set_cs = 2,
        cs_close_cs = 4,
        file_check_in = 8
    }
}
