using System;

namespace Demo
{
    /// <summary>
    /// Twitter action: the account and the text to post.
    /// </summary>
    [Serializable]
    public class Twitter
    {
        public string User { get; set; }
        public string Pass { get; set; }
        public string Text { get; set; }
    }
}
