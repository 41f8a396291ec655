// Stand-in for the phone platform under the app: the Android main thread with its timers, the MAUI
// Android handlers of application, window and pages (no native views), the Essentials platform
// implementations, and the three services the Android head registers (DeviceId, LegacySecureStorage,
// PushNotificationsPermission). Everything a device keeps is kept in files of the data folder.
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text.Json;
using MelroRio.Client.Interfaces;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;

namespace MauiHost;

/// <summary>The main (UI) thread: one thread running posted work in order, with timers.</summary>
sealed class MainLoop : IDispatcher, IDispatcherProvider
{
    readonly BlockingCollection<Action> _queue = new();
    readonly Thread _thread;
    readonly Action<Exception> _crash;

    public MainLoop(Action<Exception> crash)
    {
        _crash = crash;
        _thread = new Thread(Run) { IsBackground = true, Name = "main" };
        _thread.Start();
    }

    void Run()
    {
        SynchronizationContext.SetSynchronizationContext(new Context(this));
        foreach (Action action in _queue.GetConsumingEnumerable())
        {
            try { action(); }
            catch (Exception ex) { _crash(ex); }
        }
    }

    public void Quit() => _queue.CompleteAdding();

    public bool IsDispatchRequired => Thread.CurrentThread != _thread;

    public bool Dispatch(Action action) => !_queue.IsAddingCompleted && _queue.TryAdd(action);

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        Task.Delay(delay).ContinueWith(_ => Dispatch(action));
        return true;
    }

    public IDispatcherTimer CreateTimer() => new Timer(this);

    public IDispatcher GetForCurrentThread() => IsDispatchRequired ? null : this;

    sealed class Context(MainLoop loop) : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object state) => loop.Dispatch(() => d(state));
        public override void Send(SendOrPostCallback d, object state)
        {
            if (!loop.IsDispatchRequired) { d(state); return; }
            using var done = new ManualResetEventSlim();
            loop.Dispatch(() => { try { d(state); } finally { done.Set(); } });
            done.Wait();
        }
        public override SynchronizationContext CreateCopy() => this;
    }

    sealed class Timer(MainLoop loop) : IDispatcherTimer
    {
        System.Threading.Timer _timer;

        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; } = true;
        public bool IsRunning => _timer != null;
        public event EventHandler Tick;

        public void Start()
        {
            Stop();
            System.Threading.Timer timer = null;
            TimeSpan period = IsRepeating ? TimeSpan.FromTicks(Math.Max(Interval.Ticks, TimeSpan.TicksPerMillisecond)) : Timeout.InfiniteTimeSpan;
            timer = new System.Threading.Timer(_ => loop.Dispatch(() =>
            {
                if (_timer != timer) { return; }
                if (!IsRepeating) { Stop(); }
                Tick?.Invoke(this, EventArgs.Empty);
            }));
            _timer = timer;
            timer.Change(Interval, period);
        }

        public void Stop()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }
}

/// <summary>The handler of the application and the window: what a platform attaches them to.</summary>
sealed class ElementStub() : ElementHandler<IElement, object>(new PropertyMapper<IElement>())
{
    protected override object CreatePlatformElement() => new object();
}

/// <summary>The handler of every page. A navigation request finishes on the main thread, as the
/// Android navigation host does once its fragments are in place.</summary>
sealed class PageStub() : ViewHandler<IView, object>(new PropertyMapper<IView>(), Commands)
{
    static readonly CommandMapper<IView, PageStub> Commands = new()
    {
        [nameof(IStackNavigation.RequestNavigation)] = (handler, view, request) =>
            ((Microsoft.Maui.Controls.BindableObject)view).Dispatcher.Dispatch(() =>
                ((IStackNavigation)view).NavigationFinished(((NavigationRequest)request).NavigationStack)),
    };

    protected override object CreatePlatformView() => new object();
}

