/*
 * Declares an internal class named RawBitmap that has no members.
 */
namespace Tidbit
{
    class RawBitmap
    {
    }
}
