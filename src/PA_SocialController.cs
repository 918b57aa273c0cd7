/*
 * Survives scene loads, starts Game Center sign-in and reports its outcome in a native popup, and
 * shares a screenshot plus a survival line through Android share intents for Twitter or Facebook.
 * Each share hides the death panel, waits for the end of the frame, reads the screen into a
 * texture, shows the panel again, starts the intent and destroys the texture.
 */
using UnityEngine;
using System.Collections;

public class PA_SocialController : MonoBehaviour 
{
    /// <summary>
    /// Score string put into the share text; stays empty until assigned from outside this class.
    /// </summary>
    public string scoreText = string.Empty;

    private GameObject deathPanel;

    private void Start()
    {
        DontDestroyOnLoad(gameObject);

        GameCenterManager.OnAuthFinished += OnAuthFinished;
        GameCenterManager.init();
    }

    public void ShareFB()
    {
        StartCoroutine(PostFBScreenshot());
    }

    public void ShareTwitter()
    {
        StartCoroutine(PostTwitterSC());
    }

    public IEnumerator PostTwitterSC()
    {
        HideDeathPanel();

        // ReadPixels needs a fully rendered frame, and waiting here also lets the hidden panel
        // drop out of it.
        yield return new WaitForEndOfFrame();

        Texture2D tex = getScreenShot();

        string s = GetText();

        AndroidSocialGate.StartShareIntent("Twitter", s, tex, "twi");

        MonoBehaviour.Destroy(tex);
    }

    private IEnumerator PostFBScreenshot()
    {
        HideDeathPanel();

        yield return new WaitForEndOfFrame();

        Texture2D tex = getScreenShot();

        string s = GetText();

        AndroidSocialGate.StartShareIntent("Facebook", s, tex, "facebook.katana");

        MonoBehaviour.Destroy(tex);
    }

    private string GetText()
    {
        string s = string.Format("I survived for {0} on {1} {2}!! Beat that!!", scoreText, SettingsManager._diffPrefix, SettingsManager._modePrefix);

        Debug.Log(s);

        return s;
    }

    private void HideDeathPanel()
    {
        // The panel is found by the DeathPanel tag once and cached; if none exists, sharing goes
        // ahead without hiding anything.
        if( deathPanel == null )
        {
            deathPanel = GameObject.FindGameObjectWithTag("DeathPanel");
        }

        if( deathPanel != null )
        {
            // The death panel is hidden before the frame is drawn so the shared image shows the
            // arena; getScreenShot shows it again.
            deathPanel.SetActive(false);
        }
    }

    private Texture2D getScreenShot()
    {
        int width = Screen.width;
        int height = Screen.height;
        // Screen-sized RGB texture without mipmaps; ReadPixels copies the whole screen into it.
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);

        // Read screen contents into the texture
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();

        if( deathPanel != null )
        {
            deathPanel.SetActive(true);
        }
        return tex;
    }

    private void OnAuthFinished(ISN_Result res) 
    {
        if(res.IsSucceeded) 
        {
            IOSNativePopUpManager.showMessage("Player Authored ", "ID: " + GameCenterManager.player.playerId + "\nAlias: " + GameCenterManager.player.alias );
        } 
        else 
        {
            IOSNativePopUpManager.showMessage("Game Center ", "Player auth failed");
        }
    }

}
