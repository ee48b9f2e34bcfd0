/*
 * Extends WebView with a bindable string Uri property and a single callback slot; InvokeAction
 * forwards string data to the last registered action, and does nothing when no action is set or
 * the data is null.
 */
using System;
using Xamarin.Forms;

namespace MediaGrabber.Controls
{
    public class HybridWebView : WebView
    {
        public static readonly BindableProperty UriProperty =
            BindableProperty.Create("Uri", typeof(string), typeof(HybridWebView), default(string));

        Action<string> action;

        public string Uri
        {
            get { return (string)GetValue(UriProperty); }
            set { SetValue(UriProperty, value); }
        }

        /// <summary>
        /// Replaces any earlier callback, because only one action is held at a time.
        /// </summary>
        public void RegisterAction(Action<string> callback)
        {
            this.action = callback;
        }

        public void Cleanup()
        {
            action = null;
        }

        public void InvokeAction(string data)
        {
            if (this.action == null || data == null)
            {
                return;
            }
            this.action(data);
        }
    }
}
