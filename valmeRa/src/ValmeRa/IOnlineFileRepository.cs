/*
 * Declares updates that record server ids against client ids for files, result sections and
 * answers. The image sync time update returns nothing, while the others return a Result.
 */
using CSharpFunctionalExtensions;
using PSWCF27;
using System;

namespace valmeRa
{
    public interface IOnlineFileRepository
    {
        Result UpdateFileServerId(int client_Data_File_Id, int value);
        Result UpdateResultSectionServerId(int client_Id, int server_Id);
        Result UpdateResultAnswerServerId(int client_Id, int server_Id);
        void UpdateLastImageServerSync(int answerClientId, DateTime syncTime);
    }
}
