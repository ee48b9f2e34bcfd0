/*
 * Picks a daily animation file and tip title from the current weekday, once, when the view model
 * is built.
 */
using System;

namespace MediaGrabber.ViewModels
{
    public class HomeViewModel : BaseViewModel
    {
        public HomeViewModel()
        {
            var day = DateTime.Now;

            // DayOfWeek runs from Sunday 0 to Saturday 6, so files are covid1 to covid7 while
            // titles use indexes 0 to 6; a Wednesday gives covid4.json and "Regularly sanitize.".
            LottieJson = $"covid{(int)day.DayOfWeek + 1}.json";
            PopupTitle = _titles[(int)day.DayOfWeek];
        }

        /// <summary>
        /// Seven entries, one per weekday; field initializers run before the constructor body, so
        /// this array is filled before it is indexed.
        /// </summary>
        string[] _titles = new string[] { "Stay home, Stay Safe.", "Keep social distancing measures.", "Wash your hands with soap.", "Regularly sanitize.", "Sanitize your phone.", "Wear a mask.", "Check your temperature." };

        private string _lottieJson;
        public string LottieJson
        {
            get => _lottieJson;
            set
            {
                _lottieJson = value;
                OnPropertyChanged(nameof(LottieJson));
            }
        }

        private string _popupTitle;
        public string PopupTitle
        {
            get => _popupTitle;
            set
            {
                _popupTitle = value;
                OnPropertyChanged(nameof(PopupTitle));
            }
        }
    }
}
