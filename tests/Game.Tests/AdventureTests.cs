/*
 * Drives the single-player screens through the GameTest helpers and checks the results with xUnit.
 * The first test launches fresh, while the others pass PlayerPrefs writes to Returning, Tutorial
 * set to 1 in each, plus Japan set to 1 to stand for a cleared country. Each then taps objects by
 * path and asserts on which objects are active, the top bar texts, canvas group alpha and the
 * attachments shown on Spine map icons.
 */
using System;
using System.IO;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AdventureTests : GameTest
{
    /// <summary>
    /// Gives the name of the attachment in the icon slot of a country's numbered map icon; the
    /// tests expect a level number, a restore_ name, or null for an empty slot.
    /// </summary>
    static string Icon(string country, int position)
    {
        return Obj("OnePlayer/MonsterMap/Maps/ScrollView/" + country + "/Icons/" + position).GetComponent<SkeletonAnimation>().skeleton.Attachment("icon");
    }

    [Fact]
    public void OnePlayerShowsTheWorldMapAndTheTopBar()
    {
        string output = Output(() => Launch());
        Tap("OnePlayer");
        Assert.True(Obj("OnePlayer/WorldMap").activeInHierarchy);
        Assert.Equal("500", Text("OnePlayer/TopBar/Coins"));
        Assert.Equal("5", Text("OnePlayer/TopBar/Gems"));
        Assert.Equal("1", Text("OnePlayer/TopBar/Hearts"));
        Assert.Equal("70/70", Text("OnePlayer/TopBar/Health"));
        // Only Launch runs inside Output, so this screen event is logged during launch, before
        // OnePlayer is tapped.
        Assert.Contains("Analytics screen: World Map", output);
    }

    [Fact]
    public void LockedCountryDoesNotOpenAndClearedOneOpensTheNext()
    {
        Returning(() => PlayerPrefs.SetInt("Tutorial", 1));
        Tap("OnePlayer");
        Tap("WorldMap/France");
        Assert.True(Obj("OnePlayer/WorldMap").activeSelf);
        Assert.False(MonsterMapController.THIS.canvasMonsterMaps[1].activeSelf);

        // With Japan cleared, tapping France opens the second monster map and hides the world map.
        Returning(() => { PlayerPrefs.SetInt("Tutorial", 1); PlayerPrefs.SetInt("Japan", 1); });
        Tap("OnePlayer");
        Tap("WorldMap/France");
        Assert.True(MonsterMapController.THIS.canvasMonsterMaps[1].activeSelf);
        Assert.False(Obj("OnePlayer/WorldMap").activeSelf);
    }

    [Fact]
    public void JapanShowsRegionOneWithIconsAndTheHero()
    {
        Returning(() => PlayerPrefs.SetInt("Tutorial", 1));
        Tap("OnePlayer");
        Tap("WorldMap/Japan");
        Assert.Equal(1, MonsterMapController.THIS.canvasGroupMonsterMap.alpha);
        Assert.Equal("21", Icon("Japan", 0));
        for (int p = 1; p <= 4; p++)
        {
            string icon = Icon("Japan", p);
            Assert.True(icon.StartsWith("restore_") || int.Parse(icon) <= 4, icon);
            // Several children may be named map1; at least one active one must have the position
            // as its first child's name.
            Assert.True(Obj("OnePlayer/MonsterMap/Maps/ScrollView/Japan").transform.Cast<Transform>().Any(t => t.name == "map1" && t.GetChild(0).name == p.ToString() && t.gameObject.activeSelf));
        }
        Assert.Null(Icon("Japan", 5));
        Assert.False(Obj("OnePlayer/MonsterMap/Maps/ScrollView/Japan/ImgLock1").activeSelf);
        Assert.True(Obj("OnePlayer/MonsterMap/Maps/ScrollView/Japan/ImgLock2").activeSelf);
    }

    [Fact]
    public void ShopOpensAndBackReturnsToTheWorldMap()
    {
        Returning(() => PlayerPrefs.SetInt("Tutorial", 1));
        Tap("OnePlayer");
        Tap("TopBar/Shop");
        Assert.Equal(1, Find<TopBgMenuController>().canvasShopGroup.alpha);
        Assert.False(Obj("OnePlayer/WorldMap").activeSelf);
        Tap("TopBar/Back");
        Assert.Equal(0, Find<TopBgMenuController>().canvasShopGroup.alpha);
        Assert.True(Obj("OnePlayer/WorldMap").activeSelf);
    }
}
