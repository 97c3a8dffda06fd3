// Stand-in for SharpKml.Engine's Element.Flatten(): the element and all that lies under it.
using System.Collections.Generic;
using SharpKml.Dom;

namespace SharpKml.Engine
{
    public static class ElementExtensions
    {
        /// <summary>The element, then each child's subtree in document order (depth first).</summary>
        public static IEnumerable<Element> Flatten(this Element element)
        {
            if (element == null)
            {
                yield break;
            }

            var pending = new Stack<Element>();
            pending.Push(element);
            while (pending.Count > 0)
            {
                var current = pending.Pop();
                yield return current;
                for (var i = current.Children.Count - 1; i >= 0; i--)
                {
                    pending.Push(current.Children[i]);
                }
            }
        }
    }
}
