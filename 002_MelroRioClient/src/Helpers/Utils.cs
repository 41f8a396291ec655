/*
 * Static helpers that the client uses around its server calls and on screen. GetApiClient builds a
 * server client over a fresh HttpClient that sends the current UI culture. When a call fails,
 * TryExtractProblemDetails reads the response, and both GetErrorSeverity and GetErrorMessage use
 * its result, treating a problem Type equal to EX_MANAGED as an error the server knows.
 * FillGenericRequestFields stamps device, app and signature fields onto a request object by
 * property name, and it signs with CreateMD5Hash. The remaining methods pick localized count
 * suffixes, copy properties into a child type and convert UTC times into a zone.
 */
using CameraScanner.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Networking;
using Newtonsoft.Json;
using Plugin.FirebasePushNotifications;
using MelroRio.Client.Interfaces;
using MelroRio.Client.Models.Items;
using MelroRio.Client.Resources.Localization;
using MelroRio.Server;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using ZXing.Net.Maui;

namespace MelroRio.Client.Helpers
{
    public static class Utils
    {
        #region Constants

        public static readonly CameraScanner.Maui.BarcodeFormats DONOR_BARCODE_FORMAT_SCAN = (CameraScanner.Maui.BarcodeFormats)2;
        public static readonly BarcodeFormat DONOR_BARCODE_FORMAT_ZXING = BarcodeFormat.Code128;

        /// <summary>
        /// Read once when the class is initialized; the environment variable overrides the built-in
        /// endpoint whenever it is set.
        /// </summary>
        public static readonly string API_URL = Environment.GetEnvironmentVariable("MELRORIO_API_URL") ?? "https://api.drabevo.example/mobile";

        private const string EX_MANAGED = "EX_MANAGED";
        private const string EX_UNMANAGED = "EX_UNMANAGED";
        #endregion


        #region API client creator methods

        /// <summary>
        /// Throws with the localized no-connectivity message when the device reports no internet
        /// access, so no request is attempted. Each call creates a new HttpClient with a 30 second
        /// timeout by default.
        /// </summary>
        public static Server.Client GetApiClient(int timeout = 30)
        {
            // Check connectivity
            if (Connectivity.NetworkAccess.HasFlag(NetworkAccess.Internet))
            {
                return new Server.Client(API_URL, GetHttpClient(timeout));
            }
            throw new Exception(Strings.Error_NoConnectivity);
        }

        /// <summary>
        /// A timeout of zero or less keeps HttpClient's own default. The Accept-Language header
        /// holds a single value, the current UI culture name, such as fr-FR.
        /// </summary>
        private static HttpClient GetHttpClient(int timeoutInSeconds)
        {
            var httpClient = new HttpClient();

            if (timeoutInSeconds > 0)
            {
                httpClient.Timeout = TimeSpan.FromSeconds(timeoutInSeconds);
            }

            // Set headers
            httpClient.DefaultRequestHeaders.Remove("Accept-Language");
            httpClient.DefaultRequestHeaders.Add("Accept-Language", CultureInfo.CurrentUICulture.Name);

            return httpClient;
        }

        /// <summary>
        /// Parses the raw body of a failed call as ProblemDetails. Deserialization errors are
        /// marked handled instead of being thrown, and unknown members are ignored, so a body that
        /// is not problem JSON does not throw here; the result may then be null. A null exception
        /// or a null body returns null.
        /// </summary>
        public static ProblemDetails TryExtractProblemDetails(ApiException ex)
        {
            if (ex == null)
            {
                return null;
            }

            ProblemDetails prblmDetails = null;
            if (ex.Response != null)
            {
                prblmDetails = JsonConvert.DeserializeObject<ProblemDetails>(ex.Response,
                    new JsonSerializerSettings
                    {
                        Error = delegate (object sender, Newtonsoft.Json.Serialization.ErrorEventArgs args)
                        {
                            args.ErrorContext.Handled = true;
                        },
                        MissingMemberHandling = MissingMemberHandling.Ignore
                    }
                );
            }

            return prblmDetails;
        }
        #endregion


        /// <summary>
        /// Each of 0, 1 and 2 to 4 gets its own localized form, and every other count, including
        /// negatives and 22, gets Points_Many. For example, 3 gives Points_Many234 and 5 gives
        /// Points_Many.
        /// </summary>
        public static string GetPointsSuffix(int points)
        {
            switch (points)
            {
                case 0:
                    return Strings.Points_Zero;
                case 1:
                    return Strings.Points_Single;
                case 2:
                case 3:
                case 4:
                    return Strings.Points_Many234;
                default:
                    return Strings.Points_Many;
            }
        }

