// Stand-in for the phone: starts the shared app as Android starts it through MauiProgram, and is the
// screen and touch of the phone. Every operation runs on the phone's main thread and waits for it.
using CameraScanner.Maui;
using FFImageLoading.Maui;
using MelroRio.Client;
using MelroRio.Client.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Platform;
using Microsoft.Maui.Storage;
using MonkeyCache.FileStore;
using Plugin.FirebasePushNotifications;
using Plugin.FirebasePushNotifications.Model.Queues;
using ZXing.Net.Maui.Controls;

namespace MauiHost;

public sealed partial class Phone
{
    readonly MainLoop _loop;
    readonly TextWriter _log;
    readonly List<string> _opened = [], _shared = [];
    readonly List<Exception> _errors = [];
    readonly List<(AlertArguments Args, TaskCompletionSource<bool> Answer)> _alerts = [];
    HostDevice _device;
    MauiContext _context;
    Window _window;

    /// <summary>The folder where this phone keeps what a device keeps (storage, preferences, cache).</summary>
    public string DataDir { get; }

    /// <summary>Addresses, files and settings screens the app opened, oldest first.</summary>
    public IReadOnlyList<string> Opened { get { lock (_opened) { return [.. _opened]; } } }

    /// <summary>What the app shared, one entry a share sheet.</summary>
    public IReadOnlyList<string> Shared { get { lock (_shared) { return [.. _shared]; } } }

    /// <summary>Exceptions the app left unhandled on the main thread (a phone would have crashed).</summary>
    public IReadOnlyList<Exception> Errors { get { lock (_errors) { return [.. _errors]; } } }

    Phone(string dataDir, TextWriter log)
    {
        DataDir = dataDir ?? Environment.GetEnvironmentVariable("MELRORIO_HOST_DATA")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MauiHost");
        Directory.CreateDirectory(DataDir);
        _log = log ?? TextWriter.Null;
        _loop = new MainLoop(ex =>
        {
            lock (_errors) { _errors.Add(ex); }
            Log($"!! unhandled: {ex}");
        });
    }

    /// <summary>Starts the app on a new phone whose data lives in dataDir (default: env MELRORIO_HOST_DATA,
    /// else the user's local app data). log receives what the phone reports (opened links, shares, crashes).</summary>
    public static Phone Start(string dataDir = null, TextWriter log = null)
    {
        var phone = new Phone(dataDir, log);
        phone.Run(phone.Boot);
        return phone;
    }

    void Boot()
    {
        DispatcherProvider.SetCurrent(_loop);
        _device = new HostDevice(new Store(Path.Combine(DataDir, "device.json")), _loop,
            s => Record(_opened, $"opened: {s}"), s => Record(_shared, $"shared: {s}"));

        var builder = MauiApp
            .CreateBuilder()
            .UseSharedMauiApp()
            .UseFFImageLoading()
            .UseCameraScanner()
            .UseBarcodeReader()
            .UseFirebasePushNotifications(opt =>
            {
                opt.AutoInitEnabled = false;
                opt.QueueFactory = new PersistentQueueFactory();
            });

        builder.ConfigureMauiHandlers(handlers =>
        {
            handlers.AddHandler<Application, ElementStub>();
            handlers.AddHandler<Window, ElementStub>();
            handlers.AddHandler<Page, PageStub>();
        });
        // Registered Essentials become the static facades' implementations when the app is built.
        builder.Services.AddSingleton<IDispatcherProvider>(_loop);
        builder.Services.AddSingleton<ISecureStorage>(new HostSecureStorage(new Store(Path.Combine(DataDir, "secure-storage.json"))));
        builder.Services.AddSingleton<IPreferences>(new HostPreferences(new Store(Path.Combine(DataDir, "preferences.json"))));
        builder.Services.AddSingleton<IConnectivity>(_device);
        builder.Services.AddSingleton<IAppInfo>(_device);
        builder.Services.AddSingleton<IDeviceInfo>(_device);
        builder.Services.AddSingleton<ILauncher>(_device);
        builder.Services.AddSingleton<IShare>(_device);
        builder.Services.AddKeyedSingleton<Func<Page, AlertArguments, Task<bool>>>("Microsoft.Maui.Controls.DisplayAlert", (_, _) => ShowAlert);

        DependencyService.RegisterSingleton<Microsoft.Maui.Controls.Internals.IFontNamedSizeService>(new FontSizes());
        DependencyService.RegisterSingleton<IDeviceId>(_device);
        DependencyService.RegisterSingleton<ILegacySecureStorage>(new HostLegacySecureStorage(new Store(Path.Combine(DataDir, "legacy-secure-storage.json"))));
        DependencyService.RegisterSingleton<IPushNotificationsPermission>(_device);

        Barrel.BaseCacheDir = DataDir;
        MauiApp mauiApp = builder.Build();

        // As Android does: the application gets its handler, creates its window, the window gets its
        // handler and every page shown in it gets one, then the window is created and activated.
        _context = new MauiContext(mauiApp.Services);
        var app = mauiApp.Services.GetRequiredService<IApplication>();
        app.ToHandler(_context);
        _window = (Window)app.CreateWindow(new ActivationState(_context));
        _window.ToHandler(_context);
        _window.DescendantAdded += (_, e) => Attach(e.Element);
        Attach(_window);
        ((IWindow)_window).Created();
        ((IWindow)_window).Activated();
    }

