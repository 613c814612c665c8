// A framework: a workspace folder that holds an IdentityCard, modules or data.
using System;
using System.IO;
using System.Linq;

namespace QuavaNex.VisualStudio.CATWSViewBase.Model
{
    /// <summary>
    /// Framework object; its modules and data are its sub-folders (see <see cref="CatModule.IsAModule"/>
    /// and <see cref="CatData.IsAData"/>).
    /// </summary>
    public class CatFramework : CatWsViewObject
    {
        protected CatFramework(string path, string name, CatWsViewObject parent)
            : base(Path.Combine(path, name), name, parent)
        {
        }

        /// <summary>
        /// Names of the module folders of the framework, sorted.
        /// </summary>
        public void GetListOfModules(out string[] modules, out int count)
        {
            modules = SubFolderNames(FullPath, CatModule.IsAModule);
            count = modules.Length;
        }

        /// <summary>
        /// Names of the data folders of the framework at frameworkPath, sorted.
        /// </summary>
        public static void GetListOfData(string frameworkPath, out string[] data, out int count)
        {
            data = SubFolderNames(frameworkPath, CatData.IsAData);
            count = data.Length;
        }

        /// <summary>
        /// A framework is a folder holding an IdentityCard folder, a module or a data folder.
        /// </summary>
        public static bool IsAFramework(string path)
        {
            if (!Directory.Exists(path))
                return false;
            return Directory.Exists(Path.Combine(path, "IdentityCard"))
                   || Directory.GetDirectories(path).Any(d => CatModule.IsAModule(d) || CatData.IsAData(Path.GetFileName(d)));
        }

        private static string[] SubFolderNames(string path, Func<string, bool> filter)
        {
            if (!Directory.Exists(path))
                return new string[0];
            return Directory.GetDirectories(path).Select(Path.GetFileName).Where(filter)
                            .OrderBy(n => n, StringComparer.OrdinalIgnoreCase).ToArray();
        }
    }
}
