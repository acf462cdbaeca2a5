// Stand-in for WooCommerceNET.Base (the WooCommerceNET library is not served by any registry): the generic
// endpoint objects (WCItem for /{resource}, WCSubItem for /{parent}/{id}/{resource}) and BatchObject for the
// /batch requests, as part 022 calls them. Each call is one REST request through RestAPI.
using Newtonsoft.Json;

namespace WooCommerceNET.Base
{
    /// <summary>Body and answer of a WooCommerce batch request: items to create, update and delete (ids).</summary>
    public class BatchObject<T>
    {
        [JsonProperty("create", NullValueHandling = NullValueHandling.Ignore)]
        public List<T> create { get; set; }

        [JsonProperty("update", NullValueHandling = NullValueHandling.Ignore)]
        public List<T> update { get; set; }

        [JsonProperty("delete", NullValueHandling = NullValueHandling.Ignore)]
        public List<int> delete { get; set; }
    }

    /// <summary>Endpoint of a top-level resource (products, products/categories, orders, customers...).</summary>
    public class WCItem<T>
    {
        protected readonly RestAPI API;
        public string APIEndpoint { get; }

        public WCItem(RestAPI api, string endpoint)
        {
            API = api;
            APIEndpoint = endpoint;
        }

        public async Task<T> Get(object id, Dictionary<string, string> parms = null) =>
            API.DeserializeJSon<T>(await API.SendHttpClientRequest(APIEndpoint + "/" + id, RequestMethod.GET, string.Empty, parms));

        public async Task<List<T>> GetAll(Dictionary<string, string> parms = null) =>
            API.DeserializeJSon<List<T>>(await API.SendHttpClientRequest(APIEndpoint, RequestMethod.GET, string.Empty, parms)) ?? new List<T>();

        public async Task<T> Add(T item, Dictionary<string, string> parms = null) =>
            API.DeserializeJSon<T>(await API.SendHttpClientRequest(APIEndpoint, RequestMethod.POST, item, parms));

        public async Task<T> Update(object id, T item, Dictionary<string, string> parms = null) =>
            API.DeserializeJSon<T>(await API.SendHttpClientRequest(APIEndpoint + "/" + id, RequestMethod.PUT, item, parms));

        public async Task<string> Delete(object id, bool force = false, Dictionary<string, string> parms = null)
        {
            parms = parms == null ? new Dictionary<string, string>() : new Dictionary<string, string>(parms);
            if (force) parms["force"] = "true";
            return await API.SendHttpClientRequest(APIEndpoint + "/" + id, RequestMethod.DELETE, string.Empty, parms);
        }

        /// <summary>Creates (batch.create), updates (batch.update) and deletes (batch.delete) in one request.</summary>
        public async Task<BatchObject<T>> UpdateRange(BatchObject<T> items, Dictionary<string, string> parms = null) =>
            API.DeserializeJSon<BatchObject<T>>(await API.SendHttpClientRequest(APIEndpoint + "/batch", RequestMethod.POST, items, parms));

        public Task<BatchObject<T>> AddRange(BatchObject<T> items, Dictionary<string, string> parms = null) => UpdateRange(items, parms);

        public Task<BatchObject<T>> DeleteRange(BatchObject<T> items, Dictionary<string, string> parms = null) => UpdateRange(items, parms);
    }

    /// <summary>Endpoint of a resource below a parent (products/{id}/variations, products/attributes/{id}/terms, orders/{id}/notes).</summary>
    public class WCSubItem<T>
    {
        protected readonly RestAPI API;
        public string ParentEndpoint { get; }
        public string APIEndpoint { get; }

        public WCSubItem(RestAPI api, string parentEndpoint, string endpoint)
        {
            API = api;
            ParentEndpoint = parentEndpoint;
            APIEndpoint = endpoint;
        }

        private string Path(object parentId) => ParentEndpoint + "/" + parentId + "/" + APIEndpoint;

        public async Task<T> Get(object id, object parentId, Dictionary<string, string> parms = null) =>
            API.DeserializeJSon<T>(await API.SendHttpClientRequest(Path(parentId) + "/" + id, RequestMethod.GET, string.Empty, parms));

        public async Task<List<T>> GetAll(object parentId, Dictionary<string, string> parms = null) =>
            API.DeserializeJSon<List<T>>(await API.SendHttpClientRequest(Path(parentId), RequestMethod.GET, string.Empty, parms)) ?? new List<T>();

        public async Task<T> Add(T item, object parentId, Dictionary<string, string> parms = null) =>
            API.DeserializeJSon<T>(await API.SendHttpClientRequest(Path(parentId), RequestMethod.POST, item, parms));

        public async Task<T> Update(object id, T item, object parentId, Dictionary<string, string> parms = null) =>
            API.DeserializeJSon<T>(await API.SendHttpClientRequest(Path(parentId) + "/" + id, RequestMethod.PUT, item, parms));

        public async Task<string> Delete(object id, object parentId, bool force = false, Dictionary<string, string> parms = null)
        {
            parms = parms == null ? new Dictionary<string, string>() : new Dictionary<string, string>(parms);
            if (force) parms["force"] = "true";
            return await API.SendHttpClientRequest(Path(parentId) + "/" + id, RequestMethod.DELETE, string.Empty, parms);
        }

        public async Task<BatchObject<T>> UpdateRange(object parentId, BatchObject<T> items, Dictionary<string, string> parms = null) =>
            API.DeserializeJSon<BatchObject<T>>(await API.SendHttpClientRequest(Path(parentId) + "/batch", RequestMethod.POST, items, parms));
    }
}
