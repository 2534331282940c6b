/// <summary>
/// Facebook sharing of the invite code, beside LineShare: the app check and the share through
/// the SDK controller.
/// </summary>
public static class SODFacebook
{
    /// <summary>
    /// Checks for the app by its Android package name.
    /// </summary>
    public static bool IsFBInstalled()
    {
        return GAndroidKit.CkhAppIsInstall("com.facebook.katana");
    }

    public static void FBShare(string shareLink, string shareMessage, string shareIcon)
    {
        if (GData.mE758Controller != null)
        {
            GData.mE758Controller.FacebookShare(shareMessage, string.Empty, string.Empty, shareLink, shareIcon);
        }
    }
}
