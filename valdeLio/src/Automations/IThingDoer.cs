namespace valdeLio.Automations
{
    /// <summary>
    /// Classes that may be doers of something after a formula has been applied
    /// </summary>
    public interface IThingDoer
    {

        /// <summary>
        /// Called when a required answer is missing, so nothing was evaluated.
        /// </summary>
        void OnIncomplete();
        void OnFailToEvaluate(string failedExpression);
        void OnDidEvaluate(string evaluated);
    }
}
