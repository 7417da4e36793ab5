// Stand-in for I2 Localization's LocalizationParamsManager (I2.Loc): the named parameters that the
// Localize component on the same object applies to its text ("{[NAME]}" becomes the value). The
// parameters are kept in a list, so a copy of the object gets its own copy of them.
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    public class LocalizationParamsManager : MonoBehaviour
    {
        private List<KeyValuePair<string, string>> parameters = new List<KeyValuePair<string, string>>();

        // Sets a parameter; with localize, the object's Localize shows its text again at once.
        public void SetParameterValue(string ParamName, string ParamValue, bool localize = true)
        {
            int index = parameters.FindIndex(p => p.Key == ParamName);
            var parameter = new KeyValuePair<string, string>(ParamName, ParamValue);
            if (index >= 0)
            {
                parameters[index] = parameter;
            }
            else
            {
                parameters.Add(parameter);
            }
            if (localize)
            {
                var target = GetComponent<Localize>();
                if (target != null)
                {
                    target.OnLocalize();
                }
            }
        }

        // The value a parameter was given, else null.
        public string GetParameterValue(string ParamName)
        {
            int index = parameters.FindIndex(p => p.Key == ParamName);
            return index >= 0 ? parameters[index].Value : null;
        }

        internal string Apply(string text)
        {
            foreach (var p in parameters)
            {
                text = text.Replace("{[" + p.Key + "]}", p.Value ?? string.Empty);
            }
            return text;
        }
    }
}
