using Microsoft.Maui.Storage;
using MelroRio.Client.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;

namespace MelroRio.Client.Helpers
{
    /// <summary>
    /// Moves values from the legacy native store into MAUI SecureStorage on read, and clears the
    /// legacy copy on write and removal.
    /// </summary>
    public static class SecureStorageCompat
    {
        #region Legacy native secure storage referencing

        /// <summary>
        /// Resolved again on every access. Each use sits in a try block, so a failing legacy store
        /// never stops the SecureStorage path.
        /// </summary>
        private static ILegacySecureStorage _legacySecureStorage => DependencyService.Get<ILegacySecureStorage>();
        #endregion


        /// <summary>
        /// Legacy errors are swallowed, but SecureStorage.RemoveAll is not guarded and its
        /// exceptions reach the caller.
        /// </summary>
        public static void RemoveAll()
        {
            // Remove all with legacy
            try
            {
                _legacySecureStorage.RemoveAll();
            }
            catch (Exception) { }

            // Remove all with new SecureStorage API
            SecureStorage.RemoveAll();
        }


        public static Task<string> GetAsync(string key)
        {
            string val = null;

            // Get tokens from legacy native secure storage
            // The problem here is that the required method cannot be awaited and
            // blocks other operations therefore an attempt for retrieval and
            // parallel operations is made
            try
            {
                // Blocks the calling thread until the legacy read finishes. If it throws, val
                // stays null and only SecureStorage is read.
                val = _legacySecureStorage.GetAsync(key).Result;
            }
            catch (Exception) { }

            // Set tokens in newly secured storage
            Task task;
            // An empty or blank legacy value is not copied, but since it is non-null it is still
            // removed below.
            if (!string.IsNullOrWhiteSpace(val))
            {
                task = SecureStorage.SetAsync(key, val);
            }
            else
            {
                task = Task.CompletedTask;
            }

            return task.ContinueWith(t =>
            {
                // A failed write faults the returned task with its own error, and
                // the legacy token stays stored
                t.GetAwaiter().GetResult();

                // Remove the token from storage once it is migrated, when it could
                // be read (the operation is optimized and this command will only be
                // performed when there really was a token stored)
                try
                {
                    // Runs only after the write succeeded, so a failed migration never loses the
                    // legacy value.
                    if (val != null)
                        _legacySecureStorage.Remove(key);
                }
                catch (Exception) { }

                // Retrieve tokens after they have been migrated to newly
                // secured storage
                return SecureStorage.GetAsync(key).Result;

            });
        }


        public static Task SetAsync(string key, string value)
        {
            // Remove potentially existing tokens from legacy native secure storage
            try
            {
                // Removed first so a later GetAsync cannot migrate a stale legacy value over the
                // one written here.
                _legacySecureStorage.Remove(key);
            }
            catch (Exception) { }

            // Save tokens in newly secured storage
            return SecureStorage.SetAsync(key, value);
        }
    }
}
