/*
 * Base for view models that tells bound views about changes through PropertyChanged. Title is its
 * one shared property, and every set raises the event, even when the value is unchanged.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MediaGrabber.ViewModels
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        string title = string.Empty;
        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                OnPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so Title's setter reports
        /// "Title".
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
