/*
 * Creates the App, builds the four pages, and checks their view-model types, that every non-public
 * Element field got set, and what the intro carousel's slides contain.
 */
using System.Reflection;
using MediaGrabber;
using MediaGrabber.ViewModels;
using MediaGrabber.Views;
using Xamarin.Forms;

public class PageTests
{
    [Fact]
    public void Each_page_opens_with_its_named_controls_and_view_model()
    {
        new App();
        var pages = new ContentPage[] { new HomePage(), new EditorPage(), new AboutPage(), new IntroPage() };

        Assert.Equal(new[] { typeof(HomeViewModel), typeof(EditorViewModel), typeof(AboutViewModel), typeof(IntroViewModel) }, pages.Select(p => p.BindingContext.GetType()));
        // Every non-public instance field of Element type must be non-null once the page's
        // constructor has returned.
        foreach (var page in pages)
            Assert.All(page.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance).Where(f => typeof(Element).IsAssignableFrom(f.FieldType)),
                field => Assert.NotNull(field.GetValue(page)));
        var slides = pages[3].FindByName<CarouselView>("carousel").Items;
        // The fourth slide carries an extra third child, a Label showing the fourth Lottie entry's
        // Description.
        Assert.Equal(new[] { 2, 2, 2, 3 }, slides.Select(s => s.Items.Count));
        Assert.Equal(((IntroViewModel)pages[3].BindingContext).LottieList[3].Description, ((Label)slides[3].Items[2]).Text);
    }
}
