// Stand-in for PlayFab.Json.JsonObject: a JSON object as a dictionary (what a cloud script's
// FunctionResult arrives as). ToString gives the JSON text.
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PlayFab.Json
{
    public class JsonObject : Dictionary<string, object>
    {
        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
