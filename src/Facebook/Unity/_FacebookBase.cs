// Stand-in for the Facebook SDK types that the interfaces beside it build on (no member of them is called).
namespace Facebook.Unity
{
    public class AccessToken
    {
    }

    public interface IAppInviteResult : IResult
    {
    }

    internal interface IFacebook
    {
    }

    internal interface IFacebookCallbackHandler
    {
    }
}
