/*
 * Builds the intro carousel data as an ordered list of slides, each with a title, a Lottie
 * animation file name and an optional description or loop flag. Android gets four slides, three
 * source slides plus an analytics notice. Other platforms get two: a video-partition slide that
 * loops and the same notice. OpenWebCommand opens the web site.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace MediaGrabber.ViewModels
{
    public class IntroViewModel : BaseViewModel
    {
        public IntroViewModel()
        {
            Title = "Media Grabber";
            OpenWebCommand = new Command(async () => await Xamarin.Essentials.Browser.OpenAsync("https://www.garvotia.example"));

            List<LottieListClass> items = null;
            // Any platform other than Android takes the else branch.
            if (Device.RuntimePlatform == Device.Android)
                items = new List<LottieListClass>
                {
                    new LottieListClass ("Instagram, IGTV, Reels", "lottieinstagram.json"),
                    new LottieListClass ("Facebook", "lottiefacebook.json"),
                    new LottieListClass ("Twitter", "lottietwitter.json"),
                    new LottieListClass ("Share with Friends", "lottieanalytics.json", "Media Grab collects anonymous information such as crash, usage and error reports. This data cannot be traced back to your or your device."),
                };
            else
                items = new List<LottieListClass>
                {
                    new LottieListClass ("Partition Your Videos", "lottietiktok.json", true),
                    new LottieListClass ("Share with Friends", "lottieanalytics.json", "Media Grab collects anonymous information such as crash, usage and error reports. This data cannot be traced back to your or your device."),
                };


            // Wrapped in an ObservableCollection so the bound view sees the slides in list order.
            LottieList = new ObservableCollection<LottieListClass>(items);
        }

        public ICommand OpenWebCommand { get; }




        private ObservableCollection<LottieListClass> _lottieList;
        public ObservableCollection<LottieListClass> LottieList
        {
            get => _lottieList;
            set
            {
                _lottieList = value;
                OnPropertyChanged(nameof(LottieList));
            }
        }
    }

    /// <summary>
    /// Slide model; Description can only be set by the three-string constructor and Loop only by
    /// the bool constructor. Each slide therefore has at most one of them, and Loop defaults to
    /// false.
    /// </summary>
    public class LottieListClass
    {
        public String Description { get; }

        public LottieListClass(string title, string lottiName)
        {
            Title = title;
            LottiName = lottiName;
        }
        public LottieListClass(string title, string lottiName, string description) : this(title, lottiName)
        {
            Description = description;
        }
        public LottieListClass(string title, string lottiName, bool loop) : this(title, lottiName)
        {
            Loop = loop;
        }

        public string Title { get; set; }
        public string LottiName { get; set; }
        public bool Loop { get; set; }

    }
}
