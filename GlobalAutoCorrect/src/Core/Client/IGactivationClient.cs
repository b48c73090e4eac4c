/*
 * Three asynchronous server calls, each given a base URL and each returning a
 * GacActivationResponse: activating or renewing an activation code with customer data, and
 * streaming one user table as CSV lines under a guid.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GlobalAutoCorrect.Core.Activation;
using GlobalAutoCorrect.Database;

namespace GlobalAutoCorrect.Core.Client
{
    public interface IGactivationClient
    {
        Task<GacActivationResponse> ActivateSerialNumber(string baseUrl, string activationCode,
            ActivationCustomerData data);
        Task<GacActivationResponse> RenewSerialNumber(string baseUrl, string activationCode,
            ActivationCustomerData data);

        Task<GacActivationResponse> StreamTable(string baseUrl, string guid, UserTableName tableName,
            IEnumerable<string> csvData);
    }
}
