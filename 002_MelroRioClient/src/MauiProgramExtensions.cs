using CommunityToolkit.Maui;

namespace MelroRio.Client;

public static class MauiProgramExtensions
{
    /// <summary>
    /// Registers the shared app with the builder of a platform head.
    /// </summary>
    public static MauiAppBuilder UseSharedMauiApp(this MauiAppBuilder builder)
    {
        builder
            .UseMauiApp<App>()
            .UseMauiCommunityToolkit();

        return builder;
    }
}
