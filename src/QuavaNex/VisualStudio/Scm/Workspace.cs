// A source-control workspace as the IDE's workspace UI shows it.
namespace QuavaNex.VisualStudio.Scm.Business.Model
{
    /// <summary>
    /// A workspace, by its folder.
    /// </summary>
    public class Workspace
    {
        /// <param name="path">folder of the workspace</param>
        public Workspace(string path)
        {
            Path = path;
        }

        /// <summary>Folder of the workspace.</summary>
        public string Path { get; private set; }

        /// <summary>True when the user holds an internal licence.</summary>
        public bool IsInternal { get; set; }
    }
}
