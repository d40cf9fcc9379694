// Stand-in for the app's Android head project: the phone that hosts CompressPDF. It gives Xamarin.Forms
// its platform services, runs all of the app's work on one main thread, sends pages Appearing and
// Disappearing as they come on screen and leave it, prints the screen as text, shows alerts and prompts,
// and takes the user's commands and answers as lines.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using CompressPDF.Controls;
using CompressPDF.Services.Device;
using CompressPDF.ViewModels.Base;
using MarcTron.Plugin;
using Plugin.Permissions;
using Rg.Plugins.Popup.Services;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace CompressPDF.Host
{
    public class Phone : IPlatformServices, ISystemResourcesProvider
    {
        private const string Commands = "commands: show, tap N, tab N, network on|off, sleep, resume, quit";

        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private readonly List<object> _dialogs = new List<object>();
        private readonly List<object> _tappables = new List<object>();
        private Thread _mainThread;
        private Page _shownTab;

        /// <summary>
        /// Puts the phone's device service in place once in the process, before App's static
        /// constructor builds the Locator.
        /// </summary>
        static Phone()
        {
            Locator.Instance.Register<IDeviceService, StatusBar>();
        }

        public App App { get; private set; }
        public TabbedPage Tabs { get; private set; }
        public string AppDataDirectory { get; private set; }

        /// <summary>
        /// A new phone, with a new data folder, that starts the app and prints its first screen.
        /// </summary>
        public static Phone Start()
        {
            var phone = new Phone();
            phone._mainThread = new Thread(phone.Loop) { IsBackground = true, Name = "main" };
            phone._mainThread.Start();
            phone.Invoke(() =>
            {
                phone.Boot();
                return phone.Print();
            }).Wait();
            return phone;
        }

        /// <summary>
        /// The line answers the shown alert or prompt, else it is a command; then the screen is printed.
        /// </summary>
        public Task<string> Enter(string line)
        {
            _queue.Add(() =>
            {
                if (_dialogs.Count > 0)
                    Answer(line.Trim());
                else
                    Command(line.Trim());
            });
            return Invoke(Print);
        }

        public Task<string> Screen() => Invoke(Render);

        public Task<T> Invoke<T>(Func<T> func)
        {
            var result = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            _queue.Add(() =>
            {
                try
                {
                    result.SetResult(func());
                }
                catch (Exception exception)
                {
                    result.SetException(exception);
                }
            });
            return result.Task;
        }

        private void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new MainThreadContext(_queue));
            foreach (var action in _queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                }
                catch (Exception exception)
                {
                    Console.WriteLine($"[app error] {exception}");
                }
            }
        }

        private void Boot()
        {
            var assembly = typeof(Phone).Assembly;
            AppDataDirectory = Directory.CreateTempSubdirectory("CompressPDF-").FullName;
            Xamarin.Essentials.Platform.Init(assembly.GetCustomAttribute<AssemblyProductAttribute>().Product,
                assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "PackageName").Value,
                AppDataDirectory);
            CrossMTAdmob.Current = new MTAdmobImplementation();
            CrossPermissions.Current = new PermissionsImplementation();

            Device.PlatformServices = this;
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(this);
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) => Show(alert));
            MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName, (page, prompt) => Show(prompt));

            App = new App();
            var navigation = (NavigationPage) App.MainPage;
            Tabs = (TabbedPage) navigation.CurrentPage;
            foreach (var page in new Page[] { navigation, Tabs }.Concat(Tabs.Children))
                ((IVisualElementController) page).IsPlatformEnabled = true;
            Tabs.CurrentPageChanged += (sender, args) => ShowTab();

            App.SendStart();
            navigation.SendAppearing();
            _shownTab = Tabs.CurrentPage;
        }

        private void ShowTab()
        {
            _shownTab?.SendDisappearing();
            _shownTab = Tabs.CurrentPage;
            _shownTab.SendAppearing();
        }

        private void Show(object dialog)
        {
            if (Application.Current != App)
                return;

            _queue.Add(() =>
            {
                _dialogs.Add(dialog);
                if (_dialogs.Count == 1)
                    Console.WriteLine(DialogText());
            });
        }

        private string DialogText()
        {
            if (_dialogs[0] is AlertArguments alert)
            {
                var buttons = new[] { alert.Accept, alert.Cancel }.Where(b => b != null);
                return $"** {alert.Title ?? "Alert"} **\n{alert.Message}\nanswer: {string.Join(" | ", buttons)}";
            }

            var prompt = (PromptArguments) _dialogs[0];
            return $"** {prompt.Title} **\n{prompt.Message}\nanswer: the text, or an empty line to cancel";
        }

        private void Answer(string line)
        {
            if (_dialogs[0] is AlertArguments alert)
            {
                if (string.Equals(line, alert.Accept, StringComparison.OrdinalIgnoreCase))
                    alert.SetResult(true);
                else if (line.Length == 0 || string.Equals(line, alert.Cancel, StringComparison.OrdinalIgnoreCase))
                    alert.SetResult(false);
                else
                    return;
            }
            else
            {
                ((PromptArguments) _dialogs[0]).SetResult(line.Length == 0 ? null : line);
            }

            _dialogs.RemoveAt(0);
        }

        private void Command(string line)
        {
            var words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            var argument = words.Length > 1 ? words[1].Trim() : "";
            int.TryParse(argument, out var number);
            switch (words.FirstOrDefault())
            {
                case "show":
                    break;
                case "tap" when number >= 1 && number <= _tappables.Count:
                    Tap(_tappables[number - 1]);
                    break;
                case "tab" when number >= 1 && number <= Tabs.Children.Count:
                    Tabs.CurrentPage = Tabs.Children[number - 1];
                    break;
                case "network" when argument == "on" || argument == "off":
                    Xamarin.Essentials.Platform.SetNetworkAccess(argument == "on"
                        ? Xamarin.Essentials.NetworkAccess.Internet
                        : Xamarin.Essentials.NetworkAccess.None);
                    break;
                case "sleep":
                    App.SendSleep();
                    break;
                case "resume":
                    App.SendResume();
                    break;
                default:
                    Console.WriteLine(Commands);
                    break;
            }
        }

        private static void Tap(object target)
        {
            switch (target)
            {
                case ToolbarItem item:
                    ((IMenuItemController) item).Activate();
                    break;
                case IButtonController button:
                    button.SendClicked();
                    break;
                case FloatingActionButtonView button:
                    button.Command?.Execute(null);
                    break;
                case View row:
                    foreach (var tap in row.GestureRecognizers.OfType<TapGestureRecognizer>())
                        tap.SendTapped(row);
                    break;
            }
        }

        private string Print()
        {
            var screen = Render();
            Console.Write(screen);
            return screen;
        }

        /// <summary>
        /// The top popup if any, else the bar's title, the tabs and the shown tab's toolbar and content;
        /// then the alert or prompt that waits for an answer. Each tappable is numbered for "tap N".
        /// </summary>
        private string Render()
        {
            _tappables.Clear();
            var lines = new List<string>();
            var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
            if (popup != null)
            {
                lines.Add("-- popup --");
                lines.AddRange(Lines(popup.Content));
            }
            else
            {
                lines.Add($"== {Tabs.Title} ==");
                lines.Add("tabs: " + string.Join("  ", Tabs.Children.Select(p => p == Tabs.CurrentPage ? $"<{p.Title}>" : p.Title)));
                lines.AddRange(Tabs.CurrentPage.ToolbarItems.Select(item => Tappable(item, () => item.Text)).ToList());
                lines.AddRange(Lines(((ContentPage) Tabs.CurrentPage).Content));
            }

            if (_dialogs.Count > 0)
                lines.Add(DialogText());
            return string.Join("\n", lines) + "\n";
        }

        private string Tappable(object target, Func<string> text)
        {
            _tappables.Add(target);
            return $"[{_tappables.Count}] {text()}";
        }

        private IEnumerable<string> Lines(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return new string[0];

            switch (element)
            {
                case Label label when string.IsNullOrEmpty(label.FontFamily) && !string.IsNullOrWhiteSpace(label.Text):
                    return new[] { Regex.Replace(Regex.Replace(label.Text, "<[^>]+>", " "), @"\s+", " ").Trim() };
                case SfButton button when button.Content != null:
                    return new[] { Tappable(button, () => string.Join(" ", Lines(button.Content))) };
                case Button button:
                    return new[] { Tappable(button, () => button.Text) };
                case ImageButton button:
                    return new[] { Tappable(button, () => "ImageButton") };
                case FloatingActionButtonView button:
                    return new[] { Tappable(button, () => button.ImageName) };
                case SfListView list:
                    return list.Children.Select(row => Tappable(row, () => string.Join("  ", Lines(row)))).ToList();
                case StackLayout stack when stack.Orientation == StackOrientation.Horizontal:
                    var line = string.Join(" ", stack.Children.SelectMany(Lines));
                    return line.Length > 0 ? new[] { line } : new string[0];
                default:
                    return ((IElementController) element).LogicalChildren.SelectMany(Lines).ToList();
            }
        }

        public bool IsInvokeRequired => Thread.CurrentThread != _mainThread;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Always Light, whereas Android reports the device's current light or dark mode, so
        /// theme-dependent values resolve to Light here unless the app sets UserAppTheme.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => _queue.Add(action);

        public async void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            do
            {
                await Task.Delay(interval).ConfigureAwait(false);
            } while (await Invoke(callback));
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro:
                    return 10;
                case NamedSize.Small:
                    return 14;
                case NamedSize.Medium:
                    return 17;
                case NamedSize.Large:
                    return 22;
                default:
                    return 14;
            }
        }

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        /// <summary>
        /// Empty, whereas the Android provider fills the dictionary with the Device.Styles entries
        /// such as the title, body and caption styles, so lookups of those keys find nothing here.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();

        // What nothing on this phone asks for.
        public Ticker CreateTicker() => throw new NotSupportedException();

        /// <summary>
        /// Both hash methods throw NotSupportedException here, whereas Android's platform services
        /// return a hash string of the input.
        /// </summary>
        public string GetHash(string input) => throw new NotSupportedException();

        public string GetMD5Hash(string input) => throw new NotSupportedException();

        public Color GetNamedColor(string name) => throw new NotSupportedException();

        /// <summary>
        /// Throws, whereas Android downloads the address, so an image from a UriImageSource gets no
        /// stream here.
        /// </summary>
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();

        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        /// <summary>
        /// Throws, whereas Android starts an activity to open the address, so Device.OpenUri fails
        /// here.
        /// </summary>
        public void OpenUriAction(Uri uri) => throw new NotSupportedException();

        public void QuitApplication() => throw new NotSupportedException();

        /// <summary>
        /// Throws instead of measuring the native view as Android does, so any request for a view's
        /// native size fails here.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            throw new NotSupportedException();

        private class MainThreadContext : SynchronizationContext
        {
            private readonly BlockingCollection<Action> _queue;

            public MainThreadContext(BlockingCollection<Action> queue)
            {
                _queue = queue;
            }

            public override void Post(SendOrPostCallback callback, object state) => _queue.Add(() => callback(state));

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
