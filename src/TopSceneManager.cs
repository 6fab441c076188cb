/*
 * Counts down once a second on a text label and then activates the web view object.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopSceneManager : MonoBehaviour
{
    
    public GameObject webview;

    private int countDown = 10;

    public Text countDownText;

    
    private void Start()
    {
        // Show is first called after 1 second and then every second. The decrement comes before
        // the display, so the label reads 9 first, and the view appears after 10 seconds.
        InvokeRepeating("Show", 1, 1);
    }

    
    private void Show()
    {
        countDown--;
        countDownText.text = "Show web view in " + countDown + "s";
        if (countDown == 0)
        {
            webview.SetActive(true);
            // This cancels every pending Invoke on this component, ending the repeat.
            CancelInvoke();
        }
    }

}
