// What is remembered of an opened workspace (name, tool level, image, solution, options), also edited when declaring one.
using System;
using System.ComponentModel;
using System.IO;

namespace QuavaNex.VisualStudio.CATWSDialog
{
    /// <summary>
    /// Workspace opening information, kept in the recently-used list. The indexer gives the error
    /// message of a field (null when the field is correct).
    /// </summary>
    public class WsOpenInfo : INotifyPropertyChanged, IDataErrorInfo
    {
        private string _name = "";
        private string _level = "";
        private string _imageName = "";
        private string _solutionPath = "";
        private bool _disableRt;
        private bool _mode32;
        private string _startProgram = "";
        private string _parentName = "";
        private string _tree = "";
        private string _location = "";

        public event PropertyChangedEventHandler PropertyChanged;

        public WsOpenInfo()
        {
        }

        public WsOpenInfo(string name, string level, string imageName, string solutionPath, bool disableRt, bool mode32, string startProgram)
        {
            _name = name;
            _level = level;
            _imageName = imageName;
            _solutionPath = solutionPath;
            _disableRt = disableRt;
            _mode32 = mode32;
            _startProgram = startProgram;
        }

        /// <summary>Workspace name.</summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; OnPropertyChanged("Name"); }
        }

        /// <summary>Tool level the workspace is opened with.</summary>
        public string Level
        {
            get { return _level; }
            set { _level = value; OnPropertyChanged("Level"); }
        }

        /// <summary>Image (workspace directory name) to open.</summary>
        public string ImageName
        {
            get { return _imageName; }
            set { _imageName = value; OnPropertyChanged("ImageName"); }
        }

        /// <summary>Solution opened with the workspace, empty for the generated one.</summary>
        public string SolutionPath
        {
            get { return _solutionPath; }
            set { _solutionPath = value; OnPropertyChanged("SolutionPath"); }
        }

        /// <summary>True when the runtime environment is not set up.</summary>
        public bool DisableRt
        {
            get { return _disableRt; }
            set { _disableRt = value; OnPropertyChanged("DisableRt"); }
        }

        /// <summary>True for 32-bit tools.</summary>
        public bool Mode32
        {
            get { return _mode32; }
            set { _mode32 = value; OnPropertyChanged("Mode32"); }
        }

        /// <summary>Program started for debugging.</summary>
        public string StartProgram
        {
            get { return _startProgram; }
            set { _startProgram = value; OnPropertyChanged("StartProgram"); }
        }

        /// <summary>Parent workspace (when declaring a workspace).</summary>
        public string ParentName
        {
            get { return _parentName; }
            set { _parentName = value; OnPropertyChanged("ParentName"); }
        }

        /// <summary>Tree to attach (when declaring a workspace).</summary>
        public string Tree
        {
            get { return _tree; }
            set { _tree = value; OnPropertyChanged("Tree"); }
        }

        /// <summary>Directory of the workspace (when declaring a workspace).</summary>
        public string Location
        {
            get { return _location; }
            set { _location = value; OnPropertyChanged("Location"); }
        }

        /// <summary>No error is reported for the object as a whole.</summary>
        public string Error
        {
            get { return null; }
        }

        /// <summary>Error message for the field, or null when it is correct.</summary>
        public string this[string columnName]
        {
            get
            {
                switch (columnName)
                {
                    case "Name":
                        return string.IsNullOrEmpty(Name) ? "The workspace name is not defined" : null;
                    case "ParentName":
                        return string.IsNullOrEmpty(ParentName) ? "The parent workspace is not defined" : null;
                    case "Location":
                        return IsCorrectLocation(Location) ? null : "The workspace directory is not correct";
                    default:
                        return null;
                }
            }
        }

        /// <summary>A location is correct when the directory or its parent exists.</summary>
        private static bool IsCorrectLocation(string location)
        {
            if (string.IsNullOrEmpty(location))
                return false;
            try
            {
                if (Directory.Exists(location))
                    return true;
                var parent = Path.GetDirectoryName(location);
                return parent == null || Directory.Exists(parent);
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        private void OnPropertyChanged(string name)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(name));
        }
    }
}
