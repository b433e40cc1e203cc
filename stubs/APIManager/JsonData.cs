// Stand-in for the game's backend web API (APIManager): a response body read by field name and converted to the caller's type.
using System.Dynamic;
using Newtonsoft.Json.Linq;

namespace APIManager.Data
{
    public class JsonData : DynamicObject
    {
        private readonly JToken token;

        public JsonData(JToken token)
        {
            this.token = token;
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            var child = (token as JObject)?[binder.Name];
            result = child == null ? null : new JsonData(child);
            return true;
        }

        public override bool TryConvert(ConvertBinder binder, out object result)
        {
            result = token.ToObject(binder.Type);
            return true;
        }

        public override string ToString()
        {
            return token.ToString();
        }
    }
}
