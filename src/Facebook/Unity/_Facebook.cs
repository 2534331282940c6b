/*
 * Shared Facebook types: callback delegates, the result interfaces that a FacebookDelegate
 * receives, and small enums for HTTP method, Open Graph action and share dialog mode. Every result
 * interface extends IResult, so any callback can read Cancelled, Error and the raw or dictionary
 * form before it reads its own fields.
 */
namespace Facebook.Unity
{
    using System.Collections.Generic;

    /// <summary>
    /// The constraint lets a callback be typed to one exact result interface, such as
    /// FacebookDelegate&lt;ILoginResult&gt;.
    /// </summary>
    public delegate void FacebookDelegate<T>(T result) where T: IResult;

    public delegate void HideUnityDelegate(bool isUnityShown);

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }

    public interface IAppLinkResult : IResult
    {
        IDictionary<string, object> Extras { get; }

        string Ref { get; }

        string TargetUrl { get; }

        string Url { get; }
    }

    public interface IAppRequestResult : IResult
    {
        string RequestID { get; }

        IEnumerable<string> To { get; }
    }

    public interface IGraphResult : IResult
    {
        IList<object> ResultList { get; }

        UnityEngine.Texture2D Texture { get; }
    }

    public interface IGroupCreateResult : IResult
    {
        string GroupId { get; }
    }

    internal interface IInternalResult : IResult
    {
        string CallbackId { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IResult
    {
        bool Cancelled { get; }

        string Error { get; }

        IDictionary<string, object> ResultDictionary { get; }

        string RawResult { get; }
    }

    public interface IShareResult : IResult
    {
        string PostId { get; }
    }

    public delegate void InitDelegate();

    public enum OGActionType
    {
        SEND,
        ASKFOR,
        TURN
    }

    public enum ShareDialogMode
    {
        /// <summary>
        /// AUTOMATIC is 0, so a mode left unset is automatic.
        /// </summary>
        AUTOMATIC,
        NATIVE,
        WEB,
        FEED
    }
}
