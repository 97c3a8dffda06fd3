/*
 * Serves as the base for subform rows: a StackLayout that records every binding it sets, so those
 * bindings can be torn down when the cell is reloaded or disposed. AddBinding sets a binding and
 * records the property against its view. RemoveBindings clears each recorded view's binding
 * context and removes its recorded bindings. Dispose also clears this layout's context and walks
 * the child tree, clearing binding contexts and gesture recognizers.
 */
using System;
using System.Collections.Generic;
using Prism.Navigation;
using Xamarin.Forms;
using velterio.Extensions;
using velterio.ViewModels.Base;
using sysaVia.Files;


namespace velterio.Views.ViewCells
{
    public abstract class SubformCellBase : StackLayout, IDisposable
    {
        /// <summary>
        /// The service is looked up on every access and is null when the page's binding context is
        /// not a ViewModelBase.
        /// </summary>
        protected INavigationService NavigationService => (this.GetPage().BindingContext as ViewModelBase)?.NavigationService;

        public abstract void RefreshContent();

        /// <summary>
        /// Each bound view maps to the properties bound on it, so binding the same view twice gives
        /// one entry with two properties.
        /// </summary>
        private readonly Dictionary<View, List<BindableProperty>> _bindingMetaData = new Dictionary<View, List<BindableProperty>>();

        public virtual void Dispose()
        {
            RemoveBindings();
            BindingContext = null;
            CleanupViews(Children);
        }

        protected void AddBinding(View view, BindableProperty property, string path, BindingMode mode = BindingMode.TwoWay)
        {
            // A null converter sends the call to the plain SetBinding overload.
            AddBinding(view, property, path, null, mode);
        }

        protected void AddBinding(View view, BindableProperty property, string path, IValueConverter converter, BindingMode mode = BindingMode.TwoWay)
        {
            if (converter != null)
            {
                view.SetBinding(property, path, mode, converter);
            }
            else
            {
                view.SetBinding(property, path, mode);
            }

            // A second binding on a view already recorded is appended to that view's existing
            // list.
            if (_bindingMetaData.ContainsKey(view))
            {
                var bindings = _bindingMetaData[view];
                if (bindings == null) bindings = new List<BindableProperty>();
                bindings.Add(property);
            }
            else
            {
                var bindings = new List<BindableProperty> { property };
                _bindingMetaData.Add(view, bindings);
            }
        }
        protected void RemoveBindings()
        {
            foreach (var keyPair in _bindingMetaData)
            {
                var viewBindings = keyPair.Value;
                // The view's binding context is cleared before its bindings are removed. In
                // Cat3SubformCell the recorded view is the cell itself, so its own context is
                // reset here.
                keyPair.Key.BindingContext = null;
                if (viewBindings != null)
                {
                    foreach (var property in viewBindings)
                    {
                        keyPair.Key.RemoveBinding(property);
                    }
                    viewBindings.Clear();
                }
            }
            // Emptying the map lets the next round of AddBinding calls start fresh.
            _bindingMetaData.Clear();
        }

        /// <summary>
        /// The walk is recursive and depth-first, so children of nested layouts are reached too.
        /// Children are cleaned in place, not removed.
        /// </summary>
        private void CleanupViews(IEnumerable<Element> children)
        {
            foreach (var child in children)
            {
                var bindable = child as BindableObject;
                bindable.BindingContext = null;
                if (bindable is View view)
                {
                    view.GestureRecognizers.Clear();
                }

                if (bindable is Layout layout)
                {
                    CleanupViews(layout.Children);
                }
            }
        }
    }
}
