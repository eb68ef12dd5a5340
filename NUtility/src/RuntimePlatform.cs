/*
 * Reports whether the current process runs on Windows, macOS or Linux by asking
 * RuntimeInformation; each check is separate, so on any other system all three return false.
 */
using System.Runtime.InteropServices;

namespace NUtility
{
  public static class RuntimePlatform
  {
    public static bool IsWindows()
    {
      return RuntimeInformation.IsOSPlatform(OSPlatform.Windows);
    }

    public static bool IsMacOS()
    {
      return RuntimeInformation.IsOSPlatform(OSPlatform.OSX);
    }

    public static bool IsLinux()
    {
      return RuntimeInformation.IsOSPlatform(OSPlatform.Linux);
    }
  }
}
