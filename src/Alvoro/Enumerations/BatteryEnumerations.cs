/*
 * Battery chemistry kinds, with Unknown as the zero default for any unset value.
 */
namespace Alvoro.Enumerations
{
    public static class BatteryEnumerations
    {
        public enum BatteryType
        {
            Unknown = 0,
            NiCad = 1,
            NiMH = 2,
            LiPo = 3,
            LiFePo4 = 4,
            Graphene = 5
        }
    }
}
