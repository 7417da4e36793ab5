// Stand-in for I2 Localization's Localize component (I2.Loc.Localize): it shows a term on the text
// widget of its object. No translation data is written, so the text is the term itself with the
// parameters of the object's LocalizationParamsManager applied ("{[NAME]}" becomes its value). The
// text is kept in Text and written to the object's text widget (uGUI Text or TextMeshPro), found by
// type name.
using System;
using System.Reflection;
using UnityEngine;

namespace I2.Loc
{
    public class Localize : MonoBehaviour
    {
        private static readonly string[] s_TextTypes = { "UnityEngine.UI.Text", "TMPro.TMP_Text", "TMPro.TextMeshProUGUI", "TMPro.TextMeshPro" };

        // The term shown, and its text once the parameters are applied.
        public string Term { get; private set; }
        public string Text { get; private set; }

        public void SetTerm(string primary)
        {
            Term = primary;
            OnLocalize();
        }

        internal void OnLocalize()
        {
            string text = ScriptLocalization.Get(Term) ?? string.Empty;
            foreach (var parameters in GetComponents<LocalizationParamsManager>())
            {
                text = parameters.Apply(text);
            }
            Text = text;
            foreach (var c in GetComponents<Component>())
            {
                var property = TextProperty(c.GetType());
                if (property != null)
                {
                    property.SetValue(c, text);
                    break;
                }
            }
        }

        // The writable "text" property of a text widget type (the most derived one), else null.
        private static PropertyInfo TextProperty(Type type)
        {
            bool isText = false;
            for (var t = type; t != null && !isText; t = t.BaseType)
            {
                isText = Array.IndexOf(s_TextTypes, t.FullName) >= 0;
            }
            for (var t = type; isText && t != null; t = t.BaseType)
            {
                var property = t.GetProperty("text", BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (property != null && property.CanWrite && property.PropertyType == typeof(string))
                {
                    return property;
                }
            }
            return null;
        }
    }
}
