/*
 * Declares an empty model type with no fields or behavior.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class FeaturePermission
    {
    }
}
