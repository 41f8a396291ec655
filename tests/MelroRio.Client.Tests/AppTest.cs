extern alias backend;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using backend::MelroRio.Backend;
using MauiHost;
using Microsoft.AspNetCore.Builder;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MelroRio.Client.Tests;

/// <summary>
/// Each test gets a freshly seeded backend on 127.0.0.1 and a new phone with an empty data folder, as a
/// user with a new device. The app reads its API address once per process, so the port stays the same.
/// </summary>
public abstract class AppTest : IDisposable
{
    public const string Donor = "123456789", Password = "jana1234";

    static readonly string Url = UseFreePort();

    protected readonly StringWriter Log = new();
    protected WebApplication Server { get; }
    protected Phone Phone { get; private set; }
    protected string DataDir { get; } = Directory.CreateTempSubdirectory("melrorio-test-").FullName;

    protected AppTest()
    {
        Server = Backend.Start(Url, Log);
    }

    static string UseFreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        string url = $"http://127.0.0.1:{port}";
        Environment.SetEnvironmentVariable("MELRORIO_API_URL", url);
        return url;
    }

    /// <summary>Starts the app on the phone (again, after a stop: a restart keeps the data folder).</summary>
    protected Phone StartPhone()
    {
        Phone?.Stop();
        // A phone starts the app in a new process; here the app's static main page of the last start
        // would still take the alerts.
        typeof(AppController).GetProperty("AppMainPage", BindingFlags.NonPublic | BindingFlags.Static)!.SetValue(null, null);
        return Phone = Phone.Start(DataDir, Log);
    }

    /// <summary>Logs in through the log-in and verification pages and waits for the main page.</summary>
    protected void LogIn(string donor = Donor, string password = Password)
    {
        StartPhone().WaitFor("Log In");
        Phone.Type("123 456 789", donor);
        Phone.Type("Enter your Plasma account's password", password);
        Phone.Tap("Log In");
        Phone.WaitFor("Verify");
        Phone.Type("Input the code you received on your mobile phone (via SMS)", Server.LastCode(donor));
        Phone.Tap("Verify");
        Phone.WaitFor("Home");
    }

    public void Dispose()
    {
        Phone?.Stop();
        Server.StopAsync().Wait();
        ((IDisposable)Server).Dispose();
        Directory.Delete(DataDir, true);
    }
}
