/*
 * Drives the win panel. Each time it is enabled, it picks a random tip, hides containObj, plays
 * the "win_begin" Spine animation and reveals containObj once that ends. ClickOk plays a click
 * sound, reports the win to GameManager and hides the panel. The click flag blocks repeat presses
 * until DeactiveGameobject resets it.
 */
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class WinGame : MonoBehaviour
{
    public Text txtIncreaseHp;
    public Text txtIncreaseMp;
    public Text txtCoin;
    public Text txtHp;
    public Text txtMp;
    public GameObject containObj;
    private bool click;
    public SkeletonGraphic skeletonGraphics;
    public string[] tipStrings;
    public Text txtTip;


    public void ClickOk()
    {
        if (!click)
        {
            click = true;
            FxSounds.THIS.fxSound.PlayOneShot(FxSounds.THIS.btnClick1);
            GameManager.THIS.WinGame();
            DeactiveGameobject();
        }
    }

    private void OnEnable()
    {
        StartCoroutine(ShowEffectDefeat());
    }


    IEnumerator ShowEffectDefeat()
    {
        // Random.Range with int bounds excludes the max, so rd is a valid index, but an empty
        // array would throw.
        int rd = Random.Range(0, tipStrings.Length);
        txtTip.text = tipStrings[rd];
        containObj.SetActive(false);
        skeletonGraphics.AnimationState.SetAnimation(0, "win_begin", false);
        yield return new WaitForSpineAnimationComplete(
            skeletonGraphics.AnimationState.SetAnimation(0, "win_begin", false));
        containObj.SetActive(true);
    }

    public void DeactiveGameobject()
    {
        click = false;
        containObj.SetActive(false);
        gameObject.SetActive(false);
    }
}
