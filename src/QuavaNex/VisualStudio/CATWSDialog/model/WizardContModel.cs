// Base of the WPF wizard page models: property change notification and the default page hooks.
using System.ComponentModel;

namespace QuavaNex.VisualStudio.CATWSDialog.model
{
    /// <summary>
    /// Page model with the IWizardCont hooks: every step is allowed, Finish only on the last page
    /// unless IsFinishable says otherwise.
    /// </summary>
    public class WizardContModel : IWizardCont, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Raises PropertyChanged for the named property.</summary>
        protected void OnPropertyChanged(string name)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(name));
        }

        public virtual bool OnActivate()
        {
            return true;
        }

        public virtual bool OnPrevious()
        {
            return true;
        }

        public virtual bool OnNext()
        {
            return true;
        }

        public virtual bool OnCancel()
        {
            return true;
        }

        public virtual bool OnFinish()
        {
            return true;
        }

        public virtual bool IsFinishable()
        {
            return false;
        }

        public virtual bool IsValid()
        {
            return true;
        }
    }
}