/// <summary>The sizes of named fonts (FontSize="Caption"), as Android's text appearances give them.</summary>
#pragma warning disable CS0612 // the service is obsolete but still what named font sizes are read from
sealed class FontSizes : Microsoft.Maui.Controls.Internals.IFontNamedSizeService
{
    public double GetNamedSize(Microsoft.Maui.Controls.NamedSize size, Type targetElementType, bool useOldSizes) => size switch
    {
        Microsoft.Maui.Controls.NamedSize.Micro => 10,
        Microsoft.Maui.Controls.NamedSize.Small or Microsoft.Maui.Controls.NamedSize.Caption => 12,
        Microsoft.Maui.Controls.NamedSize.Large => 18,
        Microsoft.Maui.Controls.NamedSize.Body or Microsoft.Maui.Controls.NamedSize.Subtitle => 16,
        Microsoft.Maui.Controls.NamedSize.Title => 24,
        _ => 14,
    };
}
#pragma warning restore CS0612

/// <summary>A dictionary kept as a JSON file in the data folder.</summary>
sealed class Store(string path)
{
    readonly Dictionary<string, string> _values = File.Exists(path)
        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new();

    public string Get(string key)
    {
        lock (_values) { return _values.GetValueOrDefault(key); }
    }

    public bool Set(string key, string value)
    {
        lock (_values)
        {
            bool had = _values.TryGetValue(key, out string old);
            if (old == value) { return had; }
            if (value == null) { _values.Remove(key); }
            else { _values[key] = value; }
            File.WriteAllText(path, JsonSerializer.Serialize(_values));
            return had;
        }
    }

    public void Clear(string prefix = "")
    {
        lock (_values)
        {
            foreach (string key in _values.Keys.Where(k => k.StartsWith(prefix)).ToList()) { _values.Remove(key); }
            File.WriteAllText(path, JsonSerializer.Serialize(_values));
        }
    }
}

sealed class HostSecureStorage(Store store) : ISecureStorage
{
    public Task<string> GetAsync(string key) => Task.FromResult(store.Get(key));
    public Task SetAsync(string key, string value) { store.Set(key, value); return Task.CompletedTask; }
    public bool Remove(string key) => store.Set(key, null);
    public void RemoveAll() => store.Clear();
}

sealed class HostPreferences(Store store) : IPreferences
{
    static string Key(string key, string sharedName) => $"{sharedName}/{key}";
    public bool ContainsKey(string key, string sharedName = null) => store.Get(Key(key, sharedName)) != null;
    public void Remove(string key, string sharedName = null) => store.Set(Key(key, sharedName), null);
    public void Clear(string sharedName = null) => store.Clear($"{sharedName}/");
    /// <summary>
    /// Any value that JSON can serialize is stored here, while MAUI Preferences accepts only a
    /// fixed set of simple types and throws NotSupportedException for others.
    /// </summary>
    public void Set<T>(string key, T value, string sharedName = null) => store.Set(Key(key, sharedName), value == null ? null : JsonSerializer.Serialize(value));
    public T Get<T>(string key, T defaultValue, string sharedName = null)
    {
        string json = store.Get(Key(key, sharedName));
        return json == null ? defaultValue : JsonSerializer.Deserialize<T>(json);
    }
}

/// <summary>The old secure store of this device (from an earlier app version): empty unless its file holds values.</summary>
sealed class HostLegacySecureStorage(Store store) : ILegacySecureStorage
{
    public Task<string> GetAsync(string key) => Task.FromResult(store.Get(key));
    public bool Remove(string key) => store.Set(key, null);
    public void RemoveAll() => store.Clear();
}

/// <summary>This device: its id, its push-notification permission, its network and its apps.</summary>
sealed class HostDevice : IDeviceId, IPushNotificationsPermission, IConnectivity, IDeviceInfo, IAppInfo, ILauncher, IShare
{
    const string ID = "id", PUSH_PERMISSION = "push-permission";
    readonly Store _store;
    readonly MainLoop _loop;
    readonly Action<string> _opened, _shared;
    bool _online = true;

