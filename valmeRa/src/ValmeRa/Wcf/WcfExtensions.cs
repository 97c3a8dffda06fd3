using System.Collections.Generic;
using System.Linq;
using PSWCF27;

namespace valmeRa.Wcf
{
    /// <summary>
    /// Extension helpers over the Result_File, Result_Section and Result_Answer tree. A null
    /// Sections, SubSections or Answers array is treated as empty, so no method throws on it, but a
    /// null file, section or answer itself will throw.
    /// </summary>
    public static class WcfExtensions
    {
        /// <summary>
        /// This enumerates a Result_File, and returns the entire tree of Result_Section, with sub section hierarchy flattened 
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public static IEnumerable<Result_Section> GetAllSectionsAndSubSections(this Result_File file)
        {
            // Each top-level section contributes itself plus all its descendants, so a file whose
            // Sections is null yields an empty sequence.
            return file.Sections?.SelectMany(x => x.GetAllSectionsAndSubSections()) ?? new Result_Section[] { };
        }

        /// <summary>
        /// This enumerates a Result_Section, and returns the entire tree of Result_Section, with sub section hierarchy flattened 
        /// </summary>
        /// <param name="section"></param>
        /// <returns></returns>
        public static IEnumerable<Result_Section> GetAllSectionsAndSubSections(this Result_Section section)
        {
            // Sub sections are flattened first, and ToList gives a list the current section can be
            // added to.
            var sections = section.SubSections?.SelectMany(x => x.GetAllSectionsAndSubSections()).ToList() ??
                new List<Result_Section>();
            // The parent is appended after its descendants, so the order is post-order. For a
            // section A with children B and C, the result is B, C, A.
            sections.Add(section);
            return sections;
        }

        /// <summary>
        /// This enumerates a Result_File, and returns the entire tree of Result_Answer, with sub section hierarchy flattened
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public static IEnumerable<Result_Answer> GetAllAnswers(this Result_File file)
        {
            // Sub section answers come before a section's own answers, following the section order
            // of GetAllAnswers.
            return file.Sections?.SelectMany(x => x.GetAllAnswers()) ?? new Result_Answer[] { };
        }

        /// <summary>
        /// This enumerates a Result_Section, and returns the entire tree of Result_Answer, with sub section hierarchy flattened
        /// </summary>
        /// <param name="section"></param>
        /// <returns></returns>
        public static IEnumerable<Result_Answer> GetAllAnswers(this Result_Section section)
        {
            // Answers from sub sections come first, so for a section holding answer a1 with a
            // child holding a2, the order is a2, a1.
            var subsectionAnswers = section.SubSections?.SelectMany(x => x.GetAllAnswers()).ToList() ?? new List<Result_Answer>();
            return subsectionAnswers.Concat((section.Answers ?? new Result_Answer[] { }).ToList());
        }

        /// <summary>
        /// This enumerates a Result_File, and returns the entire tree of Result_Answer, with sub section hierarchy flattened,
        /// but only those that actually have Answer_Image
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public static IEnumerable<Result_Answer> GetAnswersWithImages(this Result_File file)
        {
            return file.Sections?.SelectMany(x => x.GetAnswersWithImages()) ?? new Result_Answer[] { };
        }

        /// <summary>
        /// This enumerates a Result_Section, and returns the entire tree of Result_Answer, with sub section hierarchy flattened,
        /// but only those that actually have Answer_Image
        /// </summary>
        /// <param name="section"></param>
        /// <returns></returns>
        public static IEnumerable<Result_Answer> GetAnswersWithImages(this Result_Section section)
        {
            // The test is Any on the array, so both a null Answer_Image and an empty byte array
            // are left out.
            var sectionAnswers = section.Answers?.Where(x => x.Answer_Image?.Any() == true) ?? new Result_Answer[] { };
            // Here a section's own answers come before its sub section answers, which is the
            // opposite order to GetAllAnswers.
            var subsectionAnswers = section.SubSections?.SelectMany(x => x.GetAnswersWithImages()) ?? new Result_Answer[] { };
            // This result is lazy, so changes made to the arrays before enumeration will show up
            // in it.
            return sectionAnswers.Concat(subsectionAnswers);
        }

