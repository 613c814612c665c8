// The workspace: the root folder whose sub-folders are its frameworks.
using System;
using System.IO;
using System.Linq;

namespace QuavaNex.VisualStudio.CATWSViewBase.Model
{
    /// <summary>
    /// Workspace object; FullPath is the workspace folder and Name the workspace name.
    /// </summary>
    public class CatWorkSpace : CatWsViewObject
    {
        protected CatWorkSpace(string path, string name)
            : base(path, name, null)
        {
        }

        /// <summary>
        /// Full paths of the frameworks directly under the workspace folder, sorted by name.
        /// </summary>
        public void GetListOfFrameworks(out string[] frameworks, out int count)
        {
            frameworks = Directory.Exists(FullPath)
                ? Directory.GetDirectories(FullPath).Where(CatFramework.IsAFramework)
                           .OrderBy(Path.GetFileName, StringComparer.OrdinalIgnoreCase).ToArray()
                : new string[0];
            count = frameworks.Length;
        }
    }
}
