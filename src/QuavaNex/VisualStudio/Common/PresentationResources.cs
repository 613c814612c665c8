// Texts and menu images shared by the source-control view.
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;

namespace QuavaNex.VisualStudio.Common.Package.Resources.Dictionaries
{
    /// <summary>
    /// Texts of menus, commands, status messages and tree nodes, and the images of the menus. The
    /// images are the files of the Resources folder embedded in the assembly.
    /// </summary>
    public static class PresentationResources
    {
        private static Bitmap _empty;
        private static Bitmap _synchronizeList;
        private static Bitmap _promote;
        private static Bitmap _checkout;
        private static Bitmap _wsCheck;
        private static Bitmap _synchro;

        /// <summary>Blank 16x16 image, for menu entries without a picture of their own.</summary>
        public static Bitmap I_PLMEmpty
        {
            get { return _empty ?? (_empty = new Bitmap(16, 16)); }
        }

        /// <summary>Image of the Synchronize menu entry.</summary>
        public static Bitmap SychronizeListHS
        {
            get { return _synchronizeList ?? (_synchronizeList = LoadImage("Synchro.png")); }
        }

        /// <summary>Image of the Promote and Simulate a Promotion entries.</summary>
        public static Bitmap PromoteHS
        {
            get { return _promote ?? (_promote = LoadImage("TurnAhead.png")); }
        }

        /// <summary>Image of the Check Out entries.</summary>
        public static Bitmap Checkout
        {
            get { return _checkout ?? (_checkout = LoadImage("Checkout.png")); }
        }

        /// <summary>Image of the Check Workspace entry.</summary>
        public static Bitmap WSCheck
        {
            get { return _wsCheck ?? (_wsCheck = LoadImage("WSCheck.png")); }
        }

        /// <summary>Image of the Simulate a Synchronization entry.</summary>
        public static Bitmap Synchro
        {
            get { return _synchro ?? (_synchro = LoadImage("Synchro.png")); }
        }

        /// <summary>Check-out menu entry and check-out command.</summary>
        public static string SetAcquisition
        {
            get { return "Check Out"; }
        }

        /// <summary>Menu entry, confirmation title and command that remove a private check-out.</summary>
        public static string RemovePrivateAcquisition
        {
            get { return "Remove Private Check Out"; }
        }

        /// <summary>Menu entry, confirmation title and command that drop the local changes of a file.</summary>
        public static string ForgetLocalChanges
        {
            get { return "Forget Local Changes"; }
        }

        /// <summary>Menu entry that declares an element in source control.</summary>
        public static string DeclareInSCM
        {
            get { return "Declare in SCM"; }
        }

        /// <summary>Command that removes an element from source control.</summary>
        public static string RemoveElement
        {
            get { return "Remove Element"; }
        }

        /// <summary>Command that synchronizes the workspace.</summary>
        public static string SynchronizeWorkspace
        {
            get { return "Synchronize Workspace"; }
        }

        /// <summary>Helper node listing the files not declared in source control.</summary>
        public static string UndeclaredElements
        {
            get { return "Undeclared Elements"; }
        }

        /// <summary>Helper node listing the other problems the check found.</summary>
        public static string OtherErrors
        {
            get { return "Other Errors"; }
        }

        /// <summary>Helper node listing the files writable on disk but not checked out.</summary>
        public static string FileWitableForThePlatformAndNotForSCM
        {
            get { return "Files Writable for the Platform and not for SCM"; }
        }

        /// <summary>Menu entry that simulates a promotion.</summary>
        public static string SimulateAPromotion
        {
            get { return "Simulate a Promotion"; }
        }

        /// <summary>Command that makes a private check-out.</summary>
        public static string SetPrivateAcquisition
        {
            get { return "Private Check Out"; }
        }

        /// <summary>Status text while the workspace is promoted.</summary>
        public static string PromotingWorkspace
        {
            get { return "Promoting workspace..."; }
        }

        /// <summary>Command that moves an element.</summary>
        public static string MoveElement
        {
            get { return "Move Element"; }
        }

        /// <summary>Command that declares a new element.</summary>
        public static string DeclareANewElement
        {
            get { return "Declare a New Element"; }
        }

        /// <summary>Status text while a file is checked in; the file name follows.</summary>
        public static string CheckingIn
        {
            get { return "Checking in "; }
        }

        /// <summary>Status text once the workspace is promoted.</summary>
        public static string WorkspacePromoted
        {
            get { return "Workspace promoted"; }
        }

        /// <summary>Message when a synchronization simulation finds nothing to bring.</summary>
        public static string NothingToSync
        {
            get { return "Nothing to synchronize."; }
        }

        /// <summary>Message when a promotion simulation finds nothing to promote.</summary>
        public static string NothingToPromote
        {
            get { return "Nothing to promote."; }
        }

        /// <summary>Command that lists the source-control types of a folder.</summary>
        public static string ListSCMType
        {
            get { return "List SCM Types"; }
        }

        /// <summary>Status text once a file is checked in.</summary>
        public static string FileCheckedIn
        {
            get { return "File checked in"; }
        }

        /// <summary>Helper node holding the result of the workspace check.</summary>
        public static string CheckedWorkspace
        {
            get { return "Checked Workspace"; }
        }

        /// <summary>Menu entry that checks the workspace.</summary>
        public static string CheckWorkspace
        {
            get { return "Check Workspace"; }
        }

        /// <summary>
        /// An image of the Resources folder, read from the assembly's WPF resources
        /// (&lt;assembly&gt;.g.resources, keys in lower case); the blank image when it is missing.
        /// </summary>
        private static Bitmap LoadImage(string fileName)
        {
            Assembly assembly = typeof(PresentationResources).Assembly;
            string key = ("Resources/" + fileName).ToLowerInvariant();
            using (Stream resources = assembly.GetManifestResourceStream(assembly.GetName().Name + ".g.resources"))
            {
                if (resources == null)
                    return new Bitmap(I_PLMEmpty);
                using (var reader = new ResourceReader(resources))
                {
                    foreach (DictionaryEntry entry in reader)
                    {
                        var image = entry.Value as Stream;
                        if (image == null || !string.Equals((string)entry.Key, key, StringComparison.Ordinal))
                            continue;
                        using (var copy = new MemoryStream())
                        {
                            image.CopyTo(copy);
                            copy.Position = 0;
                            using (Image picture = Image.FromStream(copy))
                                return new Bitmap(picture);
                        }
                    }
                }
            }
            return new Bitmap(I_PLMEmpty);
        }
    }
}
