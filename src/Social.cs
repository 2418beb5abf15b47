/*
 * Opens social profile links by trying a native app URL scheme first and falling back to the web
 * page when the app kept focus for one second; the focus and pause callbacks set the shared
 * mIsAppLeft flag that the coroutines check.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Social : MonoBehaviour
{

    public bool mIsAppLeft = false;

    void Start()
    {

    }

    void Update()
    {

    }

    void OnApplicationFocus(bool hasFocus)
    {
        // Either callback marks the app as left, so the coroutines can tell whether the native app
        // opened. Coming back leaves the mark for the check.
        if (!hasFocus)
            mIsAppLeft = true;
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
            mIsAppLeft = true;
    }

    public void Facebook()
    {
        StartCoroutine(OpenFacebook());
    }
    IEnumerator OpenFacebook()
    {
        mIsAppLeft = false;
        Application.OpenURL("fb://profile/000000000000000");
        yield return new WaitForSeconds(1);
        // If focus or pause was lost during the wait, the native app is taken to have opened;
        // otherwise the browser link is used.
        if (mIsAppLeft == true)
        {
            mIsAppLeft = false;
        }
        else
        {
           Application.OpenURL("https://www.facebook.com/weltevel");
        }

    }

    public void Twitter()
    {
        StartCoroutine(OpenTwitter());
    }
    IEnumerator OpenTwitter()
    {
        mIsAppLeft = false;
        Application.OpenURL("twitter:///user?screen_name=weltevel");
        yield return new WaitForSeconds(1);
        if (mIsAppLeft == true)
        {
            mIsAppLeft = false;
        }
        else
        {
            Application.OpenURL("http://www.twitter.com/weltevel");
        }
    }

    public void Bowling()
    {
        // Opens the store page directly, with no native attempt or fallback.
        Application.OpenURL("https://itunes.apple.com/us/app/draw-bowling/id0000000000?mt=8");
    }
}
