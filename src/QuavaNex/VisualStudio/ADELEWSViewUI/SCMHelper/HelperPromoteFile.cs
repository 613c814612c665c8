/*
 * Shows a file that is ready to promote, labelled with its path followed by its date in brackets.
 */
using System;

namespace QuavaNex.VisualStudio.ADELEWSViewUI.SCMHelper
{
    // Element describing a file that ready to promote
    public class HelperPromoteFile : HelperFile
    {
        String _Date;
        public String Date { get { return _Date; } set { _Date = value; } }

        /// <summary>
        /// Hides HelperFile's label, and a null Date gives "path []".
        /// </summary>
        new public String DisplayName { get { return RelativePath + " [" + Date + "]"; } set { displayName = value; OnPropertyChanged("DisplayName"); } }

        public HelperPromoteFile()
            : base(null)
        { }
    }
}