    void Attach(Element element)
    {
        if (element is Page { Handler: null } page) { page.ToHandler(_context); }
        foreach (Element child in ((IElementController)element).LogicalChildren) { Attach(child); }
    }

    Task<bool> ShowAlert(Page page, AlertArguments args)
    {
        var answer = new TaskCompletionSource<bool>();
        Run(() => _alerts.Add((args, answer)));
        return answer.Task;
    }

    void Record(List<string> list, string text)
    {
        lock (list) { list.Add(text); }
        Log(text);
    }

    void Log(string text)
    {
        lock (_log) { _log.WriteLine(text); _log.Flush(); }
    }

    /// <summary>Runs f on the phone's main thread and returns its result.</summary>
    public T Run<T>(Func<T> f)
    {
        if (!_loop.IsDispatchRequired) { return f(); }
        var result = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
        if (!_loop.Dispatch(() =>
            {
                try { result.SetResult(f()); }
                catch (Exception ex) { result.SetException(ex); }
            }))
        {
            throw new InvalidOperationException("The phone is stopped.");
        }
        return result.Task.GetAwaiter().GetResult();
    }

    /// <summary>Runs a on the phone's main thread.</summary>
    public void Run(Action a) => Run(() => { a(); return true; });

    /// <summary>What the screen shows now: the page, and an open alert.</summary>
    public string Screen => Run(() => Scan().Text);

    /// <summary>Waits until the screen shows text; returns the screen. Throws TimeoutException.</summary>
    public string WaitFor(string text, TimeSpan? timeout = null) => WaitFor(s => s.Contains(text), timeout, $"'{text}'");

    /// <summary>Waits until condition holds for the screen text; returns the screen. Throws TimeoutException.</summary>
    public string WaitFor(Func<string, bool> condition, TimeSpan? timeout = null, string what = "the condition")
    {
        DateTime end = DateTime.UtcNow + (timeout ?? TimeSpan.FromSeconds(10));
        while (true)
        {
            string screen = Screen;
            if (condition(screen)) { return screen; }
            if (DateTime.UtcNow > end) { throw new TimeoutException($"Waited in vain for {what}. Screen:\n{screen}"); }
            Thread.Sleep(50);
        }
    }

    /// <summary>Answers the open alert with the button showing text.</summary>
    public void Answer(string button) => Run(() =>
    {
        if (_alerts.Count == 0) { throw new InvalidOperationException("No alert is open."); }
        var (args, answer) = _alerts[^1];
        bool accept = Same(args.Accept, button);
        if (!accept && !Same(args.Cancel, button)) { throw new InvalidOperationException($"The alert has no button '{button}'."); }
        _alerts.RemoveAt(_alerts.Count - 1);
        answer.SetResult(accept);
    });

    /// <summary>Presses the phone's back button.</summary>
    public void Back() => Run(() =>
    {
        NoAlert();
        if (!((IWindow)_window).BackButtonClicked()) { Log("back: the app went to the background"); }
    });

    /// <summary>Delivers a push message as the push service does, off the main thread; opened: the user
    /// tapped its notification.</summary>
    public void Notify(bool opened, IDictionary<string, object> data) =>
        Task.Run(() => CrossFirebasePushNotification.Current.DeliverMessage(data, opened)).Wait();

    /// <summary>Turns the phone's internet connection on or off.</summary>
    public void Network(bool on) => _device.Online = on;

    /// <summary>Sets whether this device allows the app's push notifications.</summary>
    public void PushPermission(bool granted) => _device.PushPermission = granted ? PermissionStatus.Granted : PermissionStatus.Denied;

    /// <summary>Stops the phone's main thread; the app is gone.</summary>
    public void Stop() => _loop.Quit();

    static bool Same(string a, string b) => string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);

    void NoAlert()
    {
        if (_alerts.Count > 0) { throw new InvalidOperationException("An alert is open: answer it first."); }
    }
}