        /// <summary>
        /// Uses the same count rule as GetPointsSuffix, applied to the error wording.
        /// </summary>
        public static string GetErrorsSuffix(int errors)
        {
            switch (errors)
            {
                case 0:
                    return Strings.Errors_Zero;
                case 1:
                    return Strings.Errors_Single;
                case 2:
                case 3:
                case 4:
                    return Strings.Errors_Many234;
                default:
                    return Strings.Errors_Many;
            }
        }


        public enum ExceptionSeverity : byte
        {
            Normal = 0,
            // The device registration is no longer valid: the user must log off.
            LogOffNeeded = 1
        }

        /// <summary>
        /// Returns LogOffNeeded only when ex is an ApiException whose body parses with Type
        /// EX_MANAGED and a Detail equal to one of the two device registration codes. Any other
        /// exception, including null, is rated Normal.
        /// </summary>
        public static ExceptionSeverity GetErrorSeverity(Exception ex)
        {
            ProblemDetails prblmDetails = null;
            if (ex is ApiException)
            {
                prblmDetails = TryExtractProblemDetails(ex as ApiException);
            }
            if (prblmDetails == null)
            {
                return ExceptionSeverity.Normal;
            }

            // Analyze managed exceptions
            if (prblmDetails.Type == EX_MANAGED)
            {
                switch (prblmDetails.Detail)
                {
                    case "DB_CHECK_DEVICE_REGISTRATION_INVALID_SECRET":
                    case "DB_CHECK_DEVICE_REGISTRATION_OPERATION_NOT_AUTHORIZED":
                        return ExceptionSeverity.LogOffNeeded;
                    default:
                        break;
                }
            }

            return ExceptionSeverity.Normal;
        }


        /// <summary>
        /// Builds the message in one of three shapes. A managed problem shows only its Title. An
        /// unmanaged problem shows unmanagedMessage, then a --- line, then the problem Title. Any
        /// other exception shows unmanagedMessage, the --- line and ex.Message. A non-blank
        /// supplementalMessage is appended after a space on the first line. ex must not be null,
        /// because the last path reads ex.Message.
        /// </summary>
        public static string GetErrorMessage(string unmanagedMessage, Exception ex, string supplementalMessage = null)
        {
            ProblemDetails prblmDetails = null;
            if (ex is ApiException)
            {
                prblmDetails = TryExtractProblemDetails(ex as ApiException);
            }
            if (prblmDetails != null)
            {
                if (prblmDetails.Type == EX_MANAGED)
                {
                    return $"{prblmDetails.Title}{(!string.IsNullOrWhiteSpace(supplementalMessage) ? $" {supplementalMessage}" : "")}";
                }

                // Generic message
                return $"{unmanagedMessage}{(!string.IsNullOrWhiteSpace(supplementalMessage) ? $" {supplementalMessage}" : "")}\n---\n{prblmDetails.Title}";
            }

            // Generic message
            return $"{unmanagedMessage}{(!string.IsNullOrWhiteSpace(supplementalMessage) ? $" {supplementalMessage}" : "")}\n---\n{ex.Message}";
        }


        #region Generic methods for general purposes

        /// <summary>
        /// Signs with the device id and lookup id that AppController holds at call time.
        /// </summary>
        public static T FillGenericRequestFields<T>(this T req) where T : class
        {
            return FillGenericRequestFields(req, AppController.DeviceId, AppController.DeviceLookupId);
        }