        /// <summary>
        /// Creates a complete recursive copy of a Result_File, optionally removing image data from answers.
        /// This is a shallow copy, in that sub sections and answers are copied, but not the actual referenced object.
        /// e.g. the Answer_Image will reference the same byte array in memory.
        /// </summary>
        /// <param name="file"></param>
        /// <param name="removeImages"></param>
        /// <returns></returns>
        public static Result_File Duplicate(this Result_File file, bool removeImages = false)
        {
            // A null Sections becomes an empty array in the copy, so a copy never has null
            // Sections even when the source did.
            var result = new Result_File
            {
                Author_Id = file.Author_Id,
                Client_Data_File_Id = file.Client_Data_File_Id,
                Data_File_Id = file.Data_File_Id,
                Extra = file.Extra,
                File_Name = file.File_Name,
                Flag_Id = file.Flag_Id,
                Form_Id = file.Form_Id,
                GEO = file.GEO,
                Parent_Data_File_Id = file.Parent_Data_File_Id,
                Sections = (file.Sections ?? new Result_Section[] { }).Select(x => x.Duplicate(removeImages)).ToArray(),
                Status_Id = file.Status_Id,
                Time_Finished = file.Time_Finished,
                Time_Started = file.Time_Started,
            };
            return result;
        }

        /// <summary>
        /// Creates a complete recursive copy of a Result_Section, optionally removing image data from answers.
        /// This is a shallow copy, in that sub sections and answers are copied, but not the actual referenced object.
        /// e.g. the Answer_Image will reference the same byte array in memory.
        /// </summary>
        /// <param name="section"></param>
        /// <param name="removeImages"></param>
        /// <returns></returns>
        public static Result_Section Duplicate(this Result_Section section, bool removeImages = false)
        {
            // Null Answers and SubSections become empty arrays. Section_Data_Name and Section_Name
            // are not copied and stay null in the copy.
            var result = new Result_Section
            {
                Answers = (section.Answers ?? new Result_Answer[] { }).Select(x => x.Duplicate(removeImages)).ToArray(),
                Author_Id = section.Author_Id,
                Client_Data_Section_Id = section.Client_Data_Section_Id,
                Data_File_Id = section.Data_File_Id,
                Data_Section_Id = section.Data_Section_Id,
                Extra = section.Extra,
                Flag_Id = section.Flag_Id,
                GEO = section.GEO,
                Parent_Data_Section_Id = section.Parent_Data_Section_Id,
                Section_Id = section.Section_Id,
                Status_Id = section.Status_Id,
                SubSections = (section.SubSections ?? new Result_Section[] { }).Select(x => x.Duplicate(removeImages)).ToArray(),
                Time_Finished = section.Time_Finished,
                Time_Started = section.Time_Started,
            };
            return result;
        }

        /// <summary>
        /// Creates a complete recursive copy of a Result_Answer, optionally removing image data from answers.
        /// This is a shallow copy, in that sub sections and answers are copied, but not the actual referenced object.
        /// e.g. the Answer_Image will reference the same byte array in memory.
        /// </summary>
        /// <param name="answer"></param>
        /// <param name="removeImages"></param>
        /// <returns></returns>
        public static Result_Answer Duplicate(this Result_Answer answer, bool removeImages = false)
        {
            // Question, Question2 and Question_Name are not copied. The image array is shared with
            // the source, not cloned.
            var result = new Result_Answer
            {
                Answer = answer.Answer,
                Answer2 = answer.Answer2,
                Answer_Id = answer.Answer_Id,
                Answer_Image = answer.Answer_Image,
                Answer_Settings = answer.Answer_Settings,
                Client_Data_Answer_Id = answer.Client_Data_Answer_Id,
                Data_Section_Id = answer.Data_Section_Id,
                Extra = answer.Extra,
                GEO = answer.GEO,
                Parent_Data_Answer_Id = answer.Parent_Data_Answer_Id,
                Question_Id = answer.Question_Id,
                Status_Id = answer.Status_Id,
                Time_Finished = answer.Time_Finished,
            };
            // Only the copy's reference is cleared here. The source answer keeps its image.
            if (removeImages)
            {
                result.Answer_Image = null;
            }
            return result;
        }
    }
}
