/*
 * Lists the saved offline maps, letting the user search, sort, open or delete them, and starts
 * navigation to the save-map page. Map headers are reloaded from the repository on each navigation
 * here and after each delete; FilteredMaps recomputes filtering and sorting from AllMaps,
 * SearchText and SortBy on every read. Choosing a map loads it in full, sends it through the
 * Xamarin.Forms MessagingCenter under MessageCentreSubscribeString, and navigates back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Prism.Commands;
using Prism.Navigation;
using velterio.Helpers;
using alveTo.UI.ViewModels;
using alveTo.OfflineMaps;
using alveTo;
using Color = Xamarin.Forms.Color;
using System.Linq;
using alveTo.Mappers;
using velterio.Services.Dialog;
using Xamarin.Essentials;
using Map = Xamarin.Forms.GoogleMaps.Map;
using velterio.Common.UI.Services;

namespace velterio.ViewModels
{
    public class OfflineMapViewModel : ViewModelBase
    {
        private readonly IOfflineMapRepository _offlineMapRepository;
        private readonly IDialogService _dialogService;
        /// <summary>
        /// Subscribers must use this same key to receive the SavedMap sent by GoToMap.
        /// </summary>
        public static string MessageCentreSubscribeString = "OfflineMaps";

        public DelegateCommand NewMapCommand { get; set; } // Commands are technically 'events'
        public DelegateCommand<MapHeader> CellMenuCommand { get; set; }

        /// <summary>
        /// Starts empty so that FilteredMaps can be read before the first navigation fills it.
        /// </summary>
        private IEnumerable<MapHeader> _allMaps = new List<MapHeader>();
        public OfflineMapViewModel(IOfflineMapRepository offlineMapRepository, INavigationService navigationService, IDialogService dialogService, GlobalUIInfoFacade globalUIInfo) : base(navigationService, globalUIInfo)
        {
            _offlineMapRepository = offlineMapRepository;
            _dialogService = dialogService;

            NewMapCommand = new DelegateCommand(NewMapEvent,
                () => !IsLoading && !IsInitialising);
            CellMenuCommand = new DelegateCommand<MapHeader>((MapHeader p) => CellMenuEvent(p), (p) => true);
            SortCommand = new DelegateCommand(SortEvent, () => true);
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // ToList keeps a snapshot, so the repository is not queried again each time
            // FilteredMaps is read.
            AllMaps = _offlineMapRepository.GetMapHeaders().ToList();
            base.OnNavigatedTo(parameters);
        }

        private IEnumerable<MapHeader> AllMaps
        {
            get { return _allMaps; }
            // Only FilteredMaps is raised because the view binds to it, not to this private list.
            set { _allMaps = value; RaisePropertyChanged(nameof(FilteredMaps)); }
        }

        public IEnumerable<MapHeader> FilteredMaps
        {
            get
            {
                // Sorting is descending, so names run Z to A, sizes run largest first and download
                // times run newest first.
                return AllMaps
                    .Where(x => x.MapName.CaselessContains(SearchText))
                    .OrderByDescending(x => OrderMaps(x));
            }
        }

        private MapHeader _selectedMap = null;
        public MapHeader SelectedMap
        {
            get => _selectedMap;
            set
            {
                _selectedMap = value;
                RaisePropertyChanged(nameof(SelectedMap));
                // Setting null only clears the selection; any other value at once opens that map.
                if (value != null)
                    GoToMap(value.MapName);
            }
        }

        private string _searchText = "";
        public string SearchText
        {
            get => _searchText;
            set
            {
                if(value != _searchText)
                {
                    // A null value is stored as an empty string, so the search filter never
                    // receives null.
                    _searchText = value ?? "";
                    RaisePropertyChanged(nameof(FilteredMaps));
                }
            }
        }

        /// <summary>
        /// GoBackAsync is not awaited, so this returns before the back navigation finishes.
        /// </summary>
        private void GoToMap(string mapName) // Sends the map through the message centre
        {
            SavedMap map = _offlineMapRepository.GetFullMap(mapName);
            Xamarin.Forms.MessagingCenter.Send(this, MessageCentreSubscribeString, map);
            NavigationService.GoBackAsync();
        }

        private async void NewMapEvent()
        {
            await NavigationService.NavigateAsync("SaveMapView");
        }

        private async void CellMenuEvent(MapHeader header)
        {
            // Only the "Delete" button leads on; Cancel or any other result does nothing.
            var res = await _dialogService.ShowActionSheetAsync($"Menu for {header.MapName}:", "Cancel", null, "Delete");
            if (res == "Delete")
                DeleteEvent(header);
        }

        private async void DeleteEvent(MapHeader header)
        {
            // The delete goes ahead only when the typed text starts with d or D; the list is
            // reloaded whether or not anything was deleted.
            if(await _dialogService.TextConfirm("Confirm Delete", $"Delete {header.MapName}?\nType 'd' or 'D' in the box below.", (text) => text.FirstOrDefault() == 'd' || text.FirstOrDefault() == 'D'))
            {
                _offlineMapRepository.DeleteMap(header.MapName);
            }
            AllMaps = _offlineMapRepository.GetMapHeaders().ToList();
        }

        /// <summary>
        /// An empty value, like "Date", sorts by download time.
        /// </summary>
        private string _sortBy = "";
        public string SortBy
        {
            get => _sortBy;
            set
            {
                _sortBy = value;
                RaisePropertyChanged(nameof(FilteredMaps));
            }
        }

        public DelegateCommand SortCommand { get; set; }

        private async void SortEvent()
        {
            var res = await _dialogService.ShowActionSheetAsync("Sort By:", "Cancel", null, new string[]{"Date", "Name", "Size"});
            // Choosing Cancel keeps the previous sort order.
            if(res != "Cancel")
                SortBy = res;
        }

        /// <summary>
        /// Keys are of different types per case, but each sort uses a single case, so all keys
        /// compared are of the same type.
        /// </summary>
        private object OrderMaps(MapHeader x)
        {
            switch (SortBy) 
            {
                case "Name":
                    return x.MapName;
                case "Size":
                    return x.DownloadSize;
                default:
                    return x.TimeOfDownload;
            }
        }
    }
}
