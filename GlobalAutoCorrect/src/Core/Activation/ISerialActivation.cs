/*
 * Activation and renewal of a serial, each returning a GacActivationResponse, plus setting the
 * renew time and two boolean events for short and long authentication.
 */
using System;
using System.Threading.Tasks;

namespace GlobalAutoCorrect.Core.Activation
{
    public interface ISerialActivation
    {
        Task<GacActivationResponse> TryActivate();

        Task<GacActivationResponse> TryRenew();

        void SetRenewDateTime();

        event EventHandler<bool> ShortTryAuthenticateEvent;

        event EventHandler<bool> LongAuthenticateEvent;
    }
}
