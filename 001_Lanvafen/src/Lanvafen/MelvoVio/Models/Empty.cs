/*
 * Declares a class with no members, so an instance carries no data.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class Empty
    {
    }
}
