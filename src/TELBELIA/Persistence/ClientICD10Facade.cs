using System.Linq;
using Newtonsoft.Json;
using TELBELIA.DomainModel.Common;

namespace TELBELIA.Persistence.Common
{
    public static class ClientICD10Facade
    {
        /// <summary>
        /// Reads the codes kept in an ICD10 operation: a JSON array of {Code, Description, Billing};
        /// empty text gives none.
        /// </summary>
        public static ClientICD10[] FromString(string data, bool billingOnly)
        {
            if (string.IsNullOrWhiteSpace(data)) return new ClientICD10[0];
            ClientICD10[] codes = JsonConvert.DeserializeObject<ClientICD10[]>(data);
            return billingOnly ? codes.Where(c => c.Billing).ToArray() : codes;
        }
    }
}
