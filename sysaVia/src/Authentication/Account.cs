/*
 * Account carries a user record whose fields are fixed when it is constructed, plus session state
 * that changes through its methods: the login flag, the last login and sync times, the favourite
 * form ids and the pending updates. SetFromOldData restores all of that session state in one call.
 * Login, Logout, OnSync and the favourite methods then move it forward. Each change to the pending
 * updates raises PropertyChanged for NumUpdates, so a bound view can refresh the count.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using velterio.Common;

namespace sysaVia.Authentication {

    public class Account : Entity, INotifyPropertyChanged {
        #region Auto-Generated

        public int Business_Id { get; }
        public string CFG { get; }
        public string Data_Bag { get; }
        public int Device_Id { get; }
        public string Device_Key { get; }
        public string Email { get; }
        public int Manager_Id { get; }
        public string Mobile { get; }
        public int Office_Id { get; }
        public Byte[] Photo { get; }
        public string Preferred_Name { get; }
        public int Role_Id { get; }
        public int Status_Id { get; }
        public string User_Login { get; }
        public string User_Password { get; }

        #endregion Auto-Generated    

        /// <summary>
        /// The id goes to the base Entity. Favourites start as an empty list, so the Contains
        /// checks in the favourite methods work before any restore.
        /// </summary>
        public Account(int id,
                       int business_Id,
                       string cFG,
                       string data_Bag,
                       int device_Id,
                       string device_Key,
                       string email,
                       int manager_Id,
                       string mobile,
                       int office_Id,
                       Byte[] photo,
                       string preferred_Name,
                       int role_Id,
                       int status_Id,
                       string user_Login,
                       string user_Password) : base(id) {
            Business_Id = business_Id;
            CFG = cFG;
            Data_Bag = data_Bag;
            Device_Id = device_Id;
            Device_Key = device_Key;
            Email = email;
            Manager_Id = manager_Id;
            Mobile = mobile;
            Office_Id = office_Id;
            Photo = photo;
            Preferred_Name = preferred_Name;
            Role_Id = role_Id;
            Status_Id = status_Id;
            User_Login = user_Login;
            User_Password = user_Password;
            FavouriteFormIds = new List<int>();
        }

        public bool IsLoggedIn { get; private set; }
        public DateTime LastLogin { get; private set; }
        public DateTime LastSync { get; private set; }
        public IEnumerable<int> FavouriteFormIds { get; private set; }

        AvailableUpdates _availableUpdates;
        public AvailableUpdates AvailableUpdates {
            // Falls back to AvailableUpdates.None while nothing is stored, including after null is
            // passed to SetPendingUpdates or SetFromOldData.
            get { return _availableUpdates ?? AvailableUpdates.None; }
            private set {
                _availableUpdates = value;
                // The event names NumUpdates, not AvailableUpdates, and fires on every assignment,
                // even when the value is unchanged.
                OnPropertyChanged(nameof(NumUpdates));
            }
        }
        public int NumUpdates => AvailableUpdates.TotalNumberOfUpdates;

        public void SetFromOldData(bool isLoggedIn,
                                   DateTime lastLogin,
                                   DateTime lastSync,
                                   IEnumerable<int> favouriteFormIds,
                                   AvailableUpdates pendingUpdates) {
            IsLoggedIn = isLoggedIn;
            LastLogin = lastLogin;
            LastSync = lastSync;
            // A null list becomes an empty one, so later Contains calls have something to search.
            FavouriteFormIds = favouriteFormIds ?? new List<int>();
            AvailableUpdates = pendingUpdates;
        }

        public void ResetLastSync() {
            // This puts LastSync back to DateTime.MinValue, the value it holds before any sync or
            // restore.
            LastSync = default(DateTime);
        }

        public void OnSync(DateTime syncTime) {
            LastSync = syncTime;
            // A completed sync clears the pending updates, which also raises the NumUpdates
            // change.
            AvailableUpdates = AvailableUpdates.None;
        }

        public void Login() {
            IsLoggedIn = true;
            // The time is stored in UTC, so compare it only with UTC values.
            LastLogin = DateTime.UtcNow;
        }

        public void Logout() {
            // LastLogin is left as it was.
            IsLoggedIn = false;
        }

        /// <summary>
        /// With favourites {3, 5}, ToggleFavourite(5) leaves {3}, and a second call gives {3, 5}
        /// again.
        /// </summary>
        public void ToggleFavourite(int formId) {
            if (FavouriteFormIds.Contains(formId)) {
                RemoveFavourite(formId);
            } else {
                AddFavourite(formId);
            }
        }

        public void AddFavourite(int formId) {
            if (!FavouriteFormIds.Contains(formId)) {
                // ToList copies the current favourites before Concat appends the id. Later changes
                // to a sequence passed in from outside therefore don't show up here.
                FavouriteFormIds = FavouriteFormIds
                    .ToList()
                    .Concat(new List<int> { formId });
            }
        }

        public void RemoveFavourite(int formId) {
            if (FavouriteFormIds.Contains(formId)) {
                var currentFavourites = FavouriteFormIds.ToList();
                // RemoveAll drops every copy of the id, including duplicates that came in with a
                // restored list.
                currentFavourites.RemoveAll(x => x == formId);
                FavouriteFormIds = currentFavourites;
            }
        }

        public void SetPendingUpdates(AvailableUpdates updates) {
            AvailableUpdates = updates;
        }

        public void OnPropertyChanged(string propertyName) {
            // The null-conditional call skips raising the event when nothing is subscribed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

}