        /// <summary>
        /// Sets each public property of typeof(T), the static type and not the runtime type, whose
        /// name matches a case below. Properties with other names are ignored, so one method serves
        /// every request type. If a matching property cannot take the value, SetValue throws.
        /// reqTime is read once, so DeviceSecret and RequestTimestamp describe the same instant.
        /// </summary>
        public static T FillGenericRequestFields<T>(this T req, Guid deviceId, long deviceLookupId) where T : class
        {
            Type genericType = typeof(T);

            DateTime reqTime = DateTime.UtcNow;
            string timestampFormat = "yyyyMMddhhmmss";

            foreach (var pInfo in genericType.GetProperties())
            {
                // Handle properties
                switch (pInfo.Name)
                {
                    case "AppVersion":
                        pInfo.SetValue(req, AppInfo.VersionString);
                        break;
                    case "TimeZoneId":
                        pInfo.SetValue(req, TimeZoneInfo.Local.Id);
                        break;
                    case "DeviceIdiom":
                        pInfo.SetValue(req, DeviceInfo.Idiom.ToString());
                        break;
                    case "DeviceManufacturer":
                        pInfo.SetValue(req, DeviceInfo.Manufacturer);
                        break;
                    case "DeviceModel":
                        pInfo.SetValue(req, DeviceInfo.Model);
                        break;
                    case "DevicePlatform":
                        pInfo.SetValue(req, DeviceInfo.Platform.ToString());
                        break;
                    case "DeviceType":
                        pInfo.SetValue(req, DeviceInfo.DeviceType.ToString());
                        break;
                    case "DeviceVendorId":
                        // Get unique ID of the device
                        string vendorId = DependencyService.Get<IDeviceId>().GetDeviceId();
                        pInfo.SetValue(req, vendorId);
                        break;
                    case "DeviceVersion":
                        pInfo.SetValue(req, DeviceInfo.VersionString);
                        break;
                    case "NotificationToken":
                        // Without push notifications, or when the token is blank, the property is
                        // set to null rather than to an empty string.
                        if (AppController.IsPushNotificationsAvailable)
                        {
                            pInfo.SetValue(req, string.IsNullOrWhiteSpace(CrossFirebasePushNotification.Current.Token) ? null : CrossFirebasePushNotification.Current.Token);
                        }
                        else
                        {
                            pInfo.SetValue(req, null);
                        }
                        break;
                    case "DeviceSecret":
                        {
                            // The secret is the lookup id, a colon, and the MD5 of the uppercased
                            // hyphenated device GUID joined by a colon to reqTime in the timestamp
                            // format. Example: lookup id 42 gives 42: followed by 32 uppercase hex
                            // digits, and the value changes with each second of reqTime.
                            var srcStr = $"{deviceId.ToString("D")}:{reqTime.ToString(timestampFormat)}".ToUpper();
                            string hash = CreateMD5Hash(srcStr);
                            pInfo.SetValue(req, $"{deviceLookupId}:{hash}");
                            break;
                        }
                    case "RequestTimestamp":
                        pInfo.SetValue(req, reqTime);
                        break;
                    default:
                        break;
                }
            }

            // Return response
            return req;
        }
        #endregion


        #region 

        /// <summary>
        /// Returns null unless T1 is T2 or derives from it. Otherwise it creates a T1 and copies by
        /// name each public property of parentObj's runtime type, skipping names T1 lacks. The copy
        /// is shallow, so reference values are shared.
        /// </summary>
        public static T1 CreateChildFromParent<T1, T2>(this T2 parentObj) where T1 : class, new() where T2 : class, new()
        {
            // Check if I can create an instance of the child
            if (!typeof(T2).IsAssignableFrom(typeof(T1)))
            {
                return null;
            }

            // Create an instance
            T1 result = new T1();

            // The list of common properties
            foreach (var pInfo in parentObj.GetType().GetProperties())
            {
                // Copy
                result.GetType().GetProperty(pInfo.Name)?.SetValue(result, pInfo.GetValue(parentObj, null), null);
            }

            // Return the child
            return result;
        }

        /// <summary>
        /// Hashes the UTF-16 little-endian bytes of input (Encoding.Unicode), not UTF-8. It renders
        /// the 16-byte digest as 32 uppercase hex characters, so changing the encoding or the
        /// letter case changes every DeviceSecret.
        /// </summary>
        private static string CreateMD5Hash(string input)
        {
            // Step 1, calculate MD5 hash from input
            byte[] inputBytes = System.Text.Encoding.Unicode.GetBytes(input);
            byte[] hash;
            using (MD5 md5 = System.Security.Cryptography.MD5.Create())
            {
                hash = md5.ComputeHash(inputBytes);
            }

            // Step 2, convert byte array to hex string
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                sb.Append(hash[i].ToString("X2"));
            }
            return sb.ToString();
        }
        #endregion


        #region Date-time extensions

        /// <summary>
        /// SpecifyKind only relabels dt as UTC without shifting it, so a value of any kind is read
        /// as UTC; for example, 12:00 becomes 14:00 on a device at UTC+2.
        /// </summary>
        public static DateTime GetLocalTimeFromUtc(this DateTime dt)
        {
            // This operation assumes UTC time and will convert it properly
            return DateTime.SpecifyKind(dt, DateTimeKind.Utc).ToLocalTime();
        }

        /// <summary>
        /// A blank tzId throws inside the try, and like an unknown id it is caught, so the device's
        /// local zone is used instead and the zone id never makes the method fail.
        /// </summary>
        public static DateTime GetTimeFromUtc(this DateTime dt, string tzId)
        {
            // This operation assumes UTC time and will convert it properly
            var dtUtc = DateTime.SpecifyKind(dt, DateTimeKind.Utc);

            // Get time zone
            TimeZoneInfo tzInfo = TimeZoneInfo.Local;
            try
            {
                if (string.IsNullOrWhiteSpace(tzId))
                {
                    throw new ArgumentException("Time zone ID must not be empty.");
                }
                tzInfo = TimeZoneInfo.FindSystemTimeZoneById(tzId);
            }
            catch (Exception)
            {
                // Leave at default value
            }

            // Convert to local time
            return TimeZoneInfo.ConvertTimeFromUtc(dtUtc, tzInfo);
        }
        #endregion
    }
}
