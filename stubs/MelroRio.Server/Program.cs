// Stand-in for the backend that MelroRio.Server.Client calls: dotnet run -- --urls http://127.0.0.1:PORT
using MelroRio.Backend;
using Microsoft.Extensions.Configuration;

var url = new ConfigurationBuilder().AddCommandLine(args).Build()["urls"] ?? "http://127.0.0.1:5080";
Backend.Start(url).WaitForShutdown();
