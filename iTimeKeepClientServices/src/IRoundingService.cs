/*
 * Contract that may change a value in place for a matter; the bool reports whether it did.
 */
using iTimeKeepContracts.v3;

namespace iTimeKeep.Client.Services
{
  public interface IRoundingService
  {
    bool TryRounding(ref decimal value, Matter matter);
  }
}
