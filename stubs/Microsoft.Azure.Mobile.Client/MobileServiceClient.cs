// Stands in for the Azure Mobile Apps client (IMobileServiceClient, MobileServiceClient, MobileServiceUser): the same calls,
// answered by the in-process cloud service stand-in (CloudService) instead of a web server.
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices.Sync;
using Newtonsoft.Json;

namespace Microsoft.WindowsAzure.MobileServices
{
    /// <summary>
    /// The client of the app's cloud service: the signed-in user, the offline sync context and the custom APIs.
    /// </summary>
    public interface IMobileServiceClient
    {
        /// <summary>The signed-in user; the service knows the user by its token.</summary>
        MobileServiceUser CurrentUser { get; set; }

        /// <summary>The offline sync context (local store and operation queue).</summary>
        IMobileServiceSyncContext SyncContext { get; }

        /// <summary>The local table of T, whose rows sync with the service's table of the same name.</summary>
        IMobileServiceSyncTable<T> GetSyncTable<T>();

        /// <summary>Calls a custom API and reads its JSON answer as T.</summary>
        Task<T> InvokeApiAsync<T>(string apiName, HttpMethod method, IDictionary<string, string> parameters);
    }

    /// <summary>
    /// The client of the service at the given address.
    /// </summary>
    public class MobileServiceClient : IMobileServiceClient
    {
        private readonly MobileServiceSyncContext _syncContext;

        /// <summary>Creates a client of the service at mobileAppUri.</summary>
        public MobileServiceClient(string mobileAppUri)
        {
            MobileAppUri = mobileAppUri;
            _syncContext = new MobileServiceSyncContext(this);
        }

        /// <summary>The service address the client was created with.</summary>
        public string MobileAppUri { get; }

        /// <inheritdoc />
        public MobileServiceUser CurrentUser { get; set; }

        /// <inheritdoc />
        public IMobileServiceSyncContext SyncContext => _syncContext;

        /// <inheritdoc />
        public IMobileServiceSyncTable<T> GetSyncTable<T>()
        {
            return new MobileServiceSyncTable<T>(_syncContext);
        }

        /// <inheritdoc />
        public Task<T> InvokeApiAsync<T>(string apiName, HttpMethod method, IDictionary<string, string> parameters)
        {
            return Task.Run(() => JsonConvert.DeserializeObject<T>(CloudService.Open().Invoke(apiName, method.Method, parameters)));
        }
    }

    /// <summary>
    /// A signed-in user: its id and the token the service issued.
    /// </summary>
    public class MobileServiceUser
    {
        /// <summary>Creates the user with the given id.</summary>
        public MobileServiceUser(string userId)
        {
            UserId = userId;
        }

        /// <summary>The user's id.</summary>
        public string UserId { get; set; }

        /// <summary>The token the service issued at sign-in or sign-up.</summary>
        public string MobileServiceAuthenticationToken { get; set; }
    }
}
