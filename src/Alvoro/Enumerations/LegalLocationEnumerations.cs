/*
 * Kinds of legally relevant location, with Unknown as the zero default.
 */
namespace Alvoro.Enumerations
{
    public static class LegalLocationEnumerations
    {
        public enum ItemType
        {
            Unknown = 0,
            Airport = 1,
            NoFlyZone = 2
        }
    }
}
