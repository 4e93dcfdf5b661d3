/*
 * Contract for taking or picking a photo, each returning a string asynchronously.
 */
using System.Threading.Tasks;

namespace iTimeKeep.Client.Services
{
  public interface IMediaService
  {
    Task<string> TakePhoto();

    Task<string> PickPhoto();
  }
}
