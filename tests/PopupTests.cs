/*
 * Exercises popups and screens built from the scene's prefabs: reward awarding and naming, the
 * gift and loading screens, shop popups and their analytics events, achievement ordering, the
 * spellbook, generic dialogs, the win popup flow and the game screen. Popups open through the
 * shared Show helper and are driven by frames and simulated taps. Results are checked through
 * visible texts, found components, saved status and the events Amplitude logged.
 */
using System;
using Object = UnityEngine.Object;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using ZalviZo;
using Xunit;

public class PopupTests : SceneTest
{
    /// <summary>
    /// Every reward built here carries BoostType.SwapPieces, which is why the top-up reward below
    /// reports its type as "SwapPieces".
    /// </summary>
    private static PlayerReward Reward(PlayerRewardType type, int value)
    {
        PlayerReward reward = new PlayerReward();
        reward.Set(type, BoostType.SwapPieces, value);
        return reward;
    }

    /// <summary>
    /// Drains the award enumerator without running any frames, so waits it yields are skipped and
    /// the reward applies at once.
    /// </summary>
    private static void Award(PlayerRewardType type, int value)
    {
        IEnumerator award = Reward(type, value).AwardReward();
        while (award.MoveNext())
        {
        }
    }

    [Fact]
    public void PlayerRewards()
    {
        BoostModel boosts = SaveData.Instance.BoostModel;
        Status.Lives = 1;
        boosts.FreeContinues = 2;
        Award(PlayerRewardType.Lives, 2);
        Award(PlayerRewardType.SoftCurrency, 50);
        Award(PlayerRewardType.HardCurrency, 5);
        Award(PlayerRewardType.SwapPieceInGameBoostTopUp, 9);
        Award(PlayerRewardType.RemovePieceInGameBoost, 9);
        Award(PlayerRewardType.SetOfExtraMoves, 3);
        // Worked through: lives 1 + 2 = 3 and free continues 2 + 3 = 5. Each boost top-up marks
        // its boost recharged and leaves its regen time at DateTime.MinValue.
        Assert.Equal(new object[] { 3, 50, 5, true, DateTime.MinValue, true, DateTime.MinValue, 5 }, new object[] { Status.Lives, Status.SoftCurrency,
            Status.HardCurrency, boosts.SwapPieceBoostWasRecharged, boosts.SwapPiecesBoostRegenTime, boosts.RemovePieceBoostWasRecharged,
            boosts.RemovePieceBoostRegenTime, boosts.FreeContinues });
        Award(PlayerRewardType.RefillLives, 0);
        Assert.Equal(StatusModel.MaximumLives, Status.Lives);

        // Names follow the count: "1 life" in the singular, "3 swaps" in the plural.
        Assert.Equal("1 life", Reward(PlayerRewardType.Lives, 1).GetName());
        Assert.Equal("3 swaps", Reward(PlayerRewardType.SwapPieceInGameBoost, 3).GetName());
        Assert.Equal(new[] { "Nothing", "Lives", "PuzzlePiece", "SoftCurrency", "HardCurrency", "PreGameRainbowPack", "RefillLives",
            "SetOfExtraMoves", "SwapPieces", "RemovePiece" }, PlayerReward.GetPopulatedConsumableDictionary().Keys);
        Assert.Equal("SwapPieces", Reward(PlayerRewardType.SwapPieceInGameBoostTopUp, 1).GetRewardOrBoostType());
        Assert.Equal("Lives", Reward(PlayerRewardType.Lives, 1).GetRewardOrBoostType());

        // The invariant culture makes the group separator a comma, so 12500 shows as "12,500"
        // whatever the machine's culture.
        System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
        Object.Instantiate(Scene.RewardIcon, Scene.Root.transform).GetComponent<PlayerRewardIcon>().SetUp(Reward(PlayerRewardType.SoftCurrency, 12500));
        Assert.Equal("12,500", Scene.Text("Quantity"));
    }

