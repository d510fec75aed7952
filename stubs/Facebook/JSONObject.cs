// Stand-in for the JSON object of the social service's answers: the named string fields of one
// object.
using System.Collections.Generic;

namespace Facebook
{
    public class JSONObject
    {
        private readonly Dictionary<string, string> fields = new Dictionary<string, string>();

        public string GetField(string name)
        {
            string value;
            return fields.TryGetValue(name, out value) ? value : null;
        }
    }
}
