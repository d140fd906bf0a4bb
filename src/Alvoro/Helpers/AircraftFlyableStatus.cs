/*
 * Three-way ratings for flying conditions and for a single limit check, each with Unknown as zero.
 */
namespace Alvoro.Helpers
{
    public enum FlyabilityTime
    {
        Unknown = 0,
        Flyable = 1,
        Marginal = 2,
        NotFlyable = 3
    }

    public enum LimitIndication
    {
        Unknown = 0,
        WithinLimit = 1,
        Marginal = 2,
        OutOfLimit = 3
    }
}
