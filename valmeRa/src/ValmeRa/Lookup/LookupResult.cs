/*
 * Holds the JSON shapes returned by the lookup service, the query that builds its request URL and
 * the checked result for each element. LookupQuery fills placeholders in a URL template with
 * account details, a score and a value. ToLookupResults maps every returned element through
 * LookupResult.Create, so invalid elements appear as failed entries in the list instead of being
 * dropped. LookupQuery and LookupResult are value objects compared by their components.
 */
using System;
using System.Collections.Generic;
using CSharpFunctionalExtensions;

namespace valmeRa.Lookup
{
    public static class LookupDTOConversions
    {
        public static List<Result<LookupResult>> ToLookupResults(this LookupDataOnline onlineData)
        {
            var lookupResults = new List<Result<LookupResult>>();

            // A null object or a null element list yields a one-item list holding a failure, never
            // an empty list; an empty element list does give an empty list.
            if (onlineData?.Elements == null)
            {
                lookupResults.Add(Result.Failure<LookupResult>("No lookup data was returned"));
                return lookupResults;
            }

            foreach (var element in onlineData.Elements)
            {
                // Element_Id becomes the question number and Element_Result the answer; the other
                // element fields are not used here.
                lookupResults.Add(LookupResult.Create(element.Element_Id, element.Element_Result));
            }

            return lookupResults;
        }
    }

    /// <summary>
    /// Property names mirror the JSON keys, underscores included, so Json.NET can bind them by name
    /// without attributes.
    /// </summary>
    public class LookupDataOnline
    {
        public int Category_Id { get; set; }
        public List<LookupElementOnline> Elements { get; set; }
        public string Lookup_Settings { get; set; }
        public int Status_Id { get; set; }
    }
    public class LookupElementOnline
    {
        public int Category_Id { get; set; }
        public int Element_Id { get; set; }
        public string Element_Name { get; set; }
        public string Element_Result { get; set; }
        public string Element_Result2 { get; set; }
        public string Element_Settings { get; set; }
        public int Option_List_Id { get; set; }
        public int Section_Id { get; set; }
    }

    public class LookupQuery : ValueObject
    {
        private string URL { get; }
        private string Value { get; }
        private string Score { get; }
        private Server.AccountDetails Details { get; }

        public LookupQuery(string url, string value, string score, Server.AccountDetails details)
        {
            URL = url;
            Value = value;
            Score = score;
            Details = details;
        }

        public string GetFormattedLookup()
        {
            return URL
                .Replace("{@USER@}", Details.Username)
                .Replace("{@PASSWORD@}", Uri.EscapeDataString(Details.Password ?? string.Empty))
                .Replace("{@DEVICE@}", Details.DeviceId)
                .Replace("{@SCORE@}", Score)
                .Replace("{@VALUE@}", Uri.EscapeDataString(Value ?? string.Empty));
        }
        /// <summary>
        /// Equality covers all four fields, so two queries with the same URL but different account
        /// details are different.
        /// </summary>
        protected override IEnumerable<object> GetEqualityComponents()
        {
            yield return URL;
            yield return Details;
            yield return Value;
            yield return Score;
        }
    }
    public class LookupResult : ValueObject
    {
        public int QuestionNumber { get; }
        public string QueryResult { get; }

        private LookupResult(int questionNumber, string queryResult)
        {
            QuestionNumber = questionNumber;
            QueryResult = queryResult;
        }

        /// <summary>
        /// Rejects a question number below 1 and a null, empty or whitespace result; e.g. id 0 or
        /// result " " gives a failure, id 3 with "yes" succeeds.
        /// </summary>
        public static Result<LookupResult> Create(int questionNumber, string queryResult)
        {
            if (questionNumber < 1)
            {
                return Result.Failure<LookupResult>("Question number must be a positive integer");
            }

            if (string.IsNullOrWhiteSpace(queryResult))
            {
                return Result.Failure<LookupResult>("No result was found for the query");
            }

            return Result.Success(new LookupResult(questionNumber, queryResult));
        }

        protected override IEnumerable<object> GetEqualityComponents()
        {
            yield return QuestionNumber;
            yield return QueryResult;
        }
    }
}
