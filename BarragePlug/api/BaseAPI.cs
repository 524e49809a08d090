/*
 * InvokeAsync sends a method name and data through the Messager and deserializes the returned text
 * as JSON into T with Newtonsoft.Json.
 */
using MessageChannel;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace BarragePlug.api
{
    public class BaseAPI
    {
        protected Messager messager;
        public BaseAPI(Messager _messager)
        {
            messager = _messager;
        }

        protected async Task<T> InvokeAsync<T>(string method, object data) where T : class
        {
            string text = await messager.InvokeAsync(method, data);
            return JsonConvert.DeserializeObject<T>(text);
        }
    }

}