    [Fact]
    public void PlayerRewardsWithoutANameGiveNull()
    {
        foreach (PlayerRewardType type in new[] { PlayerRewardType.Nothing, PlayerRewardType.PuzzlePiece, PlayerRewardType.RefillLives, PlayerRewardType.SetOfExtraMoves })
        {
            Assert.Null(Reward(type, 2).GetName());
        }
    }

    [Fact]
    public void GiftReceived()
    {
        Show(Scene.GiftReceivedPopup).GetComponent<GiftReceivedDisplayController>().SetGiftReceived("GIFT_RECEIVED_TITLE", "Sam");
        // The sender's name is filled into each of the three lines.
        Assert.Equal(new[] { "A gift from Sam", "Sam thanked you for your gift.", "Say thank you to Sam!" }, Scene.Screen());
    }

    [Fact]
    public void LoadingScreen()
    {
        // An empty file at this path is enough for the loading screen to pick the teams item and
        // report its texture as "LoadingScreens/teams".
        string texture = Path.Combine(Application.persistentDataPath, "AssetBundles", "LoadingScreens", "teams");
        Directory.CreateDirectory(Path.GetDirectoryName(texture));
        File.WriteAllText(texture, string.Empty);
        Screen.SetResolution(400, 700, false);
        Scene.LoadingScreen.SetActive(true);
        Renderer image = Find<Renderer>("LoadingImage");
        Assert.True(image.enabled);
        Assert.Equal("LoadingScreens/teams", image.material.mainTexture.name);
        Assert.Equal("Find moves for your team every day!", Scene.Text("LoadingLabel"));
        // The image's x scale follows the screen size: 640 at 400 by 700 here, and 480 at 2048 by
        // 1536 below.
        Assert.Equal(640, image.transform.localScale.x);
        DownloadableAsset asset = AssetVersionCatalogue.Instance.GetAssetFromName("LoadingScreens/teams");
        Assert.Equal(1, asset.TextureUseCount);

        Scene.LoadingScreen.SetActive(false);
        // Showing the screen takes one use of the texture and hiding it gives that use back, so
        // the count returns to 0.
        Assert.Equal(0, asset.TextureUseCount);
        Screen.SetResolution(2048, 1536, false);
        Scene.LoadingScreen.SetActive(true);
        Assert.Equal(480, image.transform.localScale.x);
    }

    [Fact]
    public void LoadingScreenWithNoUsableItemHidesTheImageAndClearsTheLabel()
    {
        Scene.LoadingScreen.SetActive(true);
        // The screen is shown and hidden once with the shipped data before the data is replaced,
        // so the checks below cover a later showing.
        Scene.LoadingScreen.SetActive(false);
        Configuration.Current.MiscData.LoadingScreenData = Newtonsoft.Json.JsonConvert.DeserializeObject<LoadingScreenData>(
            "{\"m_loadingScreenItems\": [{\"m_namedTextKey\": \"LOADING_TIP_TEAMS\", \"m_textureKey\": \"missing\", \"m_eligibilityConditions\": []}]}");
        Scene.LoadingScreen.SetActive(true);
        Assert.False(Find<Renderer>("LoadingImage").enabled);
        Assert.Equal(string.Empty, Scene.Text("LoadingLabel"));
    }

    private UIPopUp ShowShopPopup()
    {
        UIPopUp popup = Show(Scene.ShopPopup, new ShopPopupData { m_shopItem = Configuration.Current.ShopItemPacks[0], m_analyticsSource = "map" });
        Scene.Frames();
        // Clearing the log after the popup's frames have run leaves only what closing it logs.
        Amplitude.Instance.loggedEvents.Clear();
        Scene.Tap("CloseButton");
        return popup;
    }

    [Fact]
    public void ShopPopup()
    {
        Show(Scene.ShopPopup, new ShopPopupData { m_shopItem = Configuration.Current.ShopItemPacks[0] });
        Assert.Equal("Starter pack", Scene.Text("PackTitle"));
        Assert.Equal("starter", Find<Renderer>("Icon").material.mainTexture.name);
        UIPopupManager.Instance.DismissCurrentPopup();

        // The check goes through the == operator rather than Assert.Null, so a popup destroyed on
        // close counts as null.
        Assert.True(ShowShopPopup() == null);
        Assert.Equal(new[] { "Shop Item Closed Without Purchase" }, Amplitude.Instance.loggedEvents);
    }

