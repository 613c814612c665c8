// A data folder of a framework: FunctionTests or a CNext folder.
using System;
using System.IO;

namespace QuavaNex.VisualStudio.CATWSViewBase.Model
{
    /// <summary>
    /// Data object.
    /// </summary>
    public class CatData : CatWsViewObject
    {
        protected CatData(string path, string name, CatWsViewObject parent)
            : base(Path.Combine(path, name), name, parent)
        {
        }

        /// <summary>
        /// True for the data folder names: "FunctionTests" and names starting with "CNext".
        /// </summary>
        public static bool IsAData(string name)
        {
            name = Path.GetFileName(name.TrimEnd('\\', '/'));
            return name.Equals("FunctionTests", StringComparison.OrdinalIgnoreCase)
                   || name.StartsWith("CNext", StringComparison.OrdinalIgnoreCase);
        }
    }
}
