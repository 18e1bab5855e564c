/*
 * Declares an empty class with no fields, methods or behavior.
 */
namespace AssemblyCSharp
{
    public class Flip
    {
    }
}
