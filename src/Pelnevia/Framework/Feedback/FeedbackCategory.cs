namespace Pelnevia.Framework.Feedback
{
    // The kinds of report the feedback form offers (contiguous from 0: the form lists them in order).
    public enum FeedbackCategory
    {
        /// <summary>
        /// category.ToString() is sent, so renaming a member changes the value the server receives.
        /// </summary>
        BUG = 0,
        FEATURE_REQUEST = 1,
        OTHER = 2
    }
}