    public HostDevice(Store store, MainLoop loop, Action<string> opened, Action<string> shared)
    {
        (_store, _loop, _opened, _shared) = (store, loop, opened, shared);
        if (store.Get(ID) == null) { store.Set(ID, Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(8))); }
    }

    public string GetDeviceId() => _store.Get(ID);

    public PermissionStatus PushPermission
    {
        get => Enum.Parse<PermissionStatus>(_store.Get(PUSH_PERMISSION) ?? nameof(PermissionStatus.Granted));
        set => _store.Set(PUSH_PERMISSION, value.ToString());
    }
    public Task<PermissionStatus> CheckStatusAsync() => Task.FromResult(PushPermission);
    public Task<PermissionStatus> RequestAsync() => Task.FromResult(PushPermission);
    public bool ShouldShowRationale() => PushPermission == PermissionStatus.Denied;

    public bool Online
    {
        get => _online;
        set
        {
            if (_online == value) { return; }
            _online = value;
            _loop.Dispatch(() => ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs(NetworkAccess, ConnectionProfiles)));
        }
    }
    public NetworkAccess NetworkAccess => _online ? NetworkAccess.Internet : NetworkAccess.None;
    public IEnumerable<ConnectionProfile> ConnectionProfiles => _online ? [ConnectionProfile.WiFi] : [];
    public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

    /// <summary>
    /// Device and app facts are fixed values in this stub, those of an Android 14 virtual phone
    /// with a light theme, where MAUI Essentials reads them from the device and its system
    /// settings.
    /// </summary>
    public DevicePlatform Platform => DevicePlatform.Android;
    public DeviceIdiom Idiom => DeviceIdiom.Phone;
    public DeviceType DeviceType => DeviceType.Virtual;
    public string Model => "MauiHost";
    public string Manufacturer => "MauiHost";
    string IDeviceInfo.Name => Environment.MachineName;
    string IDeviceInfo.VersionString => "14";
    Version IDeviceInfo.Version => new(14, 0);

    public string PackageName => "com.melrorio.client";
    string IAppInfo.Name => "MelroRio";
    string IAppInfo.VersionString => "1.0";
    Version IAppInfo.Version => new(1, 0);
    public string BuildString => "1";
    public AppTheme RequestedTheme => AppTheme.Light;
    public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;
    public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;
    /// <summary>
    /// Records the request instead of opening the system settings screen, as MAUI Essentials does.
    /// </summary>
    public void ShowSettingsUI() => _opened("app settings");

    /// <summary>
    /// Every address counts as openable, and opening one only records it and reports success,
    /// whereas MAUI Essentials asks the system whether an app can handle it and starts that app.
    /// </summary>
    public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);
    public Task<bool> OpenAsync(Uri uri) { _opened(uri.ToString()); return Task.FromResult(true); }
    public Task<bool> OpenAsync(OpenFileRequest request) { _opened(request.File.FullPath); return Task.FromResult(true); }
    public Task<bool> TryOpenAsync(Uri uri) => OpenAsync(uri);

    public Task RequestAsync(ShareTextRequest request) => Shared(request.Title, request.Subject, request.Text, request.Uri);
    public Task RequestAsync(ShareFileRequest request) => Shared(request.Title, request.File.FullPath);
    public Task RequestAsync(ShareMultipleFilesRequest request) => Shared([request.Title, .. request.Files.Select(f => f.FullPath)]);
    /// <summary>
    /// Each share request becomes one recorded line of its non-empty parts joined by " | ", and the
    /// task completes at once, instead of a share sheet being shown as in MAUI Essentials.
    /// </summary>
    Task Shared(params string[] parts)
    {
        _shared(string.Join(" | ", parts.Where(p => !string.IsNullOrEmpty(p))));
        return Task.CompletedTask;
    }
}
