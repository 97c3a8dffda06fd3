/*
 * These classes describe a map choice: a standard map type, an offline map by name, or custom
 * layers. OfflineMapsOption is the menu label, and OfflineMapSavePattern is the stored prefix.
 * Offline display text reads "Offline Maps: " followed by the name, and a layers map has null
 * display text.
 */
using Xamarin.Forms.GoogleMaps;

namespace alveTo.UI.MapSelector
{
    public class SelectedMap
    {
        public MapType? MapType { get; set; }
        
        public virtual string MapTypeDisplayText => MapType?.ToString();
    }

    public class SelectedOfflineMap : SelectedMap
    {
        public const string OfflineMapsOption = "Offline Maps";
        
        public static readonly string OfflineMapSavePattern = "Offline Maps,";
        private static readonly string OfflineMapPattern = "Offline Maps:";

        public string MapName { get; set; }
        
        public override string MapTypeDisplayText => $"{OfflineMapPattern} {MapName}";
    }

    public class SelectedLayersMap : SelectedMap
    {
        public const string CustomLayersOption = "Layers";
    }
}
