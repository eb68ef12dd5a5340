/*
 * Declares a single parameterless Shutdown operation for implementers to provide.
 */
namespace NUtility
{
  public interface IDeviceShutdown
  {
    void Shutdown();
  }
}
