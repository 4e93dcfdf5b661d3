/*
 * Contract for one asynchronous lookup by URL and key, returning a BranchGetResponse.
 */
using System.Threading.Tasks;

namespace iTimeKeep.Client.Services
{

  public interface IBranchApiService
  {
    Task<BranchGetResponse> Get(string url,string branch_key);
  }
}
