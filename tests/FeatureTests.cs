/*
 * Drives the whole app through the App harness with typed commands (clicks on scene paths, waits,
 * back, pause) and checks panels, scenes, preferences and the tagged log lines in app.Output(),
 * such as [ads], [share], [portal] and [analytics]. Each test opens its own App in a using block
 * and seeds PlayerPrefs before Boot or Restart, because the boot reads the tutorial flag and the
 * saved game to pick a scene. One helper writes a game that ends as soon as it is restored
 * straight into the Save key; the other walks from the title into a fresh game.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FeatureTests
{
    // A saved game on a full board where no neighbours can merge or attack: the game ends right after
    // the restore. The tutorial is done, so the boot goes straight to it.
    static void SaveEndedGame(int score, bool newBest)
    {
        // Setting the flag first keeps the boot from routing to the tutorial.
        PlayerPrefs.SetInt("Tutorial", 1);
        // isHighScore follows newBest, and the analytics test expects a HighScore event only when
        // it is true.
        Save save = new Save { colCount = 5, score = score, isHighScore = newBest, nightTurnCount = 5, nightModeCount = 1, maxPlayerLevel = 2, maxEnemyLevel = 1 };
        // The waiting piece sits at (-1, -1), off the 5 by 5 board.
        save.nextNumber = new SaveNumber(-1, -1, 1, 0, NumberController.PLAYER_SIDE.PLAYER);
        for (int x = 0; x < 5; x++)
        {
            // Levels follow 1 + (x + y) % 2, a checkerboard of 1s and 2s: (0,0) is 1 while (1,0)
            // and (0,1) are 2, so no two neighbours are equal.
            for (int y = 0; y < 5; y++) save.numbers.Add(new SaveNumber(x, y, 1 + (x + y) % 2, 0, NumberController.PLAYER_SIDE.PLAYER));
        }
        SaveGroup group = new SaveGroup();
        group.saves.Add(save);
        // The game is stored as a group holding a single state, the same shape the app keeps its
        // turn history in.
        PlayerPrefs.SetString("Save", JsonUtility.ToJson(group));
        // A new best is also written as HighScore, so the stored best matches the score being
        // restored.
        if (newBest) PlayerPrefs.SetInt("HighScore", score);
    }

    // From the title into a new game.
    static void StartGame(App app)
    {
        // The flag sends the boot to the title rather than the tutorial.
        PlayerPrefs.SetInt("Tutorial", 1);
        app.Boot();
        // The one-second wait lets the scene switch finish before the scene name is checked.
        app.Do("click Canvas/StartButton", "wait 1");
        Assert.Equal("main", app.Scene);
    }

    [Fact]
    public void ShareSendsTheScoreAndBringsTheBannerBack()
    {
        using (App app = new App())
        {
            SaveEndedGame(1234, false);
            app.Boot();
            // The first wait lets the restored game end and show the finish panel; the two seconds
            // after the share give the banner time to come back.
            app.Do("wait 1", "click Canvas/FinishPanel/Buttons/ShareButton", "wait 2");
            string output = app.Output();
            Assert.Contains("[ads] banner hidden", output);
            // The doubled backslash makes this a literal backslash and n, so the share text is
            // logged with its line breaks escaped.
            Assert.Contains("[share] text: 'Specter War'\\nScore:1234\\n", output);
            Assert.True(App.Find<GoogleMobileAdManager>().bannerShown);
            Assert.True(App.Active("Canvas/FinishPanel/Buttons"));
        }
    }

    [Fact]
    public void HelpInAGameAsksThenWipesTheGameAndOpensTheTutorial()
    {
        using (App app = new App())
        {
            StartGame(app);
            // Back opens the pause panel, and its help button only asks at first: the scene and
            // the Save key stay as they are until OK.
            app.Do("back", "click Canvas/PausePanel/HelpButton", "wait 1");
            Assert.True(App.Active("Canvas/RefreshPanel"));
            Assert.Equal("This game will be reset. And move to the tutorial screen. Is it OK ?", Commands.Find("Canvas/RefreshPanel/Message").GetComponent<Text>().text);
            Assert.Equal("main", app.Scene);
            Assert.True(PlayerPrefs.HasKey("Save"));

            // Confirming both deletes the Save key and loads the tutorial.
            app.Do("click Canvas/RefreshPanel/OKButton", "wait 1");
            Assert.Equal("tutorial", app.Scene);
            Assert.False(PlayerPrefs.HasKey("Save"));
        }
    }

    [Fact]
    public void HomeInAGameAsksThenWipesTheGameShowsAnAdAndOpensTheTitle()
    {
        using (App app = new App())
        {
            StartGame(app);
            app.Do("back", "click Canvas/PausePanel/HomeButton", "wait 1");
            Assert.True(App.Active("Canvas/RefreshPanel"));
            // Cancel closes the question and leaves the game and its save as they were.
            app.Do("click Canvas/RefreshPanel/CancelButton", "wait 1");
            Assert.False(App.Active("Canvas/RefreshPanel"));
            Assert.Equal("main", app.Scene);
            Assert.True(PlayerPrefs.HasKey("Save"));
            // The output read here is dropped; the interstitial check below relies on each read
            // covering only what came after the last one, which pins the ad to the OK click.
            app.Output();

            // The pause panel is still open after the cancel, so Home is clicked again without
            // another back.
            app.Do("click Canvas/PausePanel/HomeButton", "click Canvas/RefreshPanel/OKButton", "wait 1");
            Assert.Contains("[ads] interstitial shown", app.Output());
            Assert.Equal("title", app.Scene);
            Assert.False(PlayerPrefs.HasKey("Save"));
        }
    }

    [Fact]
    public void MusicFollowsTheTitleAndTheGame()
    {
        using (App app = new App())
        {
            PlayerPrefs.SetInt("Tutorial", 1);
            app.Boot();
            // GetName gives the current track: the title track here, the game track after start,
            // and the title track again once the game is left.
            Assert.Equal("bgm_title", App.Find<BgmController>().GetName());
            app.Do("click Canvas/StartButton", "wait 1");
            Assert.Equal("bgm_game", App.Find<BgmController>().GetName());
            // Going home wipes the game, and the title music comes back.
            app.Do("back", "click Canvas/PausePanel/HomeButton", "click Canvas/RefreshPanel/OKButton", "wait 1");
            Assert.Equal("title", app.Scene);
            Assert.Equal("bgm_title", App.Find<BgmController>().GetName());
        }
    }

    [Fact]
    public void BackKeyPausesClosesTheItemListAndQuitsFromTheTitleAndAppPauseSetsAReminder()
    {
        using (App app = new App())
        {
            PlayerPrefs.SetInt("Tutorial", 1);
            app.Boot();
            // On the title, back asks the engine to quit instead of pausing.
            app.Do("back");
            Assert.True(Engine.quitRequested);

            app.Restart();
            // In a game the same key pauses: the pause panel shows and isPlaying drops to false.
            app.Do("click Canvas/StartButton", "wait 1", "back");
            Assert.True(App.Active("Canvas/PausePanel"));
            Assert.False(App.Find<GameMaster>().isPlaying);
            app.Do("click Canvas/PausePanel/ResumeButton", "click Canvas/ItemButton");
            Assert.True(App.Active("Canvas/ItemPanel"));
            // With the item list open, back closes only that list; the pause panel stays shut and
            // play carries on.
            app.Do("back");
            Assert.False(App.Active("Canvas/ItemPanel"));
            Assert.False(App.Active("Canvas/PausePanel"));
            Assert.True(App.Find<GameMaster>().isPlaying);

            // Pausing the app queues a local reminder, and resuming clears every pending one.
            app.Do("pause");
            Assert.Contains(UniLocalNotification.pending, p => p.EndsWith("How about sweets puzzle for refreshing ?"));
            app.Do("resume");
            Assert.Empty(UniLocalNotification.pending);
        }
    }

    [Fact]
    public void ThePortalButtonShowsTheUnclaimedCountAndOpensThePortalAfterAnAdInJapaneseOnly()
    {
        // The ja-JP culture is what turns the portal button on; the second App below is created
        // without it and has the button inactive.
        using (App app = new App("ja-JP"))
        {
            PlayerPrefs.SetInt("Tutorial", 1);
            // A count above 99 is shown as 99+.
            RakutenReward.GetInstance().unclaimedCount = 150;
            app.Boot();
            Text badge = Commands.Find("Canvas/PortalButton/Badge/BadgeText").GetComponent<Text>();
            Assert.True(App.Active("Canvas/PortalButton/Badge"));
            Assert.Equal("99+", badge.text);
            RakutenReward.GetInstance().unclaimedCount = 7;
            // Half a second is enough for the badge to pick up a changed count, and a count of
            // zero hides the badge.
            app.Do("wait 0.5");
            Assert.Equal("7", badge.text);
            RakutenReward.GetInstance().unclaimedCount = 0;
            app.Do("wait 0.5");
            Assert.False(App.Active("Canvas/PortalButton/Badge"));

            RakutenReward.GetInstance().unclaimedCount = 3;
            // The output is read and dropped so that the checks below see only what the portal
            // click sets off.
            app.Output();
            app.Do("click Canvas/PortalButton", "wait 1");
            // One second after the click the portal has not opened yet; by 2.5 s the interstitial
            // has shown, and the portal opens after it and claims the 3 unclaimed rewards.
            Assert.DoesNotContain("[portal]", app.Output());
            app.Do("wait 1.5");
            string output = app.Output();
            Assert.Contains("[ads] interstitial shown", output);
            Assert.True(output.IndexOf("[ads] interstitial") < output.IndexOf("[portal] opened, 3 rewards claimed"));
        }
        using (App app = new App())
        {
            PlayerPrefs.SetInt("Tutorial", 1);
            app.Boot();
            Assert.False(Commands.Find("Canvas/PortalButton").activeSelf);
        }
    }

    [Fact]
    public void TheItemDetailPanelShowsTheItem()
    {
        using (App app = new App())
        {
            app.Boot();
            // Item 2 is the sword, and three of it go into the inventory so that the count text
            // can be checked.
            ItemMaster master = App.Find<ItemMaster>();
            Item sword = master.GetItem(2);
            master.inventory.IncreaseItem(sword, 3);

            // The panel is built by hand, with each text and the image on its own object, rather
            // than taken from the scene.
            GameObject panel = new GameObject("ItemDetail");
            ItemDetailController detail = panel.AddComponent<ItemDetailController>();
            detail.nameText = new GameObject("Name").AddComponent<Text>();
            detail.contents = new GameObject("Contents").AddComponent<Text>();
            detail.inventoryCount = new GameObject("Count").AddComponent<Text>();
            detail.inventoryCountTitle = new GameObject("CountTitle").AddComponent<Text>();
            detail.image = new GameObject("Image").AddComponent<Image>();
            detail.SetItemDetail(sword);
            app.Do("wait 0.5");

            Assert.Equal("Sword marker", detail.nameText.text);
            Assert.Equal("Up all 2 ally level for 1 turn.\n* 1 time per game.", detail.contents.text);
            Assert.Equal("3", detail.inventoryCount.text);
            // The expected sprite name carries the item id: Item/Item2 for id 2.
            Assert.Equal("Item/Item2", detail.image.sprite.name);
        }
    }

    [Fact]
    public void TheGradientColoursAQuadTopToBottomUnlessInactive()
    {
        using (App app = new App())
        {
            GradientColor gradient = new GameObject("Label").AddComponent<GradientColor>();
            gradient.TopColor = new Color32(200, 0, 0, 255);
            gradient.BottomColor = new Color32(0, 0, 100, 255);
            gradient.Offset = 0.5f;
            Color32 white = new Color32(255, 255, 255, 255);
            // Each call builds a fresh quad of four white vertices, runs the effect over it and
            // reads the four colours back in vertex order.
            List<Color32> Colours()
            {
                VertexHelper quad = new VertexHelper();
                for (int i = 0; i < 4; i++) quad.AddVert(new UIVertex { color = white });
                gradient.ModifyMesh(quad);
                return Enumerable.Range(0, 4).Select(i => { UIVertex v = new UIVertex(); quad.PopulateUIVertex(ref v, i); return v.color; }).ToList();
            }

            // With Offset 0.5, vertices 2 and 3 get the colour halfway from top to bottom, channel
            // by channel: red 200 to 0 gives 100, and blue 0 to 100 gives 50.
            Color32 middle = new Color32(100, 0, 50, 255);
            Assert.Equal(new[] { gradient.TopColor, gradient.TopColor, middle, middle }, Colours());
            // Turning the component off, or making its object inactive, leaves every vertex white.
            gradient.enabled = false;
            Assert.All(Colours(), c => Assert.Equal(white, c));
            gradient.enabled = true;
            gradient.gameObject.SetActive(false);
            Assert.All(Colours(), c => Assert.Equal(white, c));
        }
    }

    [Fact]
    public void ProbabilityHelpersKeepToTheirShares()
    {
        using (App app = new App())
        {
            // A thousand draws per check: a key with a 1-in-4 share is missed every time with a
            // chance of (3/4)^1000, so the distinct-value checks do not flicker.
            IEnumerable<int> draws = Enumerable.Range(0, 1000);
            Assert.DoesNotContain(draws, i => ProbabilityCalclator.DetectFromPercent(0));
            Assert.All(draws, i => Assert.True(ProbabilityCalclator.DetectFromPercent(100)));

            // Keys with weight 0 are never drawn, so only a (1 of 4) and b (3 of 4) turn up.
            Dictionary<string, int> weights = new Dictionary<string, int> { { "none", 0 }, { "a", 1 }, { "b", 3 }, { "zero", 0 } };
            Assert.Equal(new[] { "a", "b" }, draws.Select(i => ProbabilityCalclator.DetermineFromDict(weights)).Distinct().OrderBy(k => k));

            Dictionary<string, float> shares = new Dictionary<string, float> { { "a", 30f } };
            // The 70 of 100 not given to any key comes back as null, which the default string
            // order sorts ahead of a.
            Assert.Equal(new[] { null, "a" }, draws.Select(i => ProbabilityCalclator.DetermineFromDictIncludeMissing(shares, 100f)).Distinct().OrderBy(k => k));
        }
    }

    [Fact]
    public void TheGameEndANewBestAndAShareAreLogged()
    {
        using (App app = new App())
        {
            SaveEndedGame(1234, true);
            app.Boot();
            app.Do("wait 1");
            string output = app.Output();
            // The ended game logs a Play event with the score, and also a HighScore event because
            // the save marks it as a new best.
            Assert.Matches(@"\[analytics\] event Play: .*post_score=1234", output);
            Assert.Matches(@"\[analytics\] event HighScore: .*score=1234", output);

            app.Do("click Canvas/FinishPanel/Buttons/ShareButton", "wait 2");
            // The share logs its own event carrying the language, English here.
            Assert.Contains("[analytics] event share: Langage=English", app.Output());

            // A second ended game that is not a new best logs Play but no HighScore.
            SaveEndedGame(500, false);
            app.Restart();
            app.Do("wait 1");
            output = app.Output();
            Assert.Matches(@"\[analytics\] event Play: .*post_score=500", output);
            Assert.DoesNotContain("event HighScore", output);
        }
    }
}
