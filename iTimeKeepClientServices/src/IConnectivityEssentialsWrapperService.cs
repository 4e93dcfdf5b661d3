using System;

namespace iTimeKeep.Client.Services
{
  /// <summary>
  /// Thin layer over platform connectivity so it can be substituted in tests.
  /// </summary>
  public interface IConnectivityEssentialsWrapperService
  {
    /// <summary>
    /// Gets the current network access that is available to the device.
    /// </summary>
    ConnectivityType NetworkAccess { get; }

    /// <summary>
    /// Event handler that triggers when the Connectivity of the device changes.
    /// </summary>
    event EventHandler<ConnectivityTypeChangedEventArgs> ConnectivityChanged;
  }
}
