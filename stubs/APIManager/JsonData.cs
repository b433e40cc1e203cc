// Stand-in for the game's backend web API (APIManager): a response body read by field name and converted to the caller's type.
using System;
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
            // A field the response leaves out reads as its type's default
            result = new JsonData((token as JObject)?[binder.Name] ?? JValue.CreateNull());
            return true;
        }

        public override bool TryConvert(ConvertBinder binder, out object result)
        {
            result = token.Type == JTokenType.Null
                ? (binder.Type.IsValueType ? Activator.CreateInstance(binder.Type) : null)
                : token.ToObject(binder.Type);
            return true;
        }

        public override string ToString()
        {
            return token.ToString();
        }
    }
}
