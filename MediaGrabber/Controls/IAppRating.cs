/*
 * Declares a single parameterless RateApp operation for implementations to supply.
 */
namespace MediaGrabber.Controls
{
    public interface IAppRating
    {
        void RateApp();
    }
}
