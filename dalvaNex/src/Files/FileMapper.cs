/*
 * Converts between the in-memory tree of sysaVia files, subfiles, data sections and answers and
 * the flat ResultFile, ResultSection and ResultAnswer records kept in SQLite, in both directions.
 * Going down, a file's own sections become entries with category 1, and each subfile becomes a
 * single entry with category 2 whose SubSections hold its content, recursively. Coming back,
 * FormSectionCategoryId decides whether an entry is rebuilt as a SubFile or as a plain
 * DataSection. Lock state, visibility, dummy flags and answer code, score and geo lists are packed
 * into Status_Id, LockName and Extra, and are read back from those same shapes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using velterio.Helpers;
using sysaVia.Files;

namespace dalvaNex.Files
{
    public class FileMapper
    {
        /// <summary>
        /// Status_Id 2 stands for a locked file and 0 for an unlocked one, and LockName is 1 or 0.
        /// ConvertResultFileLegacy reads both values back with the same numbers.
        /// </summary>
        public ResultFile GetLegacyFromFile(sysaVia.Files.File file)
        {
            var newFile = new ResultFile
            {
                Updated = file.UpdatedFromServer,
                progress = file.Progress,
                LockName = file.IsNameLocked ? 1 : 0,
                Server_Id = file.ServerId,
                Author_Id = file.AuthorId,
                Id = file.Id,
                File_Name = file.FileName,
                Form_Id = file.FormId,
                GEO = file.GEO,
                Sections = GetLegacySubSections(file),
                Status_Id = file.IsLocked ? 2 : 0,
                Time_Finished = file.TimeFinished,
                Time_Started = file.TimeStarted,
                IsDirty = file.IsDirty
            };

            return newFile;
        }

        /// <summary>
        /// Lists the file's own sections first and its subfiles after them, so a record keeps that
        /// order.
        /// </summary>
        private ResultSection[] GetLegacySubSections(FileBase file)
        {
            var subSections = new List<ResultSection>();
            foreach (var section in file.Sections)
            {
                // When the file is a SubFile, the section whose SectionId equals the subfile's own
                // SectionId is skipped, so it is not listed as a child. On the way back,
                // CreateSubFile rebuilds the subfile's first section from the subfile entry
                // itself.
                if (!(file as SubFile == null) && ((SubFile) file).SectionId == section.SectionId) continue;
                var legacySection = GetLegacyFromSection(section, file);
                // Category 1 makes AddChildren convert this entry back into a plain DataSection.
                legacySection.FormSectionCategoryId = 1;
                subSections.Add(legacySection);
            }
            foreach (var subfile in file.GetAllSubFiles())
            {
                var newSection = GetLegacyFromSubFile(subfile);
                subSections.Add(newSection);
            }
            return subSections.ToArray();
        }

        /// <summary>
        /// The subfile's main data section supplies the answers and ids. Name, GEO and IsDirty are
        /// then taken from the subfile, and category 2 makes AddChildren rebuild the entry as a
        /// SubFile.
        /// </summary>
        private ResultSection GetLegacyFromSubFile(SubFile subFile)
        {
            var section = subFile.GetMainDataSection();
            var newSection = GetLegacyFromSection(section, subFile);
            newSection.SubSections = GetLegacySubSections(subFile);
            newSection.IsDirty = subFile.IsDirty;
            newSection.Name = subFile.FileName;
            newSection.FormSectionCategoryId = 2;
            newSection.GEO = subFile.GEO;
            return newSection;
        }

        /// <summary>
        /// Parent_Data_Section_Id is the last subfile id in the path that is not the section's own
        /// id. When there is none it is 0, and _GetLegacyFile uses 0 to pick out top-level
        /// sections. Status_Id follows the parent's lock state rather than the section's.
        /// </summary>
        private ResultSection GetLegacyFromSection(DataSection section, FileBase parent)
        {
            var newSection = new ResultSection
            {
                serverDataSectionId = section.ServerId,
                Parent_Data_Section_Id = section.Path.SubFileIds.LastOrDefault(x => x != section.Id),
                Data_File_Id = section.Path.Root,
                Id = section.Id,
                Extra =  section.IsVisible ? "" : "[INVIS]",
                Section_Id = section.SectionId,
                Status_Id = parent.IsLocked ? 2 : 0,
                Time_Finished = section.TimeFinished,
                Time_Started = section.TimeStarted,
                Answers = section.GetAllAnswers().Select(x => GetLegacyFromAnswer(x, parent)).ToArray(),
                IsDirty = section.IsDirty
            };
            return newSection;
        }        
        
        /// <summary>
        /// ServerSync is always written as 0 here. FileRepository._FlagImageSynced sets it to 1 on
        /// the stored row.
        /// </summary>
        private ResultAnswer GetLegacyFromAnswer(Answer answer, FileBase parent)
        {
            var newAnswer = new ResultAnswer
            {
                ServerSync = 0,
                serverAnswerId = answer.ServerId,
                Data_File_Id = answer.Path.Root,
                Answer = answer.Data.Text,
                Answer2 = answer.Data.Text2,
                Id = answer.Id,
                Answer_Image = answer.Data.Image,
                Data_Section_Id = answer.Path.DataSectionId,
                Extra = ConstructExtraString(answer),
                Question_Id = answer.QuestionId,
                Status_Id = parent.IsLocked ? 2 : 0,
                Time_Finished = answer.TimeFinished,
                IsDirty = answer.IsDirty
            };
            return newAnswer;
        }

        private string ConstructExtraString(Answer answer)
        {
            var extraData = "";
            if (answer.Data.Code.Any())
            {
                extraData += $"CODE={string.Join("@,@", answer.Data.Code)};";
            }
            if (answer.Data.Score.Any())
            {
                extraData += $"SCORE={string.Join("@,@", answer.Data.Score)};";
            }
            if (!answer.IsVisible)
            {
                extraData += "[INVIS]";
            }
            if (answer.IsDummy)
            {
                extraData += "[DUMMY]";
            }

            if (!string.IsNullOrEmpty(answer?.Data?.Geo))
            {
                extraData += $"[GEO={answer.Data.Geo}]";
            }
            return extraData;

        }

        /// <summary>
        /// The record must not be null, because its Id is read first. Status_Id 2 becomes locked
        /// and LockName 1 becomes name-locked. The sections are added after the header is set.
        /// </summary>
        public sysaVia.Files.File ConvertResultFileLegacy(ResultFile legacyFile)
        {
            var file = new sysaVia.Files.File(legacyFile.Id, legacyFile.Form_Id, legacyFile.Author_Id);
            file.SetDataFromOldFile(legacyFile.File_Name, legacyFile.Time_Finished, legacyFile.Time_Started, legacyFile.Status_Id == 2, legacyFile.LockName == 1, legacyFile.GEO, legacyFile.Server_Id, legacyFile.Updated);
            AddChildren(file, legacyFile.Sections);
            return file;
        }

        /// <summary>
        /// FormSectionCategoryId is not a stored column. It must be filled in first, by
        /// GetLegacySubSections or by FileRepository.PopulateLegacySection.
        /// </summary>
        private void AddChildren(FileBase file, ResultSection[] children)
        {
            foreach (var section in children)
            {
                if(section.FormSectionCategoryId > 1)
                {
                    var subFile = CreateSubFile(file, section);
                    file.InitialiseSubFile(subFile);
                }
                else
                {
                    var newSection = ConvertSectionLegacy(section, file);
                    file.AddSection(newSection);
                }
            }
        }

        private SubFile CreateSubFile(FileBase parent, ResultSection source)
        {
            var newSubFile = new SubFile(source.Id, source.Section_Id, parent.Path);
            // The subfile counts as visible unless Extra contains "[INVIS]". A null Extra also
            // counts as visible.
            newSubFile.SetDataFromOldFile(source.Name, source.Time_Finished, source.Time_Started, source.Status_Id == 2, !(source.Extra?.Contains("[INVIS]") ?? false), source.GEO);
            // The same entry supplies both the subfile header and its first section. Its
            // SubSections are then added under the new subfile, recursively.
            var newFirstSection = ConvertSectionLegacy(source, newSubFile);
            newSubFile.AddSection(newFirstSection);
            AddChildren(newSubFile, source.SubSections);
            return newSubFile;
        }

        private DataSection ConvertSectionLegacy(ResultSection legacySection, FileBase parent)
        {
            var section = new DataSection(legacySection.Id, legacySection.Section_Id, parent.Path);
            // Visibility is decoded the same way as for subfiles: hidden only when Extra contains
            // "[INVIS]".
            section.SetDataFromOldFile(legacySection.serverDataSectionId, !(legacySection.Extra?.Contains("[INVIS]") ?? false), legacySection.Time_Started, legacySection.Time_Finished);
            foreach (var legacyAnswer in legacySection.Answers)
            {
                var answer = ConvertAnswerLegacy(legacyAnswer, section);
                section.AddAnswer(answer);
            }

            return section;
        }

        private Answer ConvertAnswerLegacy(ResultAnswer legacyAnswer, DataSection section)
        {
            var answer = new Answer(legacyAnswer.Id, legacyAnswer.Question_Id, section.Path);
            // The CODE and SCORE values read from Extra are split on the same "@,@" separator that
            // ConstructExtraString joins with. Empty pieces are dropped, so an answer with no
            // codes comes back with an empty list.
            var answerData = new AnswerData(legacyAnswer.Answer, legacyAnswer.Answer2, legacyAnswer.Answer_Image,
                SettingsHelpers.GetValueForKeyInString("CODE", legacyAnswer.Extra).Split(new[] { "@,@" }, StringSplitOptions.None).Where((x) => !string.IsNullOrEmpty(x)),
                SettingsHelpers.GetValueForKeyInString("SCORE", legacyAnswer.Extra).Split(new[] { "@,@" }, StringSplitOptions.None).Where((x) => !string.IsNullOrEmpty(x)),
                SettingsHelpers.GetValueForKeyInString("GEO", legacyAnswer.Extra)
                );
            // Dummy is true only when Extra contains "[DUMMY]". A null Extra gives false.
            answer.SetDataFromOldFile(answerData, !(legacyAnswer.Extra?.Contains("[INVIS]") ?? false), legacyAnswer.Extra?.Contains("[DUMMY]") ?? false, legacyAnswer.Time_Finished, legacyAnswer.serverAnswerId);

            return answer;
        }
    }
}
