/*
 * Helpers used when reading SOAP replies: one rebuilds an element tree under local names only, the
 * other converts an element's text to a requested type through that type's TypeDescriptor
 * converter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace valmeRa.Extensions
{
    public static class XElementExtensions
    {
        public static XElement RemoveNamespaces(this XElement root)
        {
            if (root == null)
            {
                return null;
            }

            if (!root.HasElements)
            {
                // A leaf keeps only its text; attributes are not copied at any level of the
                // rebuilt tree.
                return  new XElement(root.Name.LocalName) {Value = root.Value};
            }

            return new XElement(root.Name.LocalName, root.Elements().Select(el => el.RemoveNamespaces()));
        }

        public static T GetValue<T>(this XElement element)
        {
            return (T)ChangeType(typeof(T), element.Value);
        }
        
        private static object ChangeType(Type t, object value)
        {
            var tc = TypeDescriptor.GetConverter(t);
            // Invariant culture makes "1.5" parse the same under every locale; ConvertFrom throws
            // when the converter cannot turn the text into the type.
            return tc.ConvertFrom(null, CultureInfo.InvariantCulture, value);
        }
    }
}
