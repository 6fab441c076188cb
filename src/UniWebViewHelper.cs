using UnityEngine;

/// <summary>
/// This is a collection of frequently used help method or properties. You can
/// use it wherever you need, and can even extend it if it makes sense for your
/// business or development.
/// </summary>
public class UniWebViewHelper
{

    /// <summary>
    /// Gets the height of the screen.
    /// </summary>
    /// <value>The height of the screen.</value>
    public static int screenHeight
    {
        get
        {
            return Screen.height;
        }
    }
    
    /// <summary>
    /// The width of the screen.
    /// </summary>
    /// <value>The width of the screen.</value>
    public static int screenWidth
    {
        get
        {
            return Screen.width;
        }
    }

    /// <summary>
    /// The max screen scale of the current device.
    /// </summary>
    /// <value>The screen scale.</value>
    public static int screenScale
    {
        get
        {
            return 1;
        }
    }

    /// <summary>
    /// Gets a URL for a file which is in Android `StreamingAssets` folder, or
    /// iOS `Raw` folder. Note that, the file must be in the corresponding folder,
    /// no sub-folder are supported at least in this context.
    /// </summary>
    /// <returns>The required url.</returns>
    /// <param name="path">Path.</param>
    public static string streamingAssetURLForPath(string path)
    {
#if UNITY_IOS
        return "file://" + Application.streamingAssetsPath + "/" + path;
#elif UNITY_ANDROID
      return "file:///android_asset/"+path;
#else
        return "file://" + Application.streamingAssetsPath + "/" + path;
#endif
    }

}
