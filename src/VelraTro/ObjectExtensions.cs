/*
 * Null checks as extension methods; a string counts only when it holds non-whitespace characters.
 */
namespace VelraTro
{
    public static class ObjectExtensions
    {
        public static bool HasVal(this object? value) => value is not null;

        public static bool HasVal(this string? value) => !string.IsNullOrWhiteSpace(value);
    }
}
