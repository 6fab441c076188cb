/*
 * Animates a text effect panel. On start it writes _contentValue into its Content text, scales the
 * panel to full size over 2 seconds, and sets the inner light spinning for good.
 */
using DG.Tweening;
using LitJson;
using Tools;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;
using UnityEngine.UI;

public class TextEffectsPageUI : MonoBehaviour
{
    private GameObject _light_nei, _light_wai, _text;
    private Tween _tween;

    /// <summary>
    /// This value is read in Start, so it has to be assigned between instantiation and the first
    /// frame.
    /// </summary>
    [HideInInspector]
    public string _contentValue;

    void Awake()
    {
        _light_nei = transform.Find("Light_nei").gameObject;
        _light_wai = transform.Find("Light_wai").gameObject;
        _text = transform.Find("Content").gameObject;
    }

    void Start()
    {
        LightRotate();
        _text.GetComponent<Text>().text = _contentValue;
        transform.DOScale(new Vector3(1f, 1f, 1f), 2f);


    }

    private void LightRotate()
    {
        // SetSpeedBased makes 10 a rate in degrees per second, so each 180 degree turn takes 18
        // seconds.
        _tween = _light_nei.transform.DOLocalRotate(new Vector3(0, 0, 180), 10, RotateMode.Fast).SetSpeedBased();
        // Incremental loops add another 180 degrees on each pass, giving an endless rotation. A
        // restart loop would snap back instead.
        _tween.SetLoops(-1, LoopType.Incremental);
    }
}
