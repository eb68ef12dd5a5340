/*
 * Declares a public class in the Native namespace with no members.
 */
namespace Native
{
    public class DecoderSettingsHelper
    {
    }
}
