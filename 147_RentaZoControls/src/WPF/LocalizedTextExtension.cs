using System;
using System.Linq;
using System.Windows.Markup;
using System.Xaml;
using RentaZo.Common;

namespace RentaZo.Controls
{
    /// <summary>
    /// Markup extension <c>{l:LocalizedText Key}</c>: the localized string of Key. A key written
    /// <c>Key(Prop1,Prop2)</c> gives the string of Key formatted with the values of those properties
    /// of the view that holds the markup (its root object), read when the markup is loaded.
    /// Written from its callers (the package import wizard's views); no part holds it.
    /// </summary>
    [MarkupExtensionReturnType(typeof(string))]
    public class LocalizedTextExtension : MarkupExtension
    {
        public LocalizedTextExtension()
        {
        }

        public LocalizedTextExtension(string key)
        {
            Key = key;
        }

        [ConstructorArgument("key")]
        public string Key { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (string.IsNullOrEmpty(Key))
            {
                return string.Empty;
            }

            var key = Key;
            string[] argumentNames = null;
            var open = key.IndexOf('(');
            if (open > 0 && key.EndsWith(")"))
            {
                argumentNames = key.Substring(open + 1, key.Length - open - 2).Split(',').Select(a => a.Trim()).Where(a => a.Length > 0).ToArray();
                key = key.Substring(0, open);
            }

            var text = RentaZoResourceManager.Instance.GetString(key);
            if (argumentNames == null || argumentNames.Length == 0 || text == null)
            {
                return text;
            }

            var root = (serviceProvider?.GetService(typeof(IRootObjectProvider)) as IRootObjectProvider)?.RootObject;
            var arguments = argumentNames.Select(name => root?.GetType().GetProperty(name)?.GetValue(root)).ToArray();
            return string.Format(text, arguments);
        }
    }
}
