/*
 * Converts accounts between the stored row type LocalAccount and the Account object, in both
 * directions. ConvertDatabaseAccount builds the Account from the row's identity columns, parses
 * the id-list columns into an AvailableUpdates set, and applies the login, sync and favourite
 * fields through SetFromOldData. ConvertAccountToDatabase writes all of these back into a new
 * LocalAccount. Update id lists use ";" as the separator and favourite form ids use ",", and each
 * direction must use the same separator for a stored row to read back correctly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using velterio.Common.Helpers;
using sysaVia.Authentication;

namespace dalvaNex.Accounts
{
    public class AccountMapper
    {
        /// <summary>
        /// Only a row whose Autologin is exactly 1 produces a logged-in account; 0 or any other
        /// value gives false.
        /// </summary>
        public Account ConvertDatabaseAccount(LocalAccount databaseAccount)
        {
            var account = new Account(
                databaseAccount.Id,
                databaseAccount.Business_Id,
                databaseAccount.CFG,
                databaseAccount.Data_Bag,
                databaseAccount.Device_Id,
                databaseAccount.Device_Key,
                databaseAccount.Email,
                databaseAccount.Manager_Id,
                databaseAccount.Mobile,
                databaseAccount.Office_Id,
                databaseAccount.Photo,
                databaseAccount.Preferred_Name,
                databaseAccount.Role_Id,
                databaseAccount.Status_Id,
                databaseAccount.User_Login,
                databaseAccount.User_Password);

            // Each id-list column is a ";"-separated string that ToIntArray turns into a
            // List<int>; together the seven lists become the pending updates passed to
            // SetFromOldData below.
            var availableUpdates = new AvailableUpdates(
                formIds: databaseAccount.FormIds.ToIntArray(";").ToList(),
                catalogIds: databaseAccount.CatalogIds.ToIntArray(";").ToList(),
                listIds: databaseAccount.ListIds.ToIntArray(";").ToList(),
                assetIds: databaseAccount.AssetIds.ToIntArray(";").ToList(),
                businessIds: databaseAccount.BusinessIds.ToIntArray(";").ToList(),
                jobIds: databaseAccount.JobIds.ToIntArray(";").ToList(),
                projectIds: databaseAccount.ProjectIds.ToIntArray(";").ToList());

            //=============OLD DATA=============
            account.SetFromOldData(
                isLoggedIn: databaseAccount.Autologin == 1,
                lastLogin: databaseAccount.LastLogin,
                lastSync: databaseAccount.LastSyncWithServer,
                favouriteFormIds: ConvertOldFormIds(databaseAccount.FavouriteFormIDs),
                pendingUpdates: availableUpdates);

            return account;
        }

        private IEnumerable<int> ConvertOldFormIds(string oldFormIds)
        {
            // Splits on commas, parses each piece and drops every piece that comes out as 0, which
            // covers both pieces that fail to parse and real zeros. For example, "4, x,,7" gives
            // "4"→4, " x"→0, ""→0 and "7"→7, so the result is 4 and 7. A null, empty or blank
            // string gives no ids. The query is lazy and only runs when the caller enumerates it.
            return (string.IsNullOrWhiteSpace(oldFormIds) ? new string[0] : oldFormIds.Split(',')).Select(x =>
            {
                int i;
                return int.TryParse(x, out i) ? i : 0;
            }).Where(x => x != 0);
        }

        public LocalAccount ConvertAccountToDatabase(Account account)
        {
            // A null FavouriteFormIds is written as an empty string, so string.Join never receives
            // null. Id is read through the velterio.Common.Entity type. The update id lists are
            // joined with ";" to match the parsing in ConvertDatabaseAccount.
            return new LocalAccount
            {
                Autologin = account.IsLoggedIn ? 1 : 0,
                LastLogin = account.LastLogin,
                LastSyncWithServer = account.LastSync,
                FavouriteFormIDs = string.Join(",", account.FavouriteFormIds ?? new int[0]),
                NumDownloadableUpdates = account.NumUpdates,

                Id = ((velterio.Common.Entity)account).Id,
                Business_Id = account.Business_Id,
                CFG = account.CFG,
                Data_Bag = account.Data_Bag,
                Device_Id = account.Device_Id,
                Device_Key = account.Device_Key,
                Email = account.Email,
                Manager_Id = account.Manager_Id,
                Mobile = account.Mobile,
                Office_Id = account.Office_Id,
                Photo = account.Photo,
                Preferred_Name = account.Preferred_Name,
                Role_Id = account.Role_Id,
                Status_Id = account.Status_Id,
                User_Login = account.User_Login,
                User_Password = account.User_Password,

                FormIds = account.AvailableUpdates.FormIds.ConvertToString(";"),
                CatalogIds = account.AvailableUpdates.CatalogIds.ConvertToString(";"),
                ListIds = account.AvailableUpdates.ListIds.ConvertToString(";"),
                AssetIds = account.AvailableUpdates.AssetIds.ConvertToString(";"),
                BusinessIds = account.AvailableUpdates.BusinessIds.ConvertToString(";"),
                JobIds = account.AvailableUpdates.JobIds.ConvertToString(";"),
                ProjectIds = account.AvailableUpdates.ProjectIds.ConvertToString(";")
            };
        }
    }
}
