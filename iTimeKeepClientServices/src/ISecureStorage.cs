/*
 * Contract for named string storage in synchronous and asynchronous forms, a biometric-protected
 * variant, a bulk load into LocallyStoredInformation, and clearing.
 */
using System.Threading.Tasks;

namespace iTimeKeep.Client.Services
{
  public interface ISecureStorage
  {
    Task<LocallyStoredInformation> LoadInformation();
    Task<bool> StoreInformationAsync(string name, string value);

    Task<string> LoadInformationAsync(string name);

    bool StoreInformation(string name, string value);
    /// <summary>
    /// The overloads differ: without a name it loads everything asynchronously, and with a name it
    /// returns one value synchronously.
    /// </summary>
    string LoadInformation(string name);

    bool SupportsBiometrics();
    bool StoreInformationWithBiometrics(string name, string value);
    Task<string> LoadInformationWithBiometrics(string name);

    void ClearLegacyStorage();
    bool IsBiometricsEnabled();

    /// <summary>
    /// Deletes all entries for the application from the SecureStorage
    /// </summary>
    void DropStorage();
  }
}
