/*
 * Builds the Android MAUI app. It chains shared app setup, image loading, camera and barcode
 * scanning, and Firebase push notifications with a persistent queue and one default channel. It
 * then replaces the default handlers for pages and input controls, adds a ReturnType patch to the
 * Entry mapper, and registers Android implementations of shared interfaces in DependencyService.
 * PushNotificationsPermission forwards the check, request and rationale calls to MAUI's
 * PostNotifications permission.
 */
using System.Threading.Tasks;
using Microsoft.Maui.Handlers;
using MelroRio.Client.Interfaces;
using MelroRio.Client.Views;
using Plugin.FirebasePushNotifications;
using CameraScanner.Maui;
using ZXing.Net.Maui.Controls;
using FFImageLoading.Maui;
using MelroRio.Client.Droid;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Platform;
using Microsoft.Maui.ApplicationModel;
using Plugin.FirebasePushNotifications.Model;
using Plugin.FirebasePushNotifications.Model.Queues;
using Plugin.FirebasePushNotifications.Platforms.Channels;
using Microsoft.Extensions.Logging;
using Microsoft.Maui;

namespace MelroRio.Client.Droid;

public static class MauiProgram
{
	public static MauiApp CreateMauiApp()
	{
		var builder = MauiApp
			  .CreateBuilder()
			  .UseSharedMauiApp()
			  .UseFFImageLoading()
			  .UseCameraScanner()
			  .UseBarcodeReader()
			  .UseFirebasePushNotifications((opt) =>
			  {
				  // With auto-init off, Firebase is not initialized during this builder setup.
				  opt.AutoInitEnabled = false;

				  // High-Reliability and Persistence.
				  opt.QueueFactory = new PersistentQueueFactory();

				  // Notification Channel of Android 8.0 or higher
				  opt.Android.NotificationChannels = new[]
					  {
						new NotificationChannelRequest
						{
						    // Reads the application context while the builder is being configured,
						    // so the Android context must already exist when CreateMauiApp runs.
						    ChannelId = Android.App.Application.Context.GetString(Resource.String.SsmsPushNotifChannelId),
							ChannelName = Android.App.Application.Context.GetString(Resource.String.SsmsPushNotifChannelName),
							IsDefault=true,
						},
					  };
			  });

		builder.ConfigureMauiHandlers(handlers =>
		{
			// Each mapping makes MAUI create the custom handler for that control type instead of
			// the default one.
			handlers.AddHandler<ContentPage, CustomContentPageHandler>();
			handlers.AddHandler<Entry, CustomEntryHandler>();
			handlers.AddHandler<Editor, CustomEditorHandler>();
			handlers.AddHandler<Picker, CustomPickerHandler>();
			handlers.AddHandler<DatePicker, CustomDatePickerHandler>();
			handlers.AddHandler<TimePicker, CustomTimePickerHandler>();
		});

		// Runs whenever an Entry is mapped. Setting ReturnType to Done and then back to its saved
		// value gives the property two real changes, even when it was already Done, so the handler
		// applies the return key again.
		EntryHandler.Mapper.AppendToMapping("DroidEntryReturnTypeFix", (IEntryHandler h, IEntry v) =>
		{
			if (v is Entry e)
			{
				var rt = e.ReturnType;
				e.ReturnType = ReturnType.Done;
				e.ReturnType = rt;
			}

			// Applies the same toggle through CustomEntry's own ReturnType.
			if (v is CustomEntry ce)
			{
				var rt = ce.ReturnType;
				ce.ReturnType = ReturnType.Done;
				ce.ReturnType = rt;
			}
		});

		#region Custom Android API Implementations
		// Each service is created once here, and every DependencyService lookup gets that same
		// instance.
		DependencyService.RegisterSingleton<IDeviceId>(new DeviceId());
		DependencyService.RegisterSingleton<ILegacySecureStorage>(new LegacySecureStorage());
		DependencyService.RegisterSingleton<IPushNotificationsPermission>(new PushNotificationsPermission());
		#endregion Custom Android API Implementations

		return builder.Build();
	}
}

public class PushNotificationsPermission : IPushNotificationsPermission
{
	public Task<PermissionStatus> CheckStatusAsync()
		=> Permissions.CheckStatusAsync<Permissions.PostNotifications>();

	public Task<PermissionStatus> RequestAsync()
		=> Permissions.RequestAsync<Permissions.PostNotifications>();

	public bool ShouldShowRationale()
		=> Permissions.ShouldShowRationale<Permissions.PostNotifications>();
}
