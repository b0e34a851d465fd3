/*
 * Opens an Android share flow from Unity for plain text, text with a PNG image, or text with an
 * audio file. Each public method only logs in the Editor. Otherwise it starts a coroutine that
 * waits for the end of the frame, builds an ACTION_SEND Intent through the Java bridge, and starts
 * it from Unity's current activity. The file variants wrap the file in a content URI from the
 * app's FileProvider and attach it with a read grant only when the file exists. One instance is
 * kept across scene loads.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class Share : MonoBehaviour
{
    public static Share inst;
    /// <summary>
    /// The first instance becomes inst and survives scene loads; any later copy destroys its whole
    /// GameObject, taking other components on it along.
    /// </summary>
    private void Awake()
    {

        if (inst == null)
        {
            inst = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {

            Destroy(this.gameObject);
        }

    }


    IEnumerator ShareAndroidText (string text) {
 
        // Waiting for the end of the frame places the intent start after the current frame has
        // rendered.
        yield return new WaitForEndOfFrame();
        
 
        AndroidJavaClass intentClass = new AndroidJavaClass ("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject ("android.content.Intent");
        // These Intent builder methods return the Intent itself, which is why the call is typed
        // with an AndroidJavaObject result that is ignored.
        intentObject.Call<AndroidJavaObject> ("setAction", intentClass.GetStatic<string> ("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject> ("setType", "text/plain");
        intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_TEXT"),text);
        
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        // Started without a chooser, so Android resolves the handler by its own rules.
        currentActivity.Call("startActivity", intentObject);
    }
    
    
    IEnumerator SaveAndShare (string text, Texture2D texture, string filename) {
 
        yield return new WaitForEndOfFrame();
        // The PNG is written to persistentDataPath as filename plus ".png", replacing any earlier
        // file of that name; for example, "shot" becomes ".../shot.png".
        byte[] bytes = texture.EncodeToPNG();
        string path = Application.persistentDataPath + "/" + filename + ".png";
        File.WriteAllBytes(path,bytes);
        
        AndroidJavaClass intentClass = new AndroidJavaClass ("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject ("android.content.Intent");
        intentObject.Call<AndroidJavaObject> ("setAction", intentClass.GetStatic<string> ("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject> ("setType", "image/*");
        intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_TEXT"),text);
        
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        // The file lies in the app's own storage, so the other app gets a content URI from the
        // FileProvider declared in Plugins/Android, with a grant to read it.
        AndroidJavaClass providerClass = new AndroidJavaClass ("androidx.core.content.FileProvider");
        AndroidJavaObject fileObject = new AndroidJavaObject ("java.io.File", path);
        // The authority passed here is the application identifier plus ".fileprovider", and it has
        // to match the provider the app declares for getUriForFile to resolve.
        AndroidJavaObject uriObject = providerClass.CallStatic<AndroidJavaObject> ("getUriForFile", currentActivity, Application.identifier + ".fileprovider", fileObject);
        bool fileExist = fileObject.Call<bool>("exists");
        Debug.Log("File exist : " + fileExist);
        // If the file is missing, the intent still goes out carrying only the text.
        if(fileExist){
            intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_STREAM"), uriObject);
            intentObject.Call<AndroidJavaObject> ("addFlags", intentClass.GetStatic<int> ("FLAG_GRANT_READ_URI_PERMISSION"));
        }
        
        // Wrapping the intent in a chooser titled "Share" makes the user pick the target app.
        AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject> ("createChooser", intentObject, "Share");
        currentActivity.Call("startActivity",  jChooser );
        
    }
    
    
    IEnumerator ShareTextAudio (string text, string path) {
 
        yield return new WaitForEndOfFrame();
        
        AndroidJavaClass intentClass = new AndroidJavaClass ("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject ("android.content.Intent");
        intentObject.Call<AndroidJavaObject> ("setAction", intentClass.GetStatic<string> ("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject> ("setType", "audio/*");
        intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_TEXT"),text);
        
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass providerClass = new AndroidJavaClass ("androidx.core.content.FileProvider");
        // The path goes straight to java.io.File, so it must be a full file path inside the app's
        // storage that the FileProvider serves; unlike the image variant, this intent starts
        // without a chooser.
        AndroidJavaObject fileObject = new AndroidJavaObject ("java.io.File", path);
        AndroidJavaObject uriObject = providerClass.CallStatic<AndroidJavaObject> ("getUriForFile", currentActivity, Application.identifier + ".fileprovider", fileObject);
        bool fileExist = fileObject.Call<bool>("exists");
        Debug.Log("File exist : " + fileExist);
        if(fileExist){
            intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_STREAM"), uriObject);
            intentObject.Call<AndroidJavaObject> ("addFlags", intentClass.GetStatic<int> ("FLAG_GRANT_READ_URI_PERMISSION"));
        }
        
        currentActivity.Call("startActivity",  intentObject );
        
    }
    
    public void OnShareSimpleText(string text){
         // The Java bridge is not available in the Editor, so each public method only logs a line
         // there instead of sharing.
         if(Application.isEditor){
            Debug.Log("Share with image");
        }else{
            StartCoroutine(ShareAndroidText (text));
        }
    }
    
    public void OnShareTextWithImage(string text, Texture2D texture, string filename){
        if(Application.isEditor){
            Debug.Log("Share with image");
        }else{
            StartCoroutine(SaveAndShare (text,texture,filename));
        }
    }
    
    /// <summary>
    /// path must name an existing file for the audio to be attached; otherwise only the text is
    /// sent.
    /// </summary>
    public void OnShareTextWithAudio(string text, string path){
        if(Application.isEditor){
            Debug.Log("Share with audio");
        }else{
            StartCoroutine(ShareTextAudio (text,path));
        }
    }
    
}
