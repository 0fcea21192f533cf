/*
 * Declares an empty public class that has no members of its own.
 */
namespace TelleLin.Dss.Data
{
    public class EmptyDataHolder
    {
    }
}
