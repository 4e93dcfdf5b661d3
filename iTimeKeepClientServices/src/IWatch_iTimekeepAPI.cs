/*
 * Declares an async handler for watch communication messages and the device family and orientation
 * enum that IDeviceFamilyOrientationService returns.
 */
using iTimeKeep.Client.Services;
using System.Threading.Tasks;

namespace iTimeKeep.Client.Services
{
  public delegate Task CommunicationReceivedHandler(WatchCommunicationMessageTypes type);

  public enum DeviceFamilyOrientation
  {
    PhonePortait,
    PhoneLandscape,
    PhonePlusPortait,
    PhonePlusLandscape,
    PhoneSEPortait,
    PhoneSELandscape,
    iPadPortait,
    iPadLandscape,
    Unknown,
    PhoneLandscapeUp,
    PhoneLandscapeDown,
    PhoneLandscapeUpX,
    PhoneLandscapeDownX,
    /// <summary>
    /// These aliases share values with earlier members, so PhonePortrait equals PhonePortait and
    /// the tablet names equal the iPad ones.
    /// </summary>
    PhonePortrait = PhonePortait,
    TabletPortrait = iPadPortait,
    TabletLandscape = iPadLandscape,
  }
}
