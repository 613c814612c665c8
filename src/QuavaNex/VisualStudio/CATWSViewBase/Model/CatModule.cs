// A module: a framework folder whose name ends with ".m".
using System;
using System.IO;

namespace QuavaNex.VisualStudio.CATWSViewBase.Model
{
    /// <summary>
    /// Module object.
    /// </summary>
    public class CatModule : CatWsViewObject
    {
        protected CatModule(string path, string name, CatWsViewObject parent)
            : base(Path.Combine(path, name), name, parent)
        {
        }

        /// <summary>
        /// True when the folder name (the last segment of path) ends with ".m".
        /// </summary>
        public static bool IsAModule(string path)
        {
            string name = Path.GetFileName(path.TrimEnd('\\', '/'));
            return name.EndsWith(".m", StringComparison.OrdinalIgnoreCase);
        }
    }
}
