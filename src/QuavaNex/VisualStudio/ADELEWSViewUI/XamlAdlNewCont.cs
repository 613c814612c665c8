/*
 * A wizard panel that shows one WizardPage view at a time in panel1 and moves between pages with
 * Previous and Next buttons. Pages are queued with AddWizardPage and shown only once StartDialog
 * runs; ClearTabList empties the queue for reuse. Moving forward first asks the current page's
 * model through OnNext and stays put when it answers false, while moving back only notifies it
 * through OnPrevious. Each page that becomes visible gets OnActivate, and a disabled button is
 * also dimmed to half opacity.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using QuavaNex.VisualStudio.CATWSDialog.model;

namespace  QuavaNex.VisualStudio.ADELEWSViewUI
{

    public partial class XamlAdlNewCont : DockPanel
    {
        /// <summary>
        /// Pages in display order; CurTab indexes into this list and null pages are never added.
        /// </summary>
        protected readonly System.Collections.Generic.List<WizardPage> TabList = new System.Collections.Generic.List<WizardPage>();
        /// <summary>
        /// Index of the page on screen; -1 means no dialog has started, so both click handlers skip
        /// their page switching.
        /// </summary>
        protected int CurTab = -1;


        public XamlAdlNewCont()
        {
            InitializeComponent();
            PreviousBtn.IsEnabled = false;
            PreviousBtn.Opacity = 0.5;
        }
      

        /// <summary>
        /// A null page is silently ignored rather than added.
        /// </summary>
        public void AddWizardPage(WizardPage wizardContainer)
        {
            if (wizardContainer != null)
            {
                TabList.Add(wizardContainer);
            }
        }

        /// <summary>
        /// Only resets the list and index; the view in panel1 and the button states stay as they
        /// are until StartDialog runs again.
        /// </summary>
        public void ClearTabList()
        {
            TabList.Clear();
            CurTab = -1;
        }

        /// <summary>
        /// With no pages this returns before touching the panel or buttons; otherwise it always
        /// restarts at page 0.
        /// </summary>
        public void StartDialog()
        {
            if (TabList.Count < 1)
                return;
            CurTab = 0;
            WizardPage curWiz = TabList[CurTab];
            panel1.Children.Clear();
            panel1.Children.Add(curWiz.view);

            if (curWiz != null)
                curWiz.model.OnActivate();
            PreviousBtn.IsEnabled = false;
            PreviousBtn.Opacity = 0.5;
            // A restarted wizard may have left Next disabled on its last page or both hidden.
            NextBtn.IsEnabled = true;
            NextBtn.Opacity = 1;
            NextBtn.Visibility = Visibility.Visible;
            PreviousBtn.Visibility = Visibility.Visible;

            NextBtn.Focus();

            // With a single page there is nowhere to move, so both buttons are hidden rather than
            // just disabled.
            if (TabList.Count == 1)
            {
                NextBtn.Visibility = Visibility.Hidden;
                PreviousBtn.Visibility = Visibility.Hidden;
            }
        }


        /// <summary>
        /// Valid only when a page before the current one exists, i.e. CurTab between 1 and Count-1.
        /// </summary>
        private void PreviousBtn_Click(object sender, RoutedEventArgs e)
        {
            if (TabList != null && CurTab < TabList.Count && CurTab > 0)
            {
                WizardPage curWiz = TabList[CurTab];
                if (curWiz == null)
                    return;

                curWiz.model.OnPrevious();
                panel1.Children.Clear();
                CurTab--;
                curWiz = TabList[CurTab];
                panel1.Children.Add(curWiz.view);
                panel1.UpdateLayout();
                // Back on the first page, so there is nothing further to go back to.
                if (CurTab == 0)
                {
                    PreviousBtn.IsEnabled  = false;
                    PreviousBtn.Opacity    = 0.5;
                }
                if (curWiz != null)
                    curWiz.model.OnActivate();

               
            }
            // Runs even when the guard fails; e.g. with three pages, going back from index 2 to 1
            // re-enables Next that was disabled on the last page.
            NextBtn.IsEnabled = true;
            NextBtn.Opacity = 1;
            NextBtn.Focus();
        }


        /// <summary>
        /// Valid only when a later page exists, i.e. CurTab between 0 and Count-2, so the last page
        /// and the unstarted state do nothing here.
        /// </summary>
        private void NextBtn_Click(object sender, RoutedEventArgs e)
        {
            if (TabList != null && CurTab < TabList.Count-1 && CurTab >= 0)
            {
                WizardPage curWiz = TabList[CurTab];
                if (curWiz == null)
                    return;
                // A false answer keeps the current page and also skips re-enabling Previous below.
                if (!curWiz.model.OnNext())
                    return;

                panel1.Children.Clear();
                CurTab++;
                curWiz = TabList[CurTab];
                panel1.Children.Add(curWiz.view);
                panel1.UpdateLayout();

                if (curWiz != null)
                {
                    curWiz.model.OnActivate();

                    // Example: with three pages, arriving at index 2 disables Next.
                    if (CurTab == TabList.Count - 1)
                    {
                        NextBtn.IsEnabled = false;
                        NextBtn.Opacity = 0.5;
                    }
                }
            }
            PreviousBtn.IsEnabled = true;
            PreviousBtn.Opacity = 1;
        }
    }
}
