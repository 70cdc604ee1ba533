/*
 * Pages a horizontal UI strip in 240-unit steps: the two button methods set a target and a flag,
 * Update eases the RectTransform toward it, then snaps and toggles the buttons at either end;
 * Start must run first to cache the child count and RectTransform.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollRectTest : MonoBehaviour {
    private int _pageCount;
    private int _currentPage;
    int childrenCount;
    RectTransform _contains;

    Vector2 _lerpTo;
    bool _lerp;

    public GameObject btnPreview;
    public GameObject btnNext;

    public float decelerationRate = 10f;

    // Use this for initialization
    void Start () {
        childrenCount = transform.childCount;
        _contains = GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update () {
        if (_lerp)
        {
            // The cap at 1 stops Lerp overshooting on long frames; rate 10 with a 0.05s frame
            // moves halfway.
            float decelerate = Mathf.Min(decelerationRate * Time.deltaTime, 1f);
            _contains.anchoredPosition = Vector2.Lerp(_contains.anchoredPosition, _lerpTo, decelerate);
            // Lerp only approaches the target, so snap within sqrt(20), about 4.5 units.
            if (Vector2.SqrMagnitude(_contains.anchoredPosition - _lerpTo) < 20f)
            {
                _contains.anchoredPosition = _lerpTo;
                _lerp = false;

                // The last stop is (childrenCount-4)*-240, e.g. six children give -480.
                if (_contains.anchoredPosition.x > (childrenCount-4)*-240 && _contains.anchoredPosition.x < 0)
                {
                    if(!btnNext.activeInHierarchy) btnNext.SetActive(true);
                    if(!btnPreview.activeInHierarchy) btnPreview.SetActive(true);
                }
                else if(_contains.anchoredPosition.x <= (childrenCount - 4) * -240)
                {
                    btnNext.SetActive(false);
                }
                else if(_contains.anchoredPosition.x >= 0)
                {
                    btnPreview.SetActive(false);
                }
            }
        }
    }
    public void NextPageTest()
    {
        // Ignored mid-move, so repeated clicks stay on the 240 grid.
        if (GetComponent<RectTransform>().anchoredPosition.x > (childrenCount - 4) * -240 && !_lerp)
        {
            _lerpTo = _contains.anchoredPosition + new Vector2(-240f,0);
            _lerp = true;
        } 
    }
    public void PreviewPageTest()
    {
        if (GetComponent<RectTransform>().anchoredPosition.x < 0 && !_lerp)
        {
            // Subtracting -240 moves right by 240.
            _lerpTo = _contains.anchoredPosition - new Vector2(-240f, 0);
            _lerp = true;
        }
    }
}
