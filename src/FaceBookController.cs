/*
 * Static helpers that open external pages in the platform browser: an app request dialog carrying
 * a message, and the studio's social pages.
 */
using UnityEngine;

public class FaceBookController {

    public static void InviteFriendsWithMessage(string message)
    {
        
        // The message is URL-escaped, and null is sent as empty.
        string url = "https://www.facebook.com/dialog/apprequests?app_id=YOUR_FACEBOOK_APP_ID&message="+System.Uri.EscapeDataString(message ?? string.Empty)+"&redirect_uri=http://www.studio.example/game/facebook/thanks.html?mobile=true";
        Application.OpenURL(url);

    }

    public static void OpenOurFaceBookPage()
    {
        string url = "https://www.facebook.com/pages/StudioPage/000000000000000";
        Application.OpenURL(url);
    }

    public static void OpenOurTwitterPage()
    {
        string url = "https://twitter.com/studio_example";
        Application.OpenURL(url);
    }

}
