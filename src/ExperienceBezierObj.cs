/*
 * Flies this object along a quadratic Bezier curve from starPos to enPos over 1.2 seconds of
 * scaled time, then hides it and zeroes its first child's trail. Start randomizes the control
 * point once around curvPos, so all three positions must be set before Start. Reactivating the
 * object replays the flight from the reset timer with the same control point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ExperienceBezierObj : MonoBehaviour
{
    [HideInInspector]
    public Vector3 starPos;
    [HideInInspector]
    public Vector3 curvPos;
    [HideInInspector]
    public Vector3 enPos;
    Vector3 curvePos;

    float startTime;
    float time;

    // Start is called before the first frame update
    void Start()
    {
        startTime = 0;
        time = 1.2f;
        curvePos = InsCurPos(curvPos);
    }

    // Update is called once per frame
    void Update()
    {
        Show();
    }
    IEnumerator TrailTime()
    {
        yield return new WaitForSecondsRealtime(0.05f);
        transform.GetChild(0).GetComponent<TrailRenderer>().time = 0.2f;
    }
    private void Show()
    {
        startTime += Time.deltaTime;
        StartCoroutine(TrailTime());

        Vector3 changePos = Bezier(starPos, curvePos, enPos, startTime / time);
        this.transform.localPosition = changePos;
        if (Vector3.Distance(this.transform.localPosition,enPos)<=0|| startTime > time)
        {
            transform.GetChild(0).GetComponent<TrailRenderer>().time = 0;
            this.gameObject.SetActive(false);
            startTime = 0;
        }
    }
    
    private Vector3 Bezier(Vector3 startP, Vector3 curveP, Vector3 endP, float t)
    {
        Vector3 i0 = (1 - t) * startP + t * curveP;
        Vector3 i1 = (1 - t) * curveP + t * endP;
        return (1 - t) * i0 + t * i1;
    }

    private Vector3 InsCurPos(Vector3 curvePos)
    {
        // x falls within three quarters of the screen width on either side of curvPos.x, and y
        // within a quarter of the screen height above curvPos.y; at 1920x1080 that is ±1440 and 0
        // to 270.
        return new Vector3(Random.Range(curvePos.x - Screen.width*3 / 4, curvePos.x + Screen.width*3 / 4), Random.Range(curvePos.y, curvePos.y + Screen.height / 4), curvePos.z);
    }
}
