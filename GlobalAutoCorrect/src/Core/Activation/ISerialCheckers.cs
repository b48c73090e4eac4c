/*
 * Exposes five integer totals, named first to fifth, as read-only properties.
 */
namespace GlobalAutoCorrect.Core.Activation
{
    public interface ISerialCheckers
    {
        int FirstTotal { get; }

        int SecondTotal { get; }

        int ThridTotal { get; }

        int FourthTotal { get; }

        int FifthTotal { get; }
    }
}
