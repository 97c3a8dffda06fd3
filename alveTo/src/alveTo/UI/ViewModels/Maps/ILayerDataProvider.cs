/*
 * Exposes an observable collection of map layers for a LayeredMap to bind.
 */
using System.Collections.ObjectModel;

using alveTo.UI.Controls.Maps.LayeredMap;

namespace alveTo.UI.ViewModels.Maps
{
    public interface ILayerDataProvider
    {
        ObservableCollection< MapLayer> MapLayers { get; }
    }
}
