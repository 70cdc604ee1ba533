/*
 * Checks small popups by calling their methods or activating them directly. It covers closing
 * buttons, the texts shown, the popup sound and paging of the gems pack list.
 */
using UnityEngine;
using Xunit;

public class PopupTests : GameTest
{
    [Fact]
    public void SmallPopupsClose()
    {
        Launch();
        Tap("OnePlayer");
        foreach (string popup in new[] { "OnePlayer/Popups/Warning/No", "OnePlayer/Popups/GemsPack/Close", "OnePlayer/Popups/Hearts/No", "TwoPlayer/Popups/Warning/No" })
        {
            // The window is the close button's parent path. Its root is activated too, so the
            // button is active in the hierarchy.
            GameObject window = Obj(popup.Substring(0, popup.LastIndexOf('/')));
            window.transform.root.gameObject.SetActive(true);
            window.SetActive(true);
            Tap(popup);
            Assert.False(window.activeSelf);
        }
    }

    [Fact]
    public void HeartsPopupShowsItsText()
    {
        Launch();
        PopUpHearts hearts = Find<PopUpHearts>();
        // The text passed in is shown unchanged.
        hearts.SetInformationText("Buy 5 hearts?");
        Assert.Equal("Buy 5 hearts?", hearts.txtInfomation.text);
    }

    [Fact]
    public void NotificationsShowTheirThreeMessages()
    {
        Launch();
        Tap("OnePlayer");
        PopUpNotifications notification = Find<PopUpNotifications>();
        notification.ShowNotEnoughtGems();
        Assert.Equal("Not enough gems", notification.txtInformation.text);
        notification.ShowNotEnoughtCoins();
        Assert.Equal("Not enough coins", notification.txtInformation.text);
        notification.ShowFull("Full HP!");
        Assert.Equal("Full HP!", notification.txtInformation.text);
        // Showing a notification plays FxSounds.popUp as the last one-shot.
        Assert.Equal(FxSounds.THIS.popUp, FxSounds.THIS.fxSound.lastOneShot);
        Tap("Notification/Close");
        Assert.False(notification.gameObject.activeSelf);
    }

    [Fact]
    public void PackListPagesWithNextAndPrevious()
    {
        Launch();
        Tap("OnePlayer");
        Obj("OnePlayer/Popups/GemsPack").SetActive(true);
        // One short step of game time passes before the first tap on the freshly opened list.
        Wait(0.1f);
        RectTransform packs = Obj("OnePlayer/Popups/GemsPack/Packs").GetComponent<RectTransform>();
        // Each page shifts the list by 240 units. Next reaches -240 and shows Previous.
        Tap("GemsPack/Next");
        Assert.Equal(-240, packs.anchoredPosition.x);
        Assert.True(Obj("OnePlayer/Popups/GemsPack/Previous").activeSelf);
        Tap("GemsPack/Next");
        // The second Next reaches -480 and hides Next, as the last page. Previous returns to -240.
        Assert.Equal(-480, packs.anchoredPosition.x);
        Assert.False(Obj("OnePlayer/Popups/GemsPack/Next").activeSelf);
        Tap("GemsPack/Previous");
        Assert.Equal(-240, packs.anchoredPosition.x);
    }
}
