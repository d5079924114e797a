/*
 * Declares the Test class in WELDAREX.Extand, holding an empty static ComTest method.
 */
namespace WELDAREX.Extand
{
    class Test
    {
        static public void ComTest()
        {
        }
    }
}
