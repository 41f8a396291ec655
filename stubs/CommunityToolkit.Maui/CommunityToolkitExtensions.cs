// Stand-in for the CommunityToolkit.Maui package: the builder call the shared app makes. The converters
// need no registration, so it only returns the builder.
using Microsoft.Maui.Hosting;

namespace CommunityToolkit.Maui
{
    public static class CommunityToolkitExtensions
    {
        public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder) => builder;
    }
}
