/*
 * Uploads one completed result file to the server in a fixed sequence: validate the account,
 * confirm connectivity, get a server file id if the file has none, send the text data, write the
 * returned section and answer server ids to the local repository and to a copy of the file, post
 * each answer image, then close the file on the server. Every step returns a Result, and
 * UploadFile stops at the first failure and returns its error. Each server helper re-checks the
 * connection first and turns exceptions into a logged failure. Progress messages go out through
 * the event aggregator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using CSharpFunctionalExtensions;
using Newtonsoft.Json;
using Polly;
using velterio.Common.ErrorLogger;
using velterio.Common.Services.Device;
using velterio.Common.Services.Health;
using valmeRa.AccountService;
using valmeRa.Connection;
using valmeRa.Events;
using valmeRa.Helpers;
using valmeRa.Network;
using valmeRa.Network.Models;
using valmeRa.Upload.Models;
using valmeRa.Wcf;
using Prism.Events;
using System.IO;

namespace valmeRa.Upload
{
    public class UploadGateway : IUploadGateway
    {
        /// <summary>
        /// Expression-bodied, so the default address passes through ServerAddress.Resolve on every
        /// access rather than once.
        /// </summary>
        private static string DefaultEndpoint => ServerAddress.Resolve(@"https://service-host.example/API27/PSWCF27.PSService.svc/basic");
        private static string DefaultFilesEndpoint => ServerAddress.Resolve(@"https://service-host.example/api27files2/PS27APIService.svc");
        
        private readonly Lazy<IConnectionService> _connectionServiceService;
        private readonly Lazy<IEventAggregator> _eventAggregator;
        private readonly Lazy<IOnlineFileRepository> _onlineFileRepository;
        private readonly Lazy<IErrorLogger> _errorLogger;
        private readonly Lazy<IDevice> _device;
        private readonly Lazy<AccountService.IAccountService> _accountService;
        
        public UploadGateway(Lazy<IConnectionService> connectionService,
            Lazy<IOnlineFileRepository> fileRepository,
            Lazy<IEventAggregator> eventAggregator,
            Lazy<IErrorLogger> errorLogger,
            Lazy<IDevice> device,
            Lazy<AccountService.IAccountService> accountService)
        {
            _connectionServiceService = connectionService;
            _eventAggregator = eventAggregator;
            _onlineFileRepository = fileRepository;
            _errorLogger = errorLogger;
            _device = device;
            _accountService = accountService;
        }
        
        /// <summary>
        /// Order matters: the server file id must exist before text data is sent, answers need
        /// server ids from the text upload before their images can be posted, and the file is
        /// closed only after every image succeeds. A failure partway leaves earlier steps done,
        /// including server ids already saved locally.
        /// </summary>
        public async Task<Result> UploadFile(PSWCF27.Account acc, PSWCF27.Result_File file)
        {
            // The account is validated with the device key before anything is sent, and a failed
            // validation is returned unchanged.
            var validAccount = await _accountService.Value.ValidateAccountAsync(acc.User_Login, acc.User_Password, _device.Value.UniqueDeviceKey, null);

            if (validAccount.IsFailure)
            {
                return validAccount;
            }
            
            // Not connected, return failure
            var connected = await IsConnectedAsync();
            if (connected.IsFailure)
            {
                return connected;
            }
            
            _eventAggregator.Value.GetEvent<UploadFileProgressEvent>()?.Publish(($"Uploading file: {file.File_Name}", 0f));
            
            
            // Get file server id
            if (file.Data_File_Id <= 0)
            {
                // A Data_File_Id of zero or below means the file has no server id yet. The new id
                // is set on the file object and also stored in the repository under the client
                // file id.
                var fileServerId = await GetFileServerIdFromServerAsync(file, acc);
                if (fileServerId.IsFailure)
                {
                    return Result.Failure(fileServerId.Error);
                }

                file.Data_File_Id = fileServerId.Value;
                
                // Save server id
                _onlineFileRepository.Value.UpdateFileServerId(file.Client_Data_File_Id, fileServerId.Value);
                
            }
            
            // The text upload uses this Duplicate(true) copy, while the id mapping and image steps
            // below start again from the original file.
            var fileWithoutImages = file.Duplicate(true);
            
            // Send file text data
            var idMappings = await SendTextDataToServerAsync(fileWithoutImages, acc);
            // SendTextDataToServerAsync succeeds only with at least one mapping, so
            // SetSubfileServerIds below skips its null-returning branch and fileWithIds is not
            // null.
            if (idMappings.IsFailure)
            {
                return Result.Failure(idMappings.Error);
            }
            
            // Save subfile server ids locally
            SetSubfileServerIdsOnDeviceDatabase(idMappings.Value);

            // Get result file with server id's
            var fileWithIds = SetSubfileServerIds(idMappings.Value, file);
            
            // Get answers with images
            var answersWithImages = fileWithIds.GetAnswersWithImages();
            // When no answer carries an image, the upload goes straight to closing the file.
            if (answersWithImages.Any())
            {
                //Send images
                var imagesUploaded = await SendImagesToServerAsync(fileWithIds, answersWithImages, acc);
                if (imagesUploaded.IsFailure)
                {
                    return Result.Failure(imagesUploaded.Error);
                }
            }

            // Close Result File
            var resultFileClosed = await CloseResultFile(fileWithIds, acc);
            if (resultFileClosed.IsFailure)
            {
                return Result.Failure(resultFileClosed.Error);
            }

            _eventAggregator.Value.GetEvent<UploadFileProgressEvent>().Publish(($"Finished uploading file: {fileWithIds.File_Name}", 0f));
            
            return Result.Success();
        }

        
        /// <summary>
        /// Returns a Duplicate(false) copy with server ids filled in. Entries tagged "[S]" set
        /// Data_Section_Id on the section or nested sub-section with the matching client id, "[A]"
        /// entries set Answer_Id on the matching answer, and other tags are ignored. First throws
        /// InvalidOperationException when no item has the mapping's client id, and that exception
        /// propagates out of UploadFile.
        /// </summary>
        private PSWCF27.Result_File SetSubfileServerIds(PSWCF27.Data_Id_Bag[] ids, PSWCF27.Result_File file)
        {
            if (file == null)
            {
                return null;
            }
            
            // Null or empty mappings yield null, not the unchanged file.
            if (ids == null || !ids.Any())
            {
                return null;
            }

            var duplicatedFile = file.Duplicate(false);
            
            var sections = duplicatedFile.GetAllSectionsAndSubSections();
            var answers = duplicatedFile.GetAllAnswers();
            var idMappings = ids;

            foreach (var dib in idMappings)
            {
                switch (dib.Data_Type)
                {
                    case "[S]":
                        sections.First(x => x.Client_Data_Section_Id == dib.Client_Id).Data_Section_Id = dib.Server_Id;
                        break;
                    case "[A]":
                        answers.First(x => x.Client_Data_Answer_Id == dib.Client_Id).Answer_Id = dib.Server_Id;
                        break;
                }
            }

            return duplicatedFile;
        }
        
        /// <summary>
        /// Persists the same mappings locally by client id: "[S]" entries update a section's server
        /// id, "[A]" entries an answer's, and other tags or a null or empty array change nothing.
        /// Because this runs before SetSubfileServerIds, local ids are saved even if mapping the
        /// in-memory copy throws.
        /// </summary>
        private void SetSubfileServerIdsOnDeviceDatabase(PSWCF27.Data_Id_Bag[] ids)
        {
            if (ids == null || !ids.Any())
            {
                return;
            }
            
            var idMappings = ids;

            foreach (var dib in idMappings)
            {
                switch (dib.Data_Type)
                {
                    case "[S]":
                        _onlineFileRepository.Value.UpdateResultSectionServerId(dib.Client_Id, dib.Server_Id);
                        break;
                    case "[A]":
                        _onlineFileRepository.Value.UpdateResultAnswerServerId(dib.Client_Id, dib.Server_Id);
                        break;
                }
            }
        }

        
        /// <summary>
        /// Wrapped in Task.Run because Parallel.For blocks until its iterations end, and each
        /// iteration blocks on network calls inside UploadImageFromAnswer.
        /// </summary>
        private Task<Result> SendImagesToServerAsync(PSWCF27.Result_File file, IEnumerable<PSWCF27.Result_Answer> answersWithImages, PSWCF27.Account acc) =>
            Task.Run(async () =>
            {
                
                var connectionStatus = await IsConnectedAsync();
                if (connectionStatus.IsFailure)
                {
                    return connectionStatus;
                }
                
                var totalImages = answersWithImages.Count();
                
                if (totalImages < 1)
                {
                    return Result.Success();
                }
                
                // Progress is split into totalImages + 1 equal steps, and the first step is
                // reported at the start. With 3 images the step is 0.25: the start message reports
                // 0.25, and the three successes raise it to 0.5, 0.75 and 1.0.
                var progress = 1f / (totalImages + 1);
                
                _eventAggregator.Value.GetEvent<UploadFileProgressEvent>()?.Publish(($"Uploading {totalImages} images for: {file.File_Name}", progress));
                
                var failedResult = Result.Failure("Something went wrong uploading the images.");
                
                // At most five images are posted at once.
                var parallelOptions = new ParallelOptions {MaxDegreeOfParallelism = 5};

                var parallelTask = Parallel.For(0, totalImages, parallelOptions, (i, loopState) =>
                {
                    // ElementAt picks the i-th answer by position. If the sequence is not a list,
                    // it is enumerated from the start in each iteration.
                    var answer = answersWithImages.ElementAt(i);
                    
                    var postResult = UploadImageFromAnswer(acc, answer, file.Data_File_Id, file.Form_Id);
                    if (postResult.IsFailure)
                    {
                        // Keeps the failing image's message as the return value; if several
                        // iterations fail at once, the last assignment wins.
                        failedResult = postResult;
                        // Stop keeps new iterations from starting, but ones already running still
                        // finish and may still record sync times and publish progress.
                        loopState.Stop();
                        return;
                    }

                    // This runs only after a successful post, so the last image sync time is recorded
                    // only for answers whose image was uploaded.
                    _onlineFileRepository.Value.UpdateLastImageServerSync(answer.Client_Data_Answer_Id, answer.Time_Finished);
                    progress = progress + (1f / (totalImages + 1));
                    _eventAggregator.Value.GetEvent<UploadFileProgressEvent>().Publish(($"Uploading {totalImages} images for: {file.File_Name}", progress));
                });

                // After Stop, Parallel.For reports IsCompleted false and no LowestBreakIteration,
                // which matches this condition, so any failed image returns failedResult. A loop
                // that completes fully returns success.
                if (!parallelTask.IsCompleted && !parallelTask.LowestBreakIteration.HasValue)
                {
                    return failedResult;
                }
                
                return Result.Success();
            });
        
        /// <summary>
        /// Asks the server to open a result file for the form and returns the id it assigns. A
        /// value of zero or below, a lost connection, or a thrown exception becomes a failure, and
        /// exceptions are logged first.
        /// </summary>
        private async Task<Result<int>> GetFileServerIdFromServerAsync(PSWCF27.Result_File file, PSWCF27.Account account)
        {
            try
            {
                
                var connectionStatus = await IsConnectedAsync();
                if (connectionStatus.IsFailure)
                {
                    return Result.Failure<int>(connectionStatus.Error);
                }
                
                var xmlRequest = new XmlRequest();
                xmlRequest.BodyKeyValues = new Dictionary<string, string>
                {
                    {"user", account.User_Login},
                    {"pwd", account.User_Password},
                    {"device_unique", _device.Value.UniqueDeviceKey},
                    {"form_id", file.Form_Id.ToString()},
                    {"xcfg", String.Empty}
                };
              
                var endPoint = new Uri(DefaultEndpoint);
                
                var serverFileId = await xmlRequest.PostRequestAsync<int>(endPoint, SoapAction.OpenResultFile);
                if (serverFileId <= 0)
                {
                    return Result.Failure<int>("When requesting a unique id for the file, the server did not return a positive value");
                }

                return Result.Success(serverFileId);
            }
            catch (Exception e)
            {
                _errorLogger.Value.ReportError(e, "");
                return Result.Failure<int>("When requesting a unique id for the file, a connection to the server could not be formed");
            }
        }
        
        /// <summary>
        /// Posts the file's text data under the name "file" with the credential key values, and
        /// returns the server's client-to-server id mappings. A null response, a missing bag or an
        /// empty array is a failure, because later steps need at least one mapping.
        /// </summary>
        private async Task<Result<PSWCF27.Data_Id_Bag[]>> SendTextDataToServerAsync(PSWCF27.Result_File fileWithoutImages, PSWCF27.Account account)
        {
            try
            {
                
                var connectionStatus = await IsConnectedAsync();
                if (connectionStatus.IsFailure)
                {
                    return Result.Failure<PSWCF27.Data_Id_Bag[]>(connectionStatus.Error);
                }

                var keyValues = new Dictionary<string, string>
                {
                    {"user", account.User_Login},
                    {"pwd", account.User_Password},
                    {"device_unique", _device.Value.UniqueDeviceKey},
                    {"xcfg", string.Empty}
                };
                
                var xmlRequest = new XmlRequest
                {
                    BodyKeyValues = keyValues
                };

                var endPoint = new Uri(DefaultEndpoint);
                var results = await xmlRequest.PostRequestWithBodyAsync<SetResultFileResult, PSWCF27.Result_File>(endPoint, SoapAction.SetResultFile, fileWithoutImages, "file");
                var idMappings = results?.Data_Id_Bag;

                if (idMappings == null || idMappings.Length < 1)
                {
                    return Result.Failure<PSWCF27.Data_Id_Bag[]>("When sending the file text data to the server, the server did not return unique ids for the questions and answers");
                }
                
                return Result.Success(idMappings);
            }
            catch (Exception e)
            {
                _errorLogger.Value.ReportError(e, "");
                return Result.Failure<PSWCF27.Data_Id_Bag[]>("When sending the file text data to the server, a connection to the server could not be formed");
            }
        }
        
        /// <summary>
        /// Tells the server the file is complete by posting its server file id. A response of 0
        /// means failure; any other value, including a negative one, counts as success.
        /// </summary>
        private async Task<Result> CloseResultFile(PSWCF27.Result_File file, PSWCF27.Account account)
        {
            try
            {
                
                var connectionStatus = await IsConnectedAsync();
                if (connectionStatus.IsFailure)
                {
                    return Result.Failure<PSWCF27.Data_Id_Bag[]>(connectionStatus.Error);
                }

                var keyValues = new Dictionary<string, string>
                {
                    {"user", account.User_Login},
                    {"pwd", account.User_Password},
                    {"device_unique", _device.Value.UniqueDeviceKey},
                    {"file_id", file.Data_File_Id.ToString()},
                    {"xcfg", ""}
                };
                
                var xmlRequest = new XmlRequest
                {
                    BodyKeyValues = keyValues
                };

                var endPoint = new Uri(DefaultEndpoint);
                var results = await xmlRequest.PostRequestAsync<int>(endPoint, SoapAction.CloseResultFile);

                if (results == 0)
                {
                    return Result.Failure("When trying to close the file, the server returned a response indicating something went wrong");
                }

                return Result.Success();
            }
            catch (Exception e)
            {
                _errorLogger.Value.ReportError(e, "");
                return Result.Failure("When trying to close the file, a connection to the server could not be formed");
            }
        }

        
        /// <summary>
        /// Posts one answer's image bytes to the files endpoint, with the file, form, answer,
        /// account and device identified in request headers. It is synchronous because Parallel.For
        /// calls it, so it blocks on the async connection check and post through IsConnected and
        /// AsyncHelpers.RunSync.
        /// </summary>
        private Result UploadImageFromAnswer(PSWCF27.Account acc, PSWCF27.Result_Answer a, int serverFileId, int formId)
        {
            if (a.Answer_Image == null)
            {
                return Result.Failure("Answer does not have an image");
            }
            
            // An Answer_Id of 0 means no server id was set for this answer, so no post is
            // attempted.
            if (a.Answer_Id == 0)
            {
                return Result.Failure("Answer does not have an id");
            }
            
            var connectionStatus = IsConnected();
            if (connectionStatus.IsFailure)
            {
                return Result.Failure<PSWCF27.Data_Id_Bag[]>(connectionStatus.Error);
            }

            
            // Wraps the answer's byte array read-only and positions it at the start before it
            // becomes the request body.
            var memStream = new MemoryStream(a.Answer_Image, writable: false);
            if (memStream.CanSeek)
            {
                memStream.Seek(0, SeekOrigin.Begin);
            }

            var userDevice = _device.Value.UniqueDeviceKey;
            
            var headers = new Dictionary<string, string>
            {
                {"Account_Id", acc.Account_Id.ToString()},
                {"Answer_Id", a.Answer_Id.ToString()},
                {"Business_Id", acc.Business_Id.ToString()},
                {"Device_Id", $"{acc.Device_Id}"},
                {"File_Id", serverFileId.ToString()},
                {"Form_Id", formId.ToString()},
                {"Section_Id", "0"},
                {"Type_Id", "1"},
                {"User_Device", userDevice},
                {"User_Login", acc.User_Login},
                {"User_Password", acc.User_Password},
            };
            
            var request = new XmlRequest()
            {
                Headers = headers,
                BodyStream = memStream
            };

            try
            {
                var url = new Uri(DefaultFilesEndpoint);
                var serverResponse = AsyncHelpers.RunSync(async () =>
                {
                    return await request.PostRequestAsync<int>(url, SoapAction.FilePost);
                });
                
                // Only a positive response counts as success; 0 or a negative value is reported as
                // a server-side failure.
                if (serverResponse > 0)
                {
                    return Result.Success();
                }

                return Result.Failure("When sending an image, the server returned a response indicating something went wrong");
            }
            catch (Exception e)
            {
                // The exception is logged, and the returned failure carries only its type name.
                _errorLogger.Value.ReportError(e, "");
                return Result.Failure($"When sending and image, the server returned an exception:\n{e.GetType().Name}");
            }
       }
        
        /// <summary>
        /// Maps the connection service's boolean to a Result so callers can return it directly.
        /// </summary>
        private async Task<Result> IsConnectedAsync()
        {
            var connected = await _connectionServiceService.Value.CheckConnectionAsync();
            return connected ? Result.Success() : Result.Failure("No internet connection");
        }
        
        /// <summary>
        /// Blocking variant for synchronous callers such as UploadImageFromAnswer.
        /// </summary>
        private Result IsConnected() => AsyncHelpers.RunSync(IsConnectedAsync);
    }
}
