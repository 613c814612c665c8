// Review tags added to source files.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace QuavaNex.VisualStudio.CATSCMBase
{
    /// <summary>
    /// Adds review tags: a comment line at the end of a file saying who reviewed it, how and when.
    /// </summary>
    public static class CatNavig
    {
        /// <summary>Tags each file as quickly reviewed.</summary>
        public static void QuickReview(List<string> paths)
        {
            AddReviewTag(paths, "QuickReview");
        }

        /// <summary>Tags each file as fully reviewed.</summary>
        public static void FullReview(List<string> paths)
        {
            AddReviewTag(paths, "FullReview");
        }

        /// <summary>
        /// Appends "&lt;comment&gt; &lt;tag&gt; &lt;user&gt; &lt;date&gt;" on a line of its own at the end
        /// of each existing file; the comment is "#" for makefiles and scripts, "//" otherwise.
        /// </summary>
        private static void AddReviewTag(IEnumerable<string> paths, string tag)
        {
            string date = DateTime.Now.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);
            foreach (string path in paths)
            {
                if (!File.Exists(path))
                    continue;
                string comment = IsHashCommented(path) ? "#" : "//";
                string line = comment + " " + tag + " " + Environment.UserName + " " + date + Environment.NewLine;
                string content = File.ReadAllText(path);
                if (content.Length > 0 && !content.EndsWith("\n", StringComparison.Ordinal))
                    line = Environment.NewLine + line;
                File.AppendAllText(path, line);
            }
        }

        private static bool IsHashCommented(string path)
        {
            string extension = Path.GetExtension(path).ToLowerInvariant();
            return extension == ".mk" || extension == ".sh" || extension == ".py" || extension == ".pl";
        }
    }
}
