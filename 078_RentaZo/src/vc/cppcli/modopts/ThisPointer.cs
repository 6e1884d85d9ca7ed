/*
 * Declares an empty class with no members in this namespace.
 */
namespace vc.cppcli.modopts
{
    class ThisPointer
    {
    }
}
