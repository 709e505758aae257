/*
 * Declares an empty public class in the library namespace, with no members.
 */
namespace JaldaDex.mobileIdentity.library
{
    public class DataProvider
    {
    }
}
