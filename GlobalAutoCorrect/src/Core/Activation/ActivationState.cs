/*
 * Two activation outcomes; Valid comes first, so it is the enum's default value.
 */
namespace GlobalAutoCorrect.Core.Activation {
    public enum ActivationState
    {
        Valid,
        Invalid
    }
}
