/*
 * Sets each object's Y scale to 1.5 divided by the screen aspect ratio, rounded to hundredths,
 * once on Start.
 */
using UnityEngine;

public class ScaleSize : MonoBehaviour
{
    public GameObject[] objs;

    // Use this for initialization
    void Start()
    {
        float ratio = (float)Screen.width / (float)Screen.height;
        float xRatio = Mathf.Round(ratio * 100f) / 100f;

        for (int i = 0; i < objs.Length; i++)
        {
            // E.g. 1920x1080 gives 1.78, so Y becomes about 0.843.
            objs[i].transform.localScale = new Vector3(1, 1 / xRatio * 1.5f, 1);
        }
    }
}
