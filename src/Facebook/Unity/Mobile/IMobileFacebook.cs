/*
 * Mobile additions to the Facebook interfaces: app invites, deferred app links and a share dialog
 * mode, plus the handler methods that receive each call's completion message as a string.
 */
namespace Facebook.Unity.Mobile
{
    using System;

    internal interface IMobileFacebook : IFacebook
    {
        void AppInvite(Uri appLinkUrl, Uri previewImageUrl, FacebookDelegate<IAppInviteResult> callback);
        void FetchDeferredAppLink(FacebookDelegate<IAppLinkResult> callback);

        ShareDialogMode ShareDialogMode { get; set; }
    }

    internal interface IMobileFacebookCallbackHandler : IFacebookCallbackHandler
    {
        void OnAppInviteComplete(string message);
        void OnFetchDeferredAppLinkComplete(string message);
    }
}
