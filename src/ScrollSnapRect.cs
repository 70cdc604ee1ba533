using UnityEngine;

/// <summary>
/// Paged scroll view of the shop: each child is one page, counted from 1. The content snaps to a
/// page, and the previous/next buttons show only where there is a page to go to.
/// </summary>
public class ScrollSnapRect : MonoBehaviour
{
    public GameObject btnPreview;
    public GameObject btnNext;
    public float pageWidth = 1280f;
    private int _currentPage = 1;

    public void SetPage(int page)
    {
        _currentPage = page;
        GetComponent<RectTransform>().anchoredPosition = new Vector2(-(page - 1) * pageWidth, 0);
    }

    public void NextScreen()
    {
        if (_currentPage < transform.childCount)
        {
            FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.btnClick1);
            SetPage(_currentPage + 1);
            btnPreview.SetActive(true);
            btnNext.SetActive(_currentPage < transform.childCount);
        }
    }

    public void PreviousScreen()
    {
        if (_currentPage > 1)
        {
            FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.btnClick1);
            SetPage(_currentPage - 1);
            btnNext.SetActive(true);
            btnPreview.SetActive(_currentPage > 1);
        }
    }
}
