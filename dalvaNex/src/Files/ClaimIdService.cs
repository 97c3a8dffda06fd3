/*
 * Reserves blocks of row Ids for result files, result sections and answers by inserting empty rows
 * and reading back each new row's Id. ClaimIdsForFile runs all the inserts inside one transaction
 * and then hands the Ids to a FileIdBag as three enumerators, one for each kind.
 */
using System;
using System.Linq;
using dalvaNex.Common;
using sysaVia.FileFormServices;
using SQLite;

namespace dalvaNex.Files
{
    public class ClaimIdService : IClaimIdService
    {
        private readonly SQLiteConnection _database;

        public ClaimIdService(IPlatformSqlite database)
        {
            _database = database.Connection;
        }

        private int ClaimNewFileId()
        {
            var newResultFile = new ResultFile();
            _database.Insert(newResultFile);
            return newResultFile.Id;
        }

        private int ClaimNewResultSectionId()
        {
            var newResultSection = new ResultSection();
            _database.Insert(newResultSection);
            return newResultSection.Id;
        }

        private int ClaimNewAnswerId()
        {
            var newResultAnswer = new ResultAnswer();
            _database.Insert(newResultAnswer);
            return newResultAnswer.Id;
        }


        public FileIdBag ClaimIdsForFile(int numFileIds, int numSectionIds, int numAnswerIds)
        {
            _database.BeginTransaction();
            // ToList forces each lazy Select to run its inserts now, inside the transaction.
            // Without it, the inserts would run only when the bag's enumerators are read, which is
            // after Commit. A count of zero gives an empty enumerator.
            var idBag = new FileIdBag(
                Enumerable.Range(0, numFileIds).Select(x => ClaimNewFileId()).ToList().GetEnumerator(),
                Enumerable.Range(0, numSectionIds).Select(x => ClaimNewResultSectionId()).ToList().GetEnumerator(),
                Enumerable.Range(0, numAnswerIds).Select(x => ClaimNewAnswerId()).ToList().GetEnumerator()
                );

            _database.Commit();

            return idBag;
        }
    }
}
