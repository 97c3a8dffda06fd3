// Stand-in for Acr.UserDialogs' PromptConfig, PromptResult and InputType, as the app uses them.
namespace Acr.UserDialogs
{
    /// <summary>
    /// Only Default exists here; the library's InputType also has Email, Number, Password and more.
    /// </summary>
    public enum InputType
    {
        Default,
    }

    public class PromptConfig
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string Placeholder { get; set; }
        public InputType InputType { get; set; }

        public PromptConfig SetTitle(string title)
        {
            Title = title;
            return this;
        }

        public PromptConfig SetMessage(string message)
        {
            Message = message;
            return this;
        }
    }

    public class PromptResult
    {
        public PromptResult(bool ok, string text)
        {
            Ok = ok;
            Text = text;
        }

        public bool Ok { get; }
        public string Text { get; }
    }
}
