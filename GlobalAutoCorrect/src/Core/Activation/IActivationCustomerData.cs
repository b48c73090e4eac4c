/*
 * Builds an ActivationCustomerData, the type that IGactivationClient calls take as input.
 */
namespace GlobalAutoCorrect.Core.Activation
{
    public interface IActivationCustomerData
    {
        ActivationCustomerData BuildActivationData();
    }
}
