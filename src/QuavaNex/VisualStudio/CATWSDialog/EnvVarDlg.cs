// Extra environment variables the user set for the workspaces, appended to each workspace environment.
using System;
using System.IO;
using System.Text;

namespace QuavaNex.VisualStudio.CATWSDialog
{
    /// <summary>
    /// The user's extra variables are the NAME=VALUE lines of %APPDATA%\QuavaNex\EnvVar.txt.
    /// </summary>
    public static class EnvVarDlg
    {
        /// <summary>
        /// Returns the extra NAME=VALUE lines, each starting on a new line, so they can be appended
        /// to a SET listing; "" when none are configured.
        /// </summary>
        public static string CompleteVarList()
        {
            var file = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "QuavaNex"), "EnvVar.txt");
            if (!File.Exists(file))
                return "";
            var list = new StringBuilder();
            foreach (var line in File.ReadAllLines(file))
            {
                var variable = line.Trim();
                if (variable.IndexOf('=') > 0)
                    list.Append(Environment.NewLine).Append(variable);
            }
            return list.ToString();
        }
    }
}
