/*
 * Shows a local web page in a UniWebView, either from a file in the streaming assets folder or
 * from an HTML string held in the inspector. Both load paths get their view from CreateWebView,
 * which finds or creates the WebView object and its component and turns the toolbar on before the
 * page is shown.
 */
using UnityEngine;

public class LocalHTMLSceneManager : MonoBehaviour
{
    public string fileName;
    public string htmlText;

    
    public void LoadFromFile()
    {
        var webView = CreateWebView();
        // The helper turns the bare file name into a platform file URL, so fileName must name a
        // file at the top of the streaming assets folder.
        webView.url = UniWebViewHelper.streamingAssetURLForPath(fileName);
        webView.Load();
        webView.Show();
    }

    
    public void LoadFromText()
    {
        var webView = CreateWebView();
        webView.LoadHTMLString(htmlText, null);
        webView.Show();
    }
    
    UniWebView CreateWebView()
    {
        // The GameObject named WebView and its UniWebView component are reused, so each load
        // replaces the page in the one view.
        GameObject webViewGameObject = GameObject.Find("WebView");
        if (webViewGameObject == null)
        {
            webViewGameObject = new GameObject("WebView");
        }
        var webObj = webViewGameObject.GetComponent<UniWebView>();
        if (webObj == null)
        {
            webObj = webViewGameObject.AddComponent<UniWebView>();
        }
        // The toolbar is switched on each time the view is handed out, so it stays on even on a
        // reused view.
        webObj.toolBarShow = true;
        return webObj;
    }
}
