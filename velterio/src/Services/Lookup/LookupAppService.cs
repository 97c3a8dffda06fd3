/*
 * Runs a question's lookup against a remote gateway and passes the answers on to other questions.
 * Initialise stores the lookup url and the answer to read from, and must run before LookupCommand
 * or LookupAsync is used, because the query is built from both. LookupAsync needs a logged-in
 * account, builds a LookupQuery from the url, the answer's text and scores and the account
 * details, and sends the formatted query through ILookupGateway. Message and IsBusy are bound
 * properties that the lookup view shows while the call runs and after it returns.
 */
using System.Linq;
using System.Threading.Tasks;
using CSharpFunctionalExtensions;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using sysaVia.Files;
using sysaVia.UI.Events;
using velterio.Common.Services.Device;
using valmeRa.Lookup;
using valmeRa.Server;

namespace sysaVia.UI.Lookup
{
    /// <summary>
    /// A question's lookup: fills the LOOKUP url with the answer and the account, asks the lookup
    /// service and publishes each answer it returns.
    /// </summary>
    public class LookupAppService : BindableBase
    {
        private readonly ILookupGateway _lookupGateway;
        private readonly IEventAggregator _eventAggregator;
        private readonly IAccountProvider _accountProvider;
        private readonly IDevice _device;
        private string _lookupUrl;
        private Answer _answer;
        private string _message = "";
        private bool _isBusy;

        public LookupAppService(ILookupGateway lookupGateway, IEventAggregator eventAggregator,
            IAccountProvider accountProvider, IDevice device)
        {
            _lookupGateway = lookupGateway;
            _eventAggregator = eventAggregator;
            _accountProvider = accountProvider;
            _device = device;
            // A tap while a lookup is still running is ignored, because IsBusy stays true for the
            // whole wait on the gateway's reply.
            LookupCommand = new DelegateCommand(async () => { if (!IsBusy) await LookupAsync(); });
        }

        public DelegateCommand LookupCommand { get; }

        public string Message
        {
            get => _message;
            set => SetProperty(ref _message, value);
        }

        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        public void Initialise(string lookupUrl, Answer answer)
        {
            _lookupUrl = lookupUrl;
            _answer = answer;
        }

        public async Task<Result> LookupAsync()
        {
            var details = _accountProvider.GetAccountDetails();
            // Without stored account details no query is built, and the same text is both shown as
            // the message and returned as the failure.
            if (details.HasNoValue)
            {
                Message = "Please log in to use the lookup.";
                return Result.Failure(Message);
            }

            IsBusy = true;
            // The scores are joined with commas, so scores "2" and "5" become "2,5", and a null
            // score array becomes an empty string.
            var query = new LookupQuery(_lookupUrl, _answer.Data.Text, string.Join(",", _answer.Data.Score ?? new string[0]), details.Value);
            var reply = await _lookupGateway.GetLookupData(query.GetFormattedLookup());
            IsBusy = false;
            if (reply.IsFailure)
            {
                Message = reply.Error;
                return Result.Failure(reply.Error);
            }

            // Items in the reply that failed are dropped here, so only successful items are
            // published and counted.
            var found = reply.Value.Where(x => x.IsSuccess).Select(x => x.Value).ToList();
            foreach (var result in found)
            {
                // Each result is addressed by its question number and carries the path of the
                // answer whose lookup ran.
                _eventAggregator.GetEvent<LookupResultEvent>().Publish((result.QuestionNumber, result.QueryResult, _answer.Path));
            }
            // Three successful items give "3 answer(s) filled in.", and a reply whose items all
            // failed reads as no result found.
            Message = found.Any() ? $"{found.Count} answer(s) filled in." : "No result was found for the query";
            return Result.Success();
        }
    }
}
