/*
 * Holds one process-wide IScheduleHelper that callers store with SetScheduleHelper and read with
 * GetScheduleHelper; it is null until set.
 */
namespace NUtility
{
  public class ScheduleHelperFactory
  {
    #region variables
    static IScheduleHelper _singleton = null; 
    #endregion 

    private ScheduleHelperFactory()
    {
    }

    public static IScheduleHelper GetScheduleHelper()
    {
      return _singleton;
    }

    public static void SetScheduleHelper(IScheduleHelper scheduleHelper)
    {
      _singleton = scheduleHelper;
    }
  }
}
