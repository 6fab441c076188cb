// Stand-in for the UniWebView web view plug-in: prints what it loads and shows.
using UnityEngine;

public class UniWebView : MonoBehaviour
{
    public string url;
    public bool toolBarShow;
    private string _page;

    void Start()
    {
        // url 在 Instantiate 后设置，Start 时打开
        if (!string.IsNullOrEmpty(url) && _page == null)
        {
            Load();
            Show();
        }
    }

    public void Load()
    {
        _page = url;
        Debug.Log("UniWebView: load " + url);
    }

    public void LoadHTMLString(string html, string baseUrl)
    {
        _page = "html " + html;
        Debug.Log("UniWebView: load html " + html + " base=" + baseUrl);
    }

    public void Show()
    {
        Debug.Log("UniWebView: show " + _page);
    }
}
