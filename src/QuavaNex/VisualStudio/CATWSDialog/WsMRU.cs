// The recently opened workspaces, kept between sessions in an XML file of the user's application data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace QuavaNex.VisualStudio.CATWSDialog
{
    /// <summary>
    /// Recently-used workspaces, most recent first, read from and saved to
    /// %APPDATA%\QuavaNex\WsMRU.xml.
    /// </summary>
    public class WsMRU
    {
        private static WsMRU _instance;
        private static readonly XmlSerializer Serializer =
            new XmlSerializer(typeof(List<WsOpenInfo>), new XmlRootAttribute("WsMRU"));

        private WsMRU()
        {
            ScmWsRU = Load();
        }

        /// <summary>The list, read from the file the first time it is asked for.</summary>
        public static WsMRU Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new WsMRU();
                return _instance;
            }
        }

        /// <summary>The workspace that was opened or created last.</summary>
        public static WsOpenInfo CurrentWorkspaceInfo { get; set; }

        /// <summary>The recently-used workspaces of source control, most recent first.</summary>
        public List<WsOpenInfo> ScmWsRU { get; set; }

        /// <summary>Writes the list to the file.</summary>
        public void Save()
        {
            var file = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (var writer = new StreamWriter(file))
                Serializer.Serialize(writer, ScmWsRU ?? new List<WsOpenInfo>());
        }

        private static string FilePath
        {
            get
            {
                return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "QuavaNex"), "WsMRU.xml");
            }
        }

        private static List<WsOpenInfo> Load()
        {
            var file = FilePath;
            if (!File.Exists(file))
                return new List<WsOpenInfo>();
            try
            {
                using (var reader = new StreamReader(file))
                    return (List<WsOpenInfo>)Serializer.Deserialize(reader) ?? new List<WsOpenInfo>();
            }
            catch (InvalidOperationException)
            {
                // An unreadable file starts an empty list, which the next Save replaces.
                return new List<WsOpenInfo>();
            }
        }
    }
}
