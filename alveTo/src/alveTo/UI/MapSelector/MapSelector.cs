/*
 * Shows an action sheet of map types and turns the chosen option into a SelectedMap. The choice is
 * stored in Preferences under "map_type" so GetPreSelection can restore it later. Standard types
 * are saved by their enum name, which matches the option labels, and offline maps are saved as the
 * "Offline Maps," prefix plus the map name. Layer maps are never saved. Choosing the offline
 * option asks for a map name, and choosing Layers opens the layers page before returning.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using alveTo.UI.ViewModels.Maps;
using velterio.Services.Dialog;
using velterio.Views;
using velterio.geo.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms.GoogleMaps;

namespace alveTo.UI.MapSelector
{
    public class MapSelector : IMapSelector
    {
        private const string StreetOption = "Street";
        private const string SatelliteOption = "Satellite";
        private const string HybridOption = "Hybrid";
        private const string CancelOption = "Cancel";
        private const string SavedMapTypeKey = "map_type";
        
        /// <summary>
        /// Hybrid is the fallback. The same instance is returned every time no preference is saved.
        /// </summary>
        private static readonly SelectedMap DefaultMapOption= new SelectedMap {MapType = MapType.Hybrid};
        private static readonly System.Collections.Generic.IEnumerable<string> NormalMapTypeOptions = new[]
        {
            StreetOption, SatelliteOption, HybridOption
        };

        private readonly Lazy<IDialogService> _dialogService;

        public MapSelector(Lazy<IDialogService> dialogService)
        {
            _dialogService = dialogService;
        }

        public async Task<SelectedMap> SelectMapTypeAsync(bool includingCustom = true, ILayerDataProvider layerDataProvider = null)
        {
            var options = NormalMapTypeOptions;

            // The offline entry appears only when custom options are allowed, and Layers appears
            // only when a layer data provider is also given.
            if (includingCustom)
            {
                options = options.Concat(new[] {SelectedOfflineMap.OfflineMapsOption});

                if (layerDataProvider != null)
                {
                    options = options.Concat(new[] {SelectedLayersMap.CustomLayersOption});
                }
            }
            
            var selection = await _dialogService.Value.ShowActionSheetAsync(string.Empty, CancelOption, null, options.ToArray());

            if (selection == CancelOption)
            {
                return null;
            }
            
            // A null result, such as an offline pick with no name, is returned without being
            // saved.
            var selectedMap = await GetSelectedMapTypeAsync(selection, layerDataProvider);

            if (selectedMap != null)
            {
                SavePreSelection(selectedMap);
            }

            return selectedMap;
        }

        public SelectedMap GetPreSelection()
        {
            // With nothing saved, the default Hybrid option is returned.
            var option = Preferences.Get(SavedMapTypeKey, string.Empty);
            if (string.IsNullOrEmpty(option))
            {
                return DefaultMapOption;
            }

            return GetMapType(option);
        }

        public void ResetToDefault()
        {
            SavePreSelection(DefaultMapOption);
        }

        private SelectedMap GetMapType(string selection)
        {
            switch (selection)
            {
                case StreetOption:
                    return new SelectedMap {MapType = MapType.Street};
                case HybridOption:
                    return new SelectedMap {MapType = MapType.Hybrid};
                case SatelliteOption:
                    return new SelectedMap {MapType = MapType.Satellite};
                default:
                    // The name follows the 13-character prefix. For example, "Offline Maps,Trail"
                    // gives a map name of "Trail".
                    if (selection.StartsWith(SelectedOfflineMap.OfflineMapSavePattern))
                    {
                        var nameIndex = SelectedOfflineMap.OfflineMapSavePattern.Length;
                        var mapName = selection.Substring(nameIndex, selection.Length - nameIndex).Trim();
                        return new SelectedOfflineMap {MapName = mapName};
                    }

                    break;
            }

            // Any saved string that is neither a standard name nor offline-prefixed gives a
            // SelectedLayersMap.
            return new SelectedLayersMap();
        }

        private async Task<SelectedMap> GetSelectedMapTypeAsync(string mapTypeSelection,
            ILayerDataProvider layerDataProvider = null)
        {
            if (NormalMapTypeOptions.Contains(mapTypeSelection))
            {
                return GetMapType(mapTypeSelection);
            }
            
            // The offline choice asks for a map name. An empty or null name cancels and returns
            // null.
            if (mapTypeSelection.StartsWith(SelectedOfflineMap.OfflineMapsOption))
            {
                var mapName = await OfflineMapView.GetOfflineMapNameAsync();
                if (string.IsNullOrEmpty(mapName))
                {
                    return null;
                }

                return new SelectedOfflineMap {MapName = mapName};
            }

            // Any other selection opens the layers page with the provider and waits for it before
            // returning a layers map.
            await LayersPage.AddLayersAsync(layerDataProvider);
            return new SelectedLayersMap();
        }
        
        
        #region pre-selection
        /// <summary>
        /// Nothing is stored when the selection string is empty. This leaves the previous
        /// preference in place for layer maps, offline maps without a name, and maps with no
        /// MapType.
        /// </summary>
        private void SavePreSelection(SelectedMap selectedMap)
        {
            if (selectedMap == null)
            {
                return;
            }

            var selection = GetSelectionStringType(selectedMap);

            if (!string.IsNullOrEmpty(selection))
            {
                Preferences.Set(SavedMapTypeKey, selection);
            }
        }
        
        private string GetSelectionStringType(SelectedMap selectedMap)
        {
            string selectedOptionString = string.Empty;
            
            // The subclass cases come before default, so only plain SelectedMap instances reach
            // the enum-name branch.
            switch (selectedMap)
            {
                case SelectedOfflineMap offlineMap:
                    if (!string.IsNullOrEmpty(offlineMap.MapName))
                    {
                        selectedOptionString = SelectedOfflineMap.OfflineMapSavePattern + offlineMap.MapName;
                    }
                    break;
                case SelectedLayersMap _:
                    break;
                default:
                    // For example, MapType.Satellite is stored as "Satellite", which
                    // GetMapType(string) reads back as Satellite.
                    selectedOptionString = GetMapType(selectedMap.MapType);
                    break;
            }

            return selectedOptionString;
        }
        
        private string GetMapType(MapType? mapType)
        {
            return mapType.HasValue ? Enum.GetName(typeof(MapType), mapType) : string.Empty;
        }
        #endregion
    }
}
