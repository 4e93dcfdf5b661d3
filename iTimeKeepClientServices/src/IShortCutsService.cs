/*
 * Contract for listing, deleting and updating shortcuts and toggling global shortcuts; being
 * IDisposable, its holder must dispose it when done.
 */
namespace iTimeKeep.Client.Services
{
  using iTimeKeepContracts.v3;
  using System;
  using System.Collections.Generic;
  using System.Threading.Tasks;

  public interface IShortCutsService : IDisposable
  {
    Task<IEnumerable<ShortCut>> Get();
    Task Delete(ShortCut sc);
    Task Update(ShortCut sc);
    Task EnableGlobalShortCuts(bool enable);
    bool IsGlobalShortCutsEnabled();
  }
}
