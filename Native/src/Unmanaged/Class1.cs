/*
 * Declares an empty public class in the Unmanaged namespace.
 */
namespace Unmanaged
{
    public class Class1
    {
    }
}
