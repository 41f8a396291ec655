using System.Threading.Tasks;

namespace MelroRio.Client.Interfaces
{
    /// <summary>
    /// The secure store of the earlier version of the app, read once so its values can move to SecureStorage.
    /// </summary>
    public interface ILegacySecureStorage
    {
        Task<string> GetAsync(string key);
        bool Remove(string key);
        void RemoveAll();
    }
}
