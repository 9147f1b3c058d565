/*
 * Declares an empty class with no members in the namespace that several files here import.
 */
namespace DALTETEC.Norronor {
    public class WP8Bindings {
    }
}
