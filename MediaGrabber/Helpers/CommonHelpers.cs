/*
 * Exposes one static helper that plays a click-style haptic tap and ignores any failure, including
 * devices without haptic support.
 */
using System;
using Xamarin.Essentials;

namespace MediaGrabber.Helpers
{
    public class CommonHelpers
    {
        public static void HapticFeedback()
        {
            try
            {
                Xamarin.Essentials.HapticFeedback.Perform(HapticFeedbackType.Click);
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                // Feature not supported on device
            }
            catch (Exception ex)
            {
                // Other error has occurred.
            }
        }
    }
}
