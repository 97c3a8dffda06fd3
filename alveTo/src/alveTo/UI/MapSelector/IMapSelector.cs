/*
 * Asynchronous map-type selection with optional custom maps and layer data, plus the pre-selection
 * and a reset.
 */
using System.Threading.Tasks;

using alveTo.UI.ViewModels.Maps;

namespace alveTo.UI.MapSelector
{
    public interface IMapSelector
    {
        Task<SelectedMap> SelectMapTypeAsync( bool includingCustom = true, ILayerDataProvider layerDataProvider = null);
        SelectedMap       GetPreSelection();
        void              ResetToDefault();
    }
}
