// Stand-in for Xamarin.Forms, the host and renderer of the app: pages, views and their bindings as plain
// objects that the phone's terminal (stubs/Phone) shows and drives. Xaml.cs loads the pages' XAML into them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public class BindableProperty
    {
        public string PropertyName { get; private set; }
        public object DefaultValue { get; private set; }

        /// <summary>
        /// Only the name and default are kept. Xamarin.Forms also uses returnType to check values
        /// and throws when the default does not match it, which this stub never does.
        /// </summary>
        public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null) =>
            new BindableProperty { PropertyName = propertyName, DefaultValue = defaultValue };
    }

    public class Binding
    {
        public string Path { get; set; }
        public IValueConverter Converter { get; set; }
    }

    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public class BindableObject : INotifyPropertyChanged
    {
        readonly Dictionary<BindableProperty, object> values = new();
        internal readonly List<(PropertyInfo Target, Binding Binding)> Bindings = new();
        readonly List<(INotifyPropertyChanged Source, PropertyChangedEventHandler Handler)> listening = new();
        object bindingContext;

        public event PropertyChangedEventHandler PropertyChanged;

        public object BindingContext
        {
            get => bindingContext ?? (this as Element)?.Parent?.BindingContext;
            set { bindingContext = value; ApplyBindings(); }
        }

        public object GetValue(BindableProperty property) => values.TryGetValue(property, out var value) ? value : property.DefaultValue;

        public void SetValue(BindableProperty property, object value)
        {
            // PropertyChanged is raised on every call here, even for an equal value, where
            // Xamarin.Forms raises it only when the value changes.
            values[property] = value;
            OnPropertyChanged(property.PropertyName);
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        // Sets each bound property from the binding context, again whenever the context says that its source changed.
        internal void ApplyBindings()
        {
            foreach (var (source, handler) in listening) source.PropertyChanged -= handler;
            listening.Clear();
            var context = BindingContext;
            foreach (var (target, binding) in Bindings)
            {
                void Update()
                {
                    // Path is read as a single property name. Dotted paths and indexers, which
                    // Xamarin.Forms follows, find no property here and give null.
                    var value = string.IsNullOrEmpty(binding.Path) || binding.Path == "." ? context : context?.GetType().GetProperty(binding.Path)?.GetValue(context);
                    if (binding.Converter != null) value = binding.Converter.Convert(value, target.PropertyType, null, CultureInfo.CurrentCulture);
                    // Values only flow from context to target: ConvertBack is never called, and a
                    // changed target never reaches the source, unlike a TwoWay binding in
                    // Xamarin.Forms.
                    target.SetValue(this, Xaml.XamlLoader.Convert(value, target.PropertyType));
                }
                Update();
                if (context is INotifyPropertyChanged notifier)
                {
                    PropertyChangedEventHandler handler = (s, e) => { if (e.PropertyName == binding.Path) Update(); };
                    notifier.PropertyChanged += handler;
                    listening.Add((notifier, handler));
                }
            }
            if (this is Element element)
                foreach (var child in element.Items) child.ApplyBindings();
        }
    }

    public class Element : BindableObject
    {
        internal readonly Dictionary<string, object> Names = new();
        public Element Parent { get; set; }
        public string StyleId { get; set; }
        public ResourceDictionary Resources { get; set; }
        public List<Element> Items { get; } = new();

        public IEnumerable<Element> Descendants() => Items.SelectMany(child => new[] { child }.Concat(child.Descendants()));
    }

    public static class NameScopeExtensions
    {
        public static T FindByName<T>(this Element element, string name) => element.Names.TryGetValue(name, out var found) ? (T)found : default;
    }

    public class VisualElement : Element
    {
        public bool IsVisible { get; set; } = true;
    }

    public class View : VisualElement { }
    public class ContentView : View { }
    public class Frame : ContentView { }
    public class ScrollView : View { }
    public class StackLayout : View { }
    public class Grid : View { }
    public class TabBar : Element { }
    public class FormattedString : Element { }
    public class Style { }
    public class Setter { }
    public class ResourceDictionary : Dictionary<string, object> { }

    public class Label : View
    {
        public string Text { get; set; }
    }

    public class Span : Element
    {
        public string Text { get; set; }
    }

    public class Image : View
    {
        public ImageSource Source { get; set; }
    }

    public class ImageSource
    {
        public string File { get; private set; }
        public static ImageSource FromFile(string file) => new ImageSource { File = file };
    }

    public class Button : View
    {
        public string Text { get; set; }
        public ICommand Command { get; set; }
        public object CommandParameter { get; set; }
        public event EventHandler Clicked;

        public void SendClicked()
        {
            Clicked?.Invoke(this, EventArgs.Empty);
            if (Command?.CanExecute(CommandParameter) == true) Command.Execute(CommandParameter);
        }
    }

    public class TapGestureRecognizer : Element
    {
        public ICommand Command { get; set; }
        public object CommandParameter { get; set; }
        public event EventHandler Tapped;

        public void SendTapped()
        {
            Tapped?.Invoke(this, EventArgs.Empty);
            if (Command?.CanExecute(CommandParameter) == true) Command.Execute(CommandParameter);
        }
    }

    public class FocusEventArgs : EventArgs
    {
        public FocusEventArgs(VisualElement visualElement, bool isFocused) { VisualElement = visualElement; IsFocused = isFocused; }
        public VisualElement VisualElement { get; }
        public bool IsFocused { get; }
    }

    public class Entry : View
    {
        public string Text { get; set; }
        public event EventHandler<FocusEventArgs> Focused;

        public bool Focus()
        {
            Focused?.Invoke(this, new FocusEventArgs(this, true));
            return true;
        }
    }

    public class CarouselView : View
    {
        IEnumerable itemsSource;
        public DataTemplate ItemTemplate { get; set; }

        // Makes a view for each item through the template, or the template that a selector picks for it.
        public IEnumerable ItemsSource
        {
            get => itemsSource;
            set
            {
                itemsSource = value;
                Items.Clear();
                foreach (var item in value ?? new object[0])
                {
                    var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
                    var view = (Element)template.CreateContent();
                    view.Parent = this;
                    Items.Add(view);
                    view.BindingContext = item;
                }
            }
        }
    }

    public class DataTemplate
    {
        readonly Func<object> create;

        public DataTemplate() { }
        public DataTemplate(Type type) : this(() => Activator.CreateInstance(type)) { }
        public DataTemplate(Func<object> loadTemplate) => create = loadTemplate;

        public object CreateContent() => create();
    }

    public abstract class DataTemplateSelector : DataTemplate
    {
        public DataTemplate SelectTemplate(object item, BindableObject container) => OnSelectTemplate(item, container);
        protected abstract DataTemplate OnSelectTemplate(object item, BindableObject container);
    }

    public class WebNavigatingEventArgs : EventArgs
    {
        public WebNavigatingEventArgs(string url) => Url = url;
        public string Url { get; }
        public bool Cancel { get; set; }
    }

    public class WebNavigatedEventArgs : EventArgs
    {
        public WebNavigatedEventArgs(string url) => Url = url;
        public string Url { get; }
    }

    public class WebViewSource
    {
        public static implicit operator WebViewSource(string url) => new UrlWebViewSource { Url = url };
    }

    public class UrlWebViewSource : WebViewSource
    {
        public string Url { get; set; }
    }

    // Loads its source over HTTP, following redirects itself; it runs no JavaScript.
    public class WebView : View
    {
        WebViewSource source;
        public event EventHandler<WebNavigatingEventArgs> Navigating;
        public event EventHandler<WebNavigatedEventArgs> Navigated;

        public WebViewSource Source
        {
            get => source;
            set
            {
                source = value;
                if (value is UrlWebViewSource web && !string.IsNullOrEmpty(web.Url)) Load(web.Url);
            }
        }

        /// <summary>
        /// Always gives null; Xamarin.Forms runs the script in the loaded page and gives its
        /// result.
        /// </summary>
        public Task<string> EvaluateJavaScriptAsync(string script) => Task.FromResult<string>(null);

        async void Load(string url)
        {
            using var client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
            try
            {
                while (true)
                {
                    var navigating = new WebNavigatingEventArgs(url);
                    Navigating?.Invoke(this, navigating);
                    if (navigating.Cancel) return;
                    using var response = await client.GetAsync(url);
                    if (response.Headers.Location == null) break;
                    url = new Uri(new Uri(url), response.Headers.Location).ToString();
                }
            }
            catch (HttpRequestException) { }
            // A failed request still raises Navigated with the last URL tried. These args carry no
            // result to tell failure from success, as Xamarin.Forms' WebNavigatedEventArgs.Result
            // does.
            Navigated?.Invoke(this, new WebNavigatedEventArgs(url));
        }
    }

    public class Page : VisualElement
    {
        public string Title { get; set; }
        public virtual INavigation Navigation => Shell.Current?.Navigation;

        protected virtual void OnAppearing() { }
        protected virtual void OnDisappearing() { }
        public void SendAppearing() => OnAppearing();
        public void SendDisappearing() => OnDisappearing();
    }

    public class ContentPage : Page { }

    public interface INavigation
    {
        IReadOnlyList<Page> ModalStack { get; }
        Task PushModalAsync(Page page);
        Task<Page> PopModalAsync();
    }

    public class ShellContent : Element
    {
        public string Title { get; set; }
        public DataTemplate ContentTemplate { get; set; }
        public Page Page { get; internal set; }
    }

    // The app's tab bar: a tab's page is made when the tab is first shown.
    public class Shell : Page
    {
        readonly NavigationProxy navigation = new();

        public static Shell Current => Application.Current?.MainPage as Shell;
        public override INavigation Navigation => navigation;
        public Page CurrentPage { get; private set; }
        public IEnumerable<ShellContent> Tabs => Descendants().OfType<ShellContent>();

        /// <summary>
        /// Ignored here; in Xamarin.Forms it shows or hides the navigation bar of that page.
        /// </summary>
        public static void SetNavBarIsVisible(BindableObject obj, bool value) { }

        public void ShowTab(ShellContent tab)
        {
            CurrentPage?.SendDisappearing();
            CurrentPage = tab.Page ??= (Page)tab.ContentTemplate.CreateContent();
            CurrentPage.SendAppearing();
        }
    }

    public class Application : Element
    {
        static SynchronizationContext mainThread;

        public Application()
        {
            Current = this;
            mainThread = SynchronizationContext.Current;
        }

        public static Application Current { get; set; }
        public Page MainPage { get; set; }

        internal static void BeginInvokeOnMainThread(Action action)
        {
            // With no SynchronizationContext when the application was made, the action runs at
            // once on the caller's thread; Xamarin.Forms always queues it for the UI thread.
            if (mainThread == null) action();
            else mainThread.Post(_ => action(), null);
        }
    }

    public static class Device
    {
        public const string iOS = "iOS";
        public const string Android = "Android";
        /// <summary>
        /// Fixed to Android whatever the host; Xamarin.Forms reports the platform it runs on.
        /// </summary>
        public static string RuntimePlatform => Android;
        public static void BeginInvokeOnMainThread(Action action) => Application.BeginInvokeOnMainThread(action);
    }

    public struct Color
    {
        /// <summary>
        /// Both keep the struct's default value, so they are equal here, unlike the distinct named
        /// colors of Xamarin.Forms.
        /// </summary>
        public static readonly Color Green, White;
    }

    public class Command : ICommand
    {
        readonly Action<object> execute;

        public Command(Action execute) : this(_ => execute()) { }
        public Command(Action<object> execute) => this.execute = execute;

        public event EventHandler CanExecuteChanged;
        public bool CanExecute(object parameter) => true;
        public void Execute(object parameter) => execute(parameter);
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class DependencyAttribute : Attribute
    {
        public DependencyAttribute(Type implementorType) => Implementor = implementorType;
        public Type Implementor { get; }
    }

    // Finds the implementations registered with [assembly: Dependency(...)], one instance each.
    public static class DependencyService
    {
        static readonly Dictionary<Type, object> instances = new();

        public static T Get<T>() where T : class
        {
            var type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetCustomAttributes<DependencyAttribute>())
                .Select(d => d.Implementor).FirstOrDefault(typeof(T).IsAssignableFrom);
            if (type == null) return null;
            lock (instances)
                return (T)(instances.TryGetValue(type, out var instance) ? instance : instances[type] = Activator.CreateInstance(type));
        }
    }
}

namespace Xamarin.Forms.Internals
{
    public class NavigationProxy : INavigation
    {
        readonly List<Page> modals = new();

        public IReadOnlyList<Page> ModalStack => modals;

        public Task PushModalAsync(Page page)
        {
            modals.Add(page);
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task<Page> PopModalAsync()
        {
            var page = modals.Last();
            modals.Remove(page);
            page.SendDisappearing();
            return Task.FromResult(page);
        }
    }
}
