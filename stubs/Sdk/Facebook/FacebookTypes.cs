// Stand-in for the Facebook SDK for Unity's callback and request types (namespace Facebook):
// the answer delegate, the init delegate, the answer object (FBResult: Text, Error) and the
// Graph request method.
namespace Facebook
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate(FBResult result);

    public enum HttpMethod
    {
        POST,
    }

    /// <summary>An answer from Facebook: Text holds the JSON body (empty on failure), Error the
    /// reason of a failure (null on success).</summary>
    public class FBResult
    {
        public FBResult(string text, string error)
        {
            Text = text;
            Error = error;
        }

        public string Text { get; private set; }

        public string Error { get; private set; }

        public override string ToString()
        {
            return Error == null ? Text : "error: " + Error;
        }
    }
}
