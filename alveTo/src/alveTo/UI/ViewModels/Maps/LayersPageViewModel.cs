/*
 * A page model for editing the map layers passed in through navigation. It adds a layer either
 * from a question data stream or from a KML/KMZ file picked on the device, and it removes layers
 * on request. Going back completes LayersAddedCompletionSource, so a caller awaiting it can resume
 * with the edited collection.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading.Tasks;
using alveTo.UI.Controls.Maps.LayeredMap;
using velterio.Services.Dialog;
using Prism.Navigation;
using velterio.Common.UI.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace alveTo.UI.ViewModels.Maps
{
    public class LayersPageViewModel : ViewModelBase, IInitialize
    {
        public const string LayersKey = "LayersPageViewModel.Layers";
        public const string LayerDataKey = "LayersPageViewModel.Layers.Question.Stream";

        private readonly IDialogService _dialogService;
        /// <summary>
        /// Index 0 adds the question stream as a layer. The other option falls through to the file
        /// picker.
        /// </summary>
        private readonly string[] _pickerOptions = {"From question", "From a local file"};
        private ObservableCollection<MapLayer> _layers;
        private Command _addLayerCommand;
        private Command<MapLayer> _deleteLayerCommand;
        private Stream _layerStream;
        
        public LayersPageViewModel(IDialogService dialogService,
            INavigationService navigationService,
            GlobalUIInfoFacade globalUIInfo) : base(navigationService, globalUIInfo)
        {
            _dialogService = dialogService;
        }

        public Command AddLayerCommand
        {
            // The command is created on first access and then reused.
            get { return _addLayerCommand ?? (_addLayerCommand = new Command(async () => await AddLayerAsync())); }
        }

        public Command<MapLayer> DeleteLayerCommand
        {
            get
            {
                return _deleteLayerCommand ?? (_deleteLayerCommand =
                           new Command<MapLayer>(async mapLayer => await DeleteLayerAsync(mapLayer)));
            }
        }

        public TaskCompletionSource<bool> LayersAddedCompletionSource { get; set; }
        public ObservableCollection<MapLayer> Layers
        {
            get { return _layers; }
            private set { SetProperty(ref _layers, value); }
        }

        protected override void OnBackButtonPressed()
        {
            // TrySetResult is used so that a source that is already completed, or a second back
            // press, does not throw.
            LayersAddedCompletionSource?.TrySetResult(true);
            base.OnBackButtonPressed();
        }

        public void Initialize(INavigationParameters parameters)
        {
            var layers = parameters.GetValue<ObservableCollection<MapLayer>>(LayersKey);
            _layerStream = parameters.GetValue<Stream>(LayerDataKey);
            
            // When no layers are passed in, an empty collection is used so that adding still
            // works.
            if (layers == null)
            {
                layers = new ObservableCollection<MapLayer>();
            }
            
            Layers = layers;

        }
        
        private async Task AddLayerAsync()
        {
            // The source prompt appears only when a stream was passed in and it is not
            // Stream.Null. Otherwise the file picker opens directly.
            if (_layerStream != null && _layerStream != Stream.Null)
            {
                var choice = await _dialogService.ShowActionSheetAsync("Source", "Cancel", null, _pickerOptions);
                
                if (choice == "Cancel")
                {
                    return;
                }
                
                // "From a local file" continues to the permission check and picker below.
                if (_pickerOptions.IndexOf(choice) == 0)
                {
                    Layers.Add(new MapLayer(_layerStream));
                    return;
                }
            }
            
            // The storage read permission is requested only when it is not already granted. If it
            // is still denied, the method returns without adding anything.
            var status = await Permissions.CheckStatusAsync<Permissions.StorageRead>();
            if (status != PermissionStatus.Granted)
            {
                status = await Permissions.RequestAsync<Permissions.StorageRead>();
            }

            if (status != PermissionStatus.Granted)
            {
                return;
            }
            
            var customMapFile = await FilePicker.PickAsync();

            // A cancelled pick or a name not ending in kml or kmz is ignored. The check ignores
            // case, so "Trail.KMZ" is accepted.
            if (customMapFile == null ||
                (!customMapFile.FileName.EndsWith("kml", StringComparison.InvariantCultureIgnoreCase) &&
                 !customMapFile.FileName.EndsWith("kmz", StringComparison.InvariantCultureIgnoreCase)))
            {
                return;
            }

            var layer = new MapLayer(customMapFile);
            Layers.Add(layer);
        }

        private Task DeleteLayerAsync(MapLayer mapLayer)
        {
            // Deleting a layer that is not in the list does nothing.
            if (Layers.Contains(mapLayer))
            {
                Layers.Remove(mapLayer);
            }

            return Task.CompletedTask;
        }
    }
}
