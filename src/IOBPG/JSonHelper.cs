using Newtonsoft.Json;

namespace IOBPG
{
    /// <summary>
    /// JSON of the IOB payment-gateway request and response objects.
    /// </summary>
    public class JSonHelper
    {
        public string ConvertObjectToJSon<T>(T obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        public T ConvertJSonToObject<T>(string strJson)
        {
            return JsonConvert.DeserializeObject<T>(strJson);
        }
    }
}
