/*
 * Carries one service answer; the defaults Invalid and code 0 remain when the call threw.
 */
namespace GlobalAutoCorrect.Core.Activation
{
    public class GacActivationResponse
    {
        public ActivationState State { get; set; }
        public string Message { get; set; }
        public int StatusCode { get; set; }

        public GacActivationResponse()
        {
            this.State = ActivationState.Invalid;
            this.StatusCode = 0;
        }
    }
}
