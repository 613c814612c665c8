// The status bar text of the source-control view.
using System;

namespace QuavaNex.VisualStudio.CATSCMBase
{
    /// <summary>
    /// Status text and progress that the host shows in its status bar; the host listens to
    /// <see cref="StatusChanged"/>.
    /// </summary>
    public static class CatInfoDlgManager
    {
        private static readonly CatStatusBar Bar = new CatStatusBar();
        private static string _text = "";

        /// <summary>Raised when the text or the progress changes.</summary>
        public static event EventHandler StatusChanged;

        /// <summary>The status text shown.</summary>
        public static string Text
        {
            get { return _text; }
        }

        /// <summary>The progress part of the status bar.</summary>
        public static CatStatusBar StatusBar
        {
            get { return Bar; }
        }

        /// <summary>Shows a text in the status bar.</summary>
        public static void UpdateStatusBar(string text)
        {
            _text = text ?? "";
            OnStatusChanged();
        }

        /// <summary>Empties the status text.</summary>
        public static void ClearStatusBar()
        {
            _text = "";
            OnStatusChanged();
        }

        internal static void OnStatusChanged()
        {
            EventHandler handler = StatusChanged;
            if (handler != null)
                handler(null, EventArgs.Empty);
        }
    }
}
