/*
 * Prepares a service result file for upload using the stored client-to-server id maps.
 * SetServerFileIds copies server ids onto the file, its sections and answers by matching client
 * ids, and leaves any unmatched item's ids as they were. RemoveSyncedImages clears an answer's
 * image when its recorded sync time equals the answer's finish time. Both walk file, then
 * sections, then answers.
 */
using System.Linq;
using CSharpFunctionalExtensions;
using dalvaNex.OnlineFiles;
using PSWCF27;
using Xamarin.Forms.Internals;

namespace velterio.AppServices
{
    public class ServerIdAllocationService
    {
        private readonly ServerFileIdReadRepository _serverFileIdReadRepository;
        
        public ServerIdAllocationService(ServerFileIdReadRepository serverFileIdReadRepository)
        {
            _serverFileIdReadRepository = serverFileIdReadRepository;
        }

        public void RemoveSyncedImages(Result_File wcfFile)
        {
            wcfFile.Sections?.ForEach(x => RemoveSyncedImages(x));
        }

        private void RemoveSyncedImages(Result_Section wcfSection)
        {
            wcfSection.Answers?.ForEach(x => RemoveSyncedImages(x));
        }

        private void RemoveSyncedImages(Result_Answer answer)
        {
            // An answer with no stored sync time keeps its image.
            if (answer.Answer_Image == null) return;
            var lastSyncTime = _serverFileIdReadRepository.GetImageSyncTime(answer.Client_Data_Answer_Id);
            if (!lastSyncTime.HasValue) return;
            // Only an exact match of sync time and finish time drops the image.
            if (lastSyncTime.Value == answer.Time_Finished) answer.Answer_Image = null;
        }
        
        public void SetServerFileIds(Result_File wcfFile)
        {
            // Execute runs only when a map exists for the file's client id; otherwise no ids are
            // set.
            _serverFileIdReadRepository.GetFileIdBag(wcfFile.Client_Data_File_Id).Execute(x =>
            {
                wcfFile.Data_File_Id = x.ServerId;
                wcfFile.Sections?.ForEach(ds => SetServerSectionIds(ds, x));
            });
        }
        
        /// <summary>
        /// FirstOrDefault returns null for an unmatched section, and the cast turns that into an
        /// empty Maybe, so that section's id and answers are left unchanged.
        /// </summary>
        private void SetServerSectionIds(Result_Section wcfSection, FileIdMap parentIdBag)
        {
            ((Maybe<DataSectionIdMap>)parentIdBag.SectionIdBags.FirstOrDefault(x => x.ClientId == wcfSection.Client_Data_Section_Id)).Execute(x =>
            {
                wcfSection.Data_Section_Id = x.ServerId;
                wcfSection.Answers?.ForEach(a => SetServerAnswerIds(a, x));
            });
            // Subsections are matched against the same file-level map, not the parent section's
            // map, and are visited whether or not the parent matched.
            wcfSection.SubSections?.ForEach(x => SetServerSectionIds(x, parentIdBag));
        }
        
        /// <summary>
        /// An answer without a matching client id keeps its existing Answer_Id.
        /// </summary>
        private void SetServerAnswerIds(Result_Answer wcfAnswer, DataSectionIdMap parentIdBag)
        {
            ((Maybe<AnswerIdMap>)parentIdBag.AnswerIdBags.FirstOrDefault(x => x.ClientId == wcfAnswer.Client_Data_Answer_Id)).Execute(x =>
            {
                wcfAnswer.Answer_Id = x.ServerId;
            });
        }
    }
}
