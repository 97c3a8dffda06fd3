/*
 * Contract for a disposable renderer that renders asynchronously and can be cleared.
 */
using System;
using System.Threading.Tasks;

namespace alveTo.UI.Controls.Maps.LayeredMap
{
    public interface IGeometryRenderer : IDisposable
    {
        Task RenderAsync();

        void Clear();
    }
}