    [Fact]
    public void ShopPopupWithTheCloseEventsFlagOffSendsNothing()
    {
        // Reflection replaces the private flag table of the shared AppConfiguration with one that
        // holds only SendShopOpenCloseEvents, set to false.
        typeof(AppConfiguration).GetField("m_values", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .SetValue(AppConfiguration.Instance, new Dictionary<string, bool> { { "SendShopOpenCloseEvents", false } });
        Assert.True(ShowShopPopup() == null);
        Assert.Empty(Amplitude.Instance.loggedEvents);
    }

    [Fact]
    public void ShopUnlockPopup()
    {
        Amplitude.Instance.loggedEvents.Clear();
        UIPopUp popup = Show(Scene.ShopUnlockPopup);
        popup.GetComponent<ShopUnlockPopUp>().SetUp(Configuration.Current.ShopItemPacks[1]);
        Scene.Frames();
        Assert.Equal(new[] { "New in the shop!", "Bag of gems", "Gems are now in the shop." }, Scene.Screen());
        Assert.Equal("gems", Find<Renderer>("Image").material.mainTexture.name);
        Assert.Equal(new[] { "Shop Item Unlocked Prompt" }, Amplitude.Instance.loggedEvents);
        Scene.Tap("GoToShopButton");
        // Going to the shop sets the first scroll area of the shop to a Value of 1 and closes the
        // unlock popup.
        Assert.Equal(1, ShopScreen.Instance.GetComponentsInChildren<tk2dUIScrollableArea>()[0].Value);
        Assert.True(popup == null);
    }

    [Fact]
    public void Achievements()
    {
        Dictionary<string, AchievementInstance> achievements = SaveData.Instance.AchievementsModel.AchievementsById;
        achievements["win"] = new AchievementInstance { NameKey = "ACHIEVEMENT_FIRST_WIN", IsComplete = true, HasPlayerClaimedReward = true };
        achievements["team"] = new AchievementInstance { NameKey = "ACHIEVEMENT_TEAM_PLAYER", HasPlayerClaimedReward = true };
        achievements["collect"] = new AchievementInstance { NameKey = "ACHIEVEMENT_COLLECTOR", IsComplete = true };
        ShowAchievementsPopup popup = Show(Scene.AchievementsPopup).GetComponent<ShowAchievementsPopup>();
        Scene.Frames();
        // Expected order: complete but unclaimed first, then the claimed ones, with incomplete
        // before complete. Texts collects every matching mesh, so getting the same three after
        // Refresh also shows that refreshing adds no extra rows.
        Assert.Equal(new[] { "Collector", "Team player", "First win" }, Texts("AchievementName"));
        popup.Refresh();
        Assert.Equal(new[] { "Collector", "Team player", "First win" }, Texts("AchievementName"));
    }

    [Fact]
    public void Spellbook()
    {
        InGameBoostController.Instance.SetInGameBoostSelected(BoostType.RemovePiece);
        Amplitude.Instance.loggedEvents.Clear();
        Show(Scene.SpellbookPopup);
        Scene.Frames();
        // Opening the spellbook clears the boost selected before it and logs one View Spellbook
        // event.
        Assert.Null(InGameBoostController.Instance.SelectedBoost);
        Assert.Equal(new[] { "View Spellbook" }, Amplitude.Instance.loggedEvents);
    }

    [Fact]
    public void GenericDialog()
    {
        List<string> ran = new List<string>();
        CommonUtils.Instance.ShowGenericPopupNext("Title", "Body", () => ran.Add("ok"), () => ran.Add("cancel"), "Yes", "No");
        Assert.Equal(new[] { "Title", "Body", "Yes", "No" }, Scene.Screen());
        // Dismissing runs the cancel action. The second dialog has no cancel action and is closed
        // through Confirm instead.
        Scene.Tap("DismissButton");
        CommonUtils.Instance.ShowGenericPopupNext("Title", "Body", () => ran.Add("ok"), null, "Yes", "No");
        Scene.Tap("ConfirmButton");
        TutorialPopup dialog = Show(Scene.GenericPopup).GetComponent<TutorialPopup>();
        dialog.SetupWithOneButton("Tip", "Read me", () => ran.Add("default"));
        dialog.SetButtonText("Got it");
        Assert.Equal(new[] { "Tip", "Read me", "Got it" }, Scene.Screen());
        Scene.Tap("DefaultButton");
        // The actions ran in tap order, and nothing is left on screen once the last dialog closes.
        Assert.Equal(new[] { "cancel", "ok", "default" }, ran);
        Assert.Empty(Scene.Screen());
    }

    private UIPopUp ShowWinPopup(int score)
    {
        GameFlowCoordinator.Instance.SelectLevel(new LevelReference(Scene.Levels, 0), false);
        // These 40 coins earned in the level are what the win popup is expected to add to the soft
        // currency balance.
        CurrencyManager.Instance.SoftCurrencyEarnedInLevel = 40;
        UIPopUp popup = Show(Scene.WinPopup);
        popup.GetComponent<ScoreDisplay>().Score = score;
        Scene.Frames(1);
        return popup;
    }

    [Fact]
    public void WinPopup()
    {
        ShowWinPopup(2500);
        LevelReference level = SelectedLevel.Instance.Get();
        // The retry button appears only after the frames below, and a score of 2500 is expected to
        // give two stars.
        Assert.Null(Find<tk2dUIItem>("RetryButton"));
        Scene.Frames(10, 1);
        Assert.Equal(new[] { "Star1", "Star2" }, Object.FindObjectsOfType<Transform>().Select(t => t.name).Where(n => n.StartsWith("Star")));
        Assert.Equal(40, Status.SoftCurrency);
        Scene.Tap("RetryButton");
        // Retrying keeps the same level and does not pay the 40 coins a second time. The game
        // screen then shows "20" moves.
        Assert.Equal(40, Status.SoftCurrency);
        Assert.Same(level, SelectedLevel.Instance.Get());
        Assert.Null(Find<tk2dUIItem>("RetryButton"));
        Assert.Equal("20", Scene.Text("GameMoves"));
    }

    [Fact]
    public void WinPopupEarlyTapShowsTheButtonAndNextAwardsOnce()
    {
        ShowWinPopup(0);
        // Skip and Next are tapped before any frames run, yet the coins still arrive once, the
        // level is cleared and the map replaces the game screen.
        Scene.Tap("SkipButton");
        Scene.Tap("NextButton");
        Scene.Frames(10, 1);
        Assert.Equal(40, Status.SoftCurrency);
        Assert.Null(SelectedLevel.Instance.Get());
        Assert.NotNull(Object.FindObjectOfType<MapScreen>());
        Assert.Null(Object.FindObjectOfType<GameScreen>());
    }

    [Fact]
    public void GameScreen()
    {
        UIScreenManager.Instance.ShowScreen("GameScreen");
        Assert.True(Scene.BoardDisplay.activeSelf);
        GameScreen screen = Object.FindObjectOfType<GameScreen>();
        SelectedLevel.Instance.Set(new LevelReference(Scene.Levels, 2));
        string shownOnReset = null;
        // The handler records the moves label at the moment OnReset fires, which shows the label
        // already holds board 2's moves by then.
        screen.OnReset += () => shownOnReset = Scene.Text("GameMoves");
        screen.SetUpGameUI();
        Assert.Equal(Moves(2).ToString(), shownOnReset);
        // Leaving for the map hides the board display that showing the game screen turned on.
        UIScreenManager.Instance.ShowScreen("MapScreen");
        Assert.False(Scene.BoardDisplay.activeSelf);
    }
}
