/*
 * Keeps one geometry renderer per map layer, in step with a bindable observable collection of
 * layers. Assigning MapLayers moves the change subscription to the new collection, disposes every
 * existing renderer and renders all new layers. Later collection changes become single additions,
 * single removals, replacements or a full clear. Renderers are keyed by layer Id, and rendering
 * runs one layer at a time behind a loading indicator shown on the main thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using Acr.UserDialogs;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Map = Xamarin.Forms.GoogleMaps.Map;

namespace alveTo.UI.Controls.Maps.LayeredMap
{
    public class LayeredMap : Map, IDisposable
    {
        public static readonly BindableProperty MapLayersProperty =  BindableProperty.Create(nameof(MapLayers),  typeof( ObservableCollection< MapLayer>), typeof(OfflineMap), propertyChanged: HandleMapLayersChanged);

        /// <summary>
        /// Live renderers keyed by MapLayer.Id; a layer gets an entry only after its rendering
        /// completed.
        /// </summary>
        private readonly Dictionary< string, IGeometryRenderer> _geometryLayers = new Dictionary<string, IGeometryRenderer>();

        private ObservableCollection< MapLayer> _mapLayers;

        protected LayeredMap() { }

        private static void
            HandleMapLayersChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            if (newvalue is ObservableCollection<MapLayer> collection) ((OfflineMap) bindable).MapLayers = collection;
        }


        ~LayeredMap()
        {
            MainThread.BeginInvokeOnMainThread(Dispose);

            GC.SuppressFinalize(this);
        }

        public ObservableCollection< MapLayer> MapLayers {
            get => _mapLayers;
            set {
                // Reference comparison: reassigning the same collection does nothing, not even a
                // redraw.
                if (_mapLayers == value) return;

                RemovePropertyChangedHandlers(_mapLayers);
                _mapLayers = value;
                AddPropertyChangedHandlers(_mapLayers);

                // Old renderers go before new layers render; setting null just empties the map,
                // since AddMapLayers returns on null.
                ClearMap();

                AddMapLayers(_mapLayers);
            }
        }

        public void Dispose()
        {
            DisposeInternal();
        }

        protected virtual void DisposeInternal()
        {
            ClearMap();
            // Also unsubscribes from the current collection.
            MapLayers = null;
        }

        public void ClearMap()
        {
            // Each renderer is cleared, then disposed; the dictionary is emptied afterwards, not
            // during enumeration.
            foreach (var geometryLayer in _geometryLayers.Values) {
                geometryLayer.Clear();
                geometryLayer.Dispose();
            }

            _geometryLayers.Clear();
        }

        private void AddPropertyChangedHandlers(IList mapLayers)
        {
            if (mapLayers == null) return;
            if (mapLayers is INotifyCollectionChanged observable) observable.CollectionChanged += MapLayersChanged;
        }

        private void RemovePropertyChangedHandlers(IList mapLayers)
        {
            if (mapLayers == null) return;
            if (mapLayers is INotifyCollectionChanged observable) observable.CollectionChanged -= MapLayersChanged;
        }

        private void MapLayersChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                RemovePropertyChangedHandlers(e.OldItems);

            if (e.NewItems != null)
                AddPropertyChangedHandlers(e.NewItems);

            switch (e.Action) {
                case NotifyCollectionChangedAction.Remove:
                {
                    var newItems = e.NewItems?.Cast<MapLayer>();
                    // Only the first removed item absent from NewItems is handled; in a plain
                    // Remove, NewItems is null, so that is the first old item.
                    var oldItem  = e.OldItems?.Cast<MapLayer>().FirstOrDefault(x => newItems == null || !newItems.Contains(x));

                    RemoveMapLayer(oldItem);
                    break;
                }
                case NotifyCollectionChangedAction.Add:
                {
                    var newItems = e.NewItems?.Cast<MapLayer>();
                    var oldItems = e.OldItems?.Cast<MapLayer>();
                    // Likewise one layer is added: the first new item not also in OldItems.
                    var newItem  = newItems?.FirstOrDefault(x => oldItems == null || !oldItems.Contains(x));
                    AddMapLayers(new[] {newItem});
                    break;
                }
                case NotifyCollectionChangedAction.Reset:
                    ClearMap();
                    break;
                case NotifyCollectionChangedAction.Replace:
                    // Replace disposes the renderers of every replaced layer, then renders all new
                    // ones in one batch.
                    foreach (var oldLayer in e.OldItems?.Cast<MapLayer>().ToList() ?? new List<MapLayer>()) RemoveMapLayer(oldLayer);
                    AddMapLayers(e.NewItems?.Cast<MapLayer>().ToList());
                    break;
                case NotifyCollectionChangedAction.Move:
                default:
                    break;
            }
        }

        /// <summary>
        /// Async void: callers return before rendering finishes, so an exception from a renderer
        /// is caught and logged here.
        /// </summary>
        private async void AddMapLayers(IEnumerable<MapLayer> layers)
        {
            // Null or empty input returns before the loading indicator is shown.
            if ((layers?.Any() ?? false) == false) return;
            try {
                MainThread.BeginInvokeOnMainThread(() => { UserDialogs.Instance.ShowLoading(); });
                // An exception ends the loop, so later layers are skipped and the failing one is
                // never registered.
                foreach (var mapLayer in layers ?? new MapLayer[0]) {
                    var layer = new GeometryRenderer(this, mapLayer.Stream);

                    await layer.RenderAsync();

                    // Add throws on an Id already present, which the catch logs.
                    _geometryLayers.Add(mapLayer.Id, layer);
                }
            }
            catch (Exception ex) {
                System.Diagnostics.Debug.WriteLine(ex);
            }
            finally {
                // Hidden in finally so the indicator goes away on success and failure alike.
                MainThread.BeginInvokeOnMainThread(() => { UserDialogs.Instance.HideLoading(); });
            }
        }

        private void RemoveMapLayer(MapLayer obj)
        {
            if (obj == null) return;
            if (!_geometryLayers.TryGetValue(obj.Id, out var geometryLayer)) return;

            geometryLayer.Clear();
            geometryLayer.Dispose();

            _geometryLayers.Remove(obj.Id);
        }
    }

    public class MapLayer
    {
        private readonly Stream _stream;

        /// <summary>
        /// Each instance gets a fresh Guid as 32 hex digits without hyphens, so layers with
        /// identical data still differ.
        /// </summary>
        private MapLayer() => Id = Guid.NewGuid().ToString("N");

        public MapLayer(Stream stream) : this() => _stream = stream;

        public MapLayer(FileResult fileData) : this() => FileData = fileData;

        public FileResult FileData { get; }

        public string Id { get; }

        /// <summary>
        /// Prefers the stored stream; otherwise blocks on opening the file, and yields null when
        /// neither source is set.
        /// </summary>
        public Stream Stream => _stream ?? FileData?.OpenReadAsync().Result;
    }
}
