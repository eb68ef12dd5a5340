/*
 * Holds one process-wide IPluginHelper. It is null until SetPluginHelper is called, and each later
 * call replaces it.
 */
namespace NUtility
{
    public class PluginHelperFactory
    {
        private static IPluginHelper singleton;

        private PluginHelperFactory()
        {
        }

        public static IPluginHelper GetPluginHelper()
        {
            return singleton;
        }

        public static void SetPluginHelper(IPluginHelper pluginHelper)
        {
            singleton = pluginHelper;
        }
    }
}
