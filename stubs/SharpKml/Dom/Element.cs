// Stand-in for SharpKml.Dom.Element and KmlObject: the nodes of a parsed KML tree. Each element
// knows its parent; its children are what Engine's Flatten walks.
using System.Collections.Generic;

namespace SharpKml.Dom
{
    public abstract class Element
    {
        private readonly List<Element> _children = new List<Element>();

        public Element Parent { get; private set; }

        internal IReadOnlyList<Element> Children => _children;

        /// <summary>Hangs a child under this element and returns it; null is ignored.</summary>
        internal T AddChild<T>(T child) where T : Element
        {
            if (child != null)
            {
                child.Parent = this;
                _children.Add(child);
            }

            return child;
        }
    }

    /// <summary>An element that may carry an id attribute.</summary>
    public abstract class KmlObject : Element
    {
        public string Id { get; internal set; }
    }
}
