// Stand-in for the Facebook SDK's result types (Facebook.Unity.ILoginResult, IGraphResult,
// IAppInviteResult): what FB hands to a callback: the error text, whether the user cancelled, and
// the raw JSON answer.
namespace Facebook.Unity
{
    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
    }

    public interface IAppInviteResult : IResult
    {
    }

    internal sealed class Result : ILoginResult, IGraphResult, IAppInviteResult
    {
        internal Result(string error, bool cancelled, string rawResult)
        {
            Error = error;
            Cancelled = cancelled;
            RawResult = rawResult;
        }

        public string Error { get; private set; }
        public bool Cancelled { get; private set; }
        public string RawResult { get; private set; }
    }
}
