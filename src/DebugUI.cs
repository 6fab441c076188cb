/*
 * Hooks the two child buttons to the UI manager's log clearing and debug window closing.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugUI : MonoBehaviour
{
    void Awake()
    {
        transform.Find("Button").GetComponent<Button>().onClick.AddListener(UIMgr.Instace.ClearLog);
        transform.Find("Button (1)").GetComponent<Button>().onClick.AddListener(UIMgr.Instace.CloseDebugWindow);
    }
}
