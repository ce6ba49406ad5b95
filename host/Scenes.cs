/*
 * Registers four scenes by name and build index, each with a method that creates its objects by
 * hand. Small helpers create GameObjects with the given components and an optional parent. The
 * builders then fill each script's public fields and add onClick listeners, often after creation,
 * because a listener may need a component that exists only once the object does. Every scene
 * starts with Common's masters and a root named Canvas. The main and tutorial scenes share
 * BuildGame, and the Engine.CreatePrefab factories supply the objects that scripts instantiate
 * later. The object names chosen here are the paths that the click and show commands use.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each scene as its scene file would: the objects, the scripts on them, their public fields,
/// the prefabs and the buttons' listeners. There is no art: every sprite is a blank placeholder.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // Each name is what Engine.Start and LoadScene.sceneName take; for example, the Start
        // button loads "main". The main and tutorial scenes are the same builder with a different
        // flag.
        Engine.RegisterScene("title", 0, BuildTitle);
        Engine.RegisterScene("main", 1, () => BuildGame(false));
        Engine.RegisterScene("tutorial", 2, () => BuildGame(true));
        Engine.RegisterScene("initialize", 3, BuildInitialize);
    }

    static GameObject Node(string name, Transform parent, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        // SetParent with worldPositionStays false keeps the local position and scale as created.
        // With no parent the object stays at the scene root, where Paths begins.
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    static GameObject UI(string name, Transform parent, params Type[] components)
    {
        // RectTransform is put first, so the object gets it before any UI component is added.
        return Node(name, parent, components.Prepend(typeof(RectTransform)).ToArray());
    }

    static T Script<T>(string name, Transform parent) where T : Component
    {
        return Node(name, parent, typeof(T)).GetComponent<T>();
    }

    static Text Label(string name, Transform parent)
    {
        return UI(name, parent, typeof(Text)).GetComponent<Text>();
    }

    static Image Picture(string name, Transform parent, string sprite = null)
    {
        Image image = UI(name, parent, typeof(Image)).GetComponent<Image>();
        // With no sprite name, or nothing found under that name, the sprite stays unset, and show
        // then prints no image line for the object.
        if (sprite != null) image.sprite = Resources.Load<Sprite>(sprite);
        return image;
    }

    static Button ButtonNode(string name, Transform parent, Action onClick, params Type[] components)
    {
        // Any extra components come first, then Image, then Button. Callers pass a null onClick
        // when their listener lives on one of those extra components, and add it after creation.
        Button button = UI(name, parent, components.Concat(new[] { typeof(Image), typeof(Button) }).ToArray()).GetComponent<Button>();
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    static GameObject Panel(string name, Transform parent, bool active)
    {
        GameObject panel = UI(name, parent, typeof(Image));
        // Buttons inside a panel created inactive are refused by click until something activates
        // the panel.
        panel.SetActive(active);
        return panel;
    }

    // The masters that every scene holds; a later copy of a persistent one removes itself.
    static Transform Common(out MainController main)
    {
        Script<ItemMaster>("ItemMaster", null);
        Script<CoinMaster>("CoinMaster", null);
        GameObject music = Node("BgmController", null, typeof(AudioSource), typeof(BgmController));
        BgmController bgm = music.GetComponent<BgmController>();
        // The music controller gets its own AudioSource and two clips. The first clip is also set
        // as the source's starting clip.
        bgm.audioS = music.GetComponent<AudioSource>();
        bgm.clips = new[] { Resources.Load<AudioClip>("bgm_title"), Resources.Load<AudioClip>("bgm_game") };
        bgm.audioS.clip = bgm.clips[0];
        Script<GoogleMobileAdManager>("GoogleMobileAdManager", null);
        Script<GAManager>("GAManager", null);
        main = Script<MainController>("MainController", null);
        // The returned root named Canvas carries only a RectTransform. All scene UI is parented to
        // it, so UI paths start with "Canvas/".
        return UI("Canvas", null).transform;
    }

    static GameObject LoadingPrefab()
    {
        // Each call builds a fresh factory. BuildTitle and BuildGame hand the same returned
        // loading object to every LoadScene or InitializeMaster in their scene.
        return Engine.CreatePrefab(() =>
        {
            GameObject loading = UI("Loading", null, typeof(Image));
            Label("LoadingText", loading.transform).text = "Now Loading...";
            return loading;
        });
    }

    static void BuildInitialize()
    {
        Common(out MainController main);
        // The initialize scene has no UI under its canvas; besides the masters, it holds only this
        // loading controller.
        Script<InitializeLoadingController>("InitializeLoadingController", null);
    }

    static void BuildTitle()
    {
        Transform canvas = Common(out MainController main);
        GameObject loading = LoadingPrefab();
        Script<InitializeMaster>("InitializeMaster", null).loadingObj = loading;

        Image backGround = Picture("BackGround", canvas);
        // The BackGround script is given the Image on its own object.
        backGround.gameObject.AddComponent<BackGround>().backGroundImage = backGround;

        Transform header = UI("Header", canvas).transform;
        header.gameObject.AddComponent<CoinHeaderController>().coinCountText = Label("CoinCount", header);
        Button coinPlus = ButtonNode("CoinPlusButton", header, null, typeof(CoinPlusController));
        // The listener is added here because CoinPlusController exists only after ButtonNode has
        // created the object.
        coinPlus.onClick.AddListener(coinPlus.GetComponent<CoinPlusController>().PlusCoin);

        Button start = ButtonNode("StartButton", canvas, null, typeof(LoadScene));
        LoadScene startLoad = start.GetComponent<LoadScene>();
        startLoad.sceneName = "main";
        startLoad.loadingObj = loading;
        start.onClick.AddListener(startLoad.Load);
        Button help = ButtonNode("HelpButton", canvas, null, typeof(HelpController));
        help.onClick.AddListener(help.GetComponent<HelpController>().Help);

        TitleController title = Script<TitleController>("TitleController", null);
        // The coin sprite is loaded once and stored on the title controller for its login bonus
        // and mail displays.
        title.coinImage = Resources.Load<Sprite>("Item/coin");
        BuildLoginBonus(canvas, title);
        BuildMailbox(canvas, title);
        BuildShop(canvas, title);
        BuildTreasure(canvas);

        Button portal = ButtonNode("PortalButton", canvas, null, typeof(PortalButtonClick));
        PortalButtonClick portalClick = portal.GetComponent<PortalButtonClick>();
        portal.onClick.AddListener(portalClick.click);
        portalClick.badge = Picture("Badge", portal.transform).gameObject;
        portalClick.badgeText = Label("BadgeText", portalClick.badge.transform);
    }

    static void BuildLoginBonus(Transform canvas, TitleController title)
    {
        GameObject calendar = Panel("CalendarPanel", canvas, false);
        title.loginBonusPanel1 = calendar;
        // There are seven day slots, matching the seven items a new login bonus card holds. They
        // live at "Canvas/CalendarPanel/Day1" to "Day7".
        title.days = new GameObject[7];
        for (int i = 0; i < 7; i++)
        {
            GameObject day = UI("Day" + (i + 1), calendar.transform);
            Image back = Picture("ItemBack", day.transform);
            Image image = Picture("ItemImage", back.transform);
            Label("Count", UI("Symbol", image.transform).transform);
            Picture("GetImage", back.transform, "UI/get");
            // Each day's frame starts hidden.
            Picture("Frame", day.transform, "UI/frame").gameObject.SetActive(false);
            title.days[i] = day;
        }
        // Both login bonus panels have a child named CloseButton, but they sit under different
        // parents, so their paths do not collide.
        ButtonNode("CloseButton", calendar.transform, () => calendar.SetActive(false));

        GameObject bonus = Panel("BonusPanel", canvas, false);
        title.loginBonusPanel2 = bonus;
        Label("BonusText", bonus.transform);
        ButtonNode("CloseButton", bonus.transform, title.CloseLoginBonusPanels);
    }

    static void BuildMailbox(Transform canvas, TitleController title)
    {
        Button mailButton = ButtonNode("MailButton", canvas, title.makeMailArea);
        // The mail icon is a child of the mail button, giving the path
        // "Canvas/MailButton/MailIcon".
        title.mailIcon = Picture("MailIcon", mailButton.transform, "UI/mail_icon").gameObject;

        GameObject mailPanel = Panel("MailPanel", canvas, false);
        title.mailPanel = mailPanel;
        title.mailArea = UI("MailArea", mailPanel.transform);
        title.allGet = ButtonNode("AllGetButton", mailPanel.transform, title.OnClickAllGet).gameObject;
        ButtonNode("CloseButton", mailPanel.transform, () => mailPanel.SetActive(false));
        title.message = Panel("Message", mailPanel.transform, false);
        title.gotMessage = Label("GotMessage", title.message.transform);

        // The factory builds one mail row; each row's Button calls the ToInventryButton on that
        // same row.
        title.itemPanel = Engine.CreatePrefab(() =>
        {
            GameObject row = UI("MailRow", null, typeof(Image));
            Image itemBack = Picture("ItemBG", row.transform);
            Picture("ItemImage", itemBack.transform);
            Label("ItemCountText", UI("Symbol", itemBack.transform).transform);
            Label("ItemNameText", row.transform);
            Label("ItemConditionText", row.transform);
            Label("LimitTimeText", row.transform);
            Button get = ButtonNode("Button", row.transform, null, typeof(ToInventryButton));
            get.onClick.AddListener(get.GetComponent<ToInventryButton>().OnClick);
            return row;
        });
    }

    static void BuildShop(Transform canvas, TitleController title)
    {
        GameObject shopPanel = Panel("ShopPanel", canvas, false);
        // The shop panel is created first so that the ShopButton lambda can capture it and show
        // it.
        title.shop = ButtonNode("ShopButton", canvas, () => shopPanel.SetActive(true));
        BackGroundShopMaster shop = shopPanel.AddComponent<BackGroundShopMaster>();
        shop.useItemContents = UI("Contents", shopPanel.transform);
        shop.coinCountText = Label("CoinCount", shopPanel.transform);
        ButtonNode("CloseButton", shopPanel.transform, () => shopPanel.SetActive(false));

        // The purchase and complete panels are created active, but they sit inside the inactive
        // ShopPanel, so they stay hidden until the shop opens.
        shop.purchasePanel = Panel("PurchasePanel", shopPanel.transform, true);
        shop.purchaseMessage = Label("PurchaseMessage", shop.purchasePanel.transform);
        shop.purchasePrice = Label("PurchasePrice", shop.purchasePanel.transform);
        ButtonNode("BuyButton", shop.purchasePanel.transform, shop.PurchaseItem);
        ButtonNode("CancelButton", shop.purchasePanel.transform, shop.ClosePurchasePanel);
        shop.completeMessagePanel = Panel("CompletePanel", shopPanel.transform, true);
        shop.completeMessage = Label("CompleteMessage", shop.completeMessagePanel.transform);

        shop.itemButton = Engine.CreatePrefab(() =>
        {
            Button select = ButtonNode("BackGroundItem", null, null, typeof(BackGroundItemButton));
            BackGroundItemButton item = select.GetComponent<BackGroundItemButton>();
            select.onClick.AddListener(item.SelectBackGround);
            item.img = Picture("Thumbnail", select.transform);
            item.nameText = Label("Name", select.transform);
            item.priceArea = UI("PriceArea", select.transform);
            item.price = Label("Price", item.priceArea.transform);
            item.useText = Label("UseText", select.transform).gameObject;
            // The owned and selected markers get fixed English texts.
            item.useText.GetComponent<Text>().text = "Owned";
            item.SelectedBg = Picture("SelectedBg", select.transform).gameObject;
            item.selectedPanel = Label("Selected", select.transform).gameObject;
            item.selectedPanel.GetComponent<Text>().text = "Selected";
            return select.gameObject;
        });
    }

    static void BuildTreasure(Transform canvas)
    {
        // MovieRewardController and TreasureController share the Treasure object.
        GameObject chest = Node("Treasure", canvas, typeof(MovieRewardController), typeof(TreasureController));
        TreasureController treasure = chest.GetComponent<TreasureController>();
        Button open = ButtonNode("Chest", chest.transform, treasure.DispOpenTreasurePanel);
        open.GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/treasure");
        // The chest button's Image is the same one the treasure controller keeps as its treasure
        // image.
        treasure.treasure = open.GetComponent<Image>();
        GameObject panel = Panel("OpenTreasurePanel", chest.transform, true);
        treasure.openTreasurePanel = panel;
        treasure.getText = Label("GetText", panel.transform);
        ButtonNode("WatchButton", panel.transform, treasure.PlayMovie);
        ButtonNode("CloseButton", panel.transform, treasure.Close);
    }

    static GameObject NumberPrefab(string name)
    {
        return Engine.CreatePrefab(() =>
        {
            // The player and enemy prefabs differ only in their root name; both hold a
            // NumberController with a text, a text background and a target icon.
            GameObject piece = Node(name, null, typeof(SpriteRenderer), typeof(NumberController));
            NumberController number = piece.GetComponent<NumberController>();
            number.numberText = Node("NumberText", piece.transform, typeof(MeshRenderer), typeof(TextMesh)).GetComponent<TextMesh>();
            number.numberTextBg = Node("NumberTextBg", piece.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            number.targetIcon = Node("TargetIcon", piece.transform, typeof(SpriteRenderer));
            number.targetIcon.SetActive(false);
            // The target icon sprites are ordered player first, then enemy.
            number.targetIconSprites = new[] { Resources.Load<Sprite>("UI/target_player"), Resources.Load<Sprite>("UI/target_enemy") };
            return piece;
        });
    }

    // "main", or "tutorial" with TutorialMaster in place of GameMaster.
    static void BuildGame(bool tutorial)
    {
        Transform canvas = Common(out MainController main);
        GameObject loading = LoadingPrefab();

        GameObject master = Node(tutorial ? "TutorialMaster" : "GameMaster", null);
        // The tutorial adds TutorialMaster in place of GameMaster. Every field set through gm
        // below therefore lands on it, and the cast near the end reaches its extra fields.
        GameMaster gm = tutorial ? master.AddComponent<TutorialMaster>() : master.AddComponent<GameMaster>();
        master.AddComponent<GameItemMaster>();

        gm.board = Node("Board", null, typeof(SpriteRenderer));
        gm.board.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("UI/board");
        gm.board.transform.localScale = new Vector3(5, 5, 1);
        gm.square = Engine.CreatePrefab(() =>
        {
            GameObject square = Node("Square", null, typeof(SpriteRenderer), typeof(SquareController));
            square.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("UI/square");
            return square;
        });
        gm.number = NumberPrefab("Player");
        gm.enemyNumber = NumberPrefab("Enemy");
        gm.nextArea = Script<SquareController>("NextArea", null);
        // The next-piece square sits below the board at a local y of -4.
        gm.nextArea.transform.localPosition = new Vector3(0, -4, 0);
        gm.levelUpAudio = Script<AudioSource>("LevelUpAudio", null);
        gm.levelUpAudio.clip = Resources.Load<AudioClip>("se_levelup");
        gm.attackAudio = Script<AudioSource>("AttackAudio", null);
        gm.attackAudio.clip = Resources.Load<AudioClip>("se_attack");

        PlayerContents contents = Script<PlayerContents>("PlayerContents", null);
        // Each side gets ten sprites; i = 1 loads "Player/player_01" and i = 10 loads
        // "Player/player_10". Since PlayerContents reads the array length as the top level, that
        // level is 10.
        contents.playerSprites = Enumerable.Range(1, 10).Select(i => Resources.Load<Sprite>("Player/player_" + i.ToString("00"))).ToArray();
        contents.enemySprites = Enumerable.Range(1, 10).Select(i => Resources.Load<Sprite>("Enemy/enemy_" + i.ToString("00"))).ToArray();

        GameObject background = UI("BackGround", canvas, typeof(Animator), typeof(BackGroundController));
        gm.bg = background.GetComponent<BackGroundController>();
        gm.bg.anim = background.GetComponent<Animator>();
        gm.bg.dayImage = Picture("Day", background.transform);
        gm.bg.nightImage = Picture("Night", background.transform);

        gm.scoreText = Label("Score", canvas);
        gm.highScoreText = Label("HighScore", canvas);
        gm.nightCountText = Label("NightCount", canvas);

        // The finish panel starts active and holds the result texts, the particle system, and the
        // share and title buttons.
        GameObject finish = Panel("FinishPanel", canvas, true);
        gm.finishPanel = finish;
        gm.resultScoreText = Label("ResultScore", finish.transform);
        gm.resultBestText = Label("ResultBest", finish.transform);
        gm.bestIcon = Picture("BestIcon", finish.transform, "UI/best");
        gm.ps = Script<ParticleSystem>("Particle", finish.transform);
        gm.rankText = Label("Rank", finish.transform);
        gm.bonusObj = UI("Bonus", finish.transform);
        gm.bonusText = Label("BonusText", gm.bonusObj.transform);
        Transform buttons = UI("Buttons", finish.transform).transform;
        ShareManager share = finish.AddComponent<ShareManager>();
        // The share button hands ShareManager the Buttons object.
        ButtonNode("ShareButton", buttons, () => share.PushShare(buttons.gameObject));
        Button toTitle = ButtonNode("TitleButton", buttons, null, typeof(LoadScene));
        toTitle.GetComponent<LoadScene>().sceneName = "title";
        toTitle.GetComponent<LoadScene>().loadingObj = loading;
        toTitle.onClick.AddListener(toTitle.GetComponent<LoadScene>().Load);

        GameObject refreshPanel = Panel("RefreshPanel", canvas, false);
        RefreshController refresh = refreshPanel.AddComponent<RefreshController>();
        refresh.txt = Label("Message", refreshPanel.transform);
        ButtonNode("OKButton", refreshPanel.transform, refresh.RefreshExecute);
        ButtonNode("CancelButton", refreshPanel.transform, refresh.Close);
        // The same RefreshController is given to MainController, the Home button and the Help
        // button.
        main.rc = refresh;

        BuildItems(canvas);

        GameObject pausePanel = Panel("PausePanel", canvas, false);
        // PauseController's Start makes Pause the MainController's escapeEvent, so the back
        // command reaches it.
        PauseController pause = Script<PauseController>("PauseController", null);
        pause.pausePanel = pausePanel;
        // The resume button calls the same Pause, which hides the panel when it is already shown.
        ButtonNode("ResumeButton", pausePanel.transform, pause.Pause);
        Button home = ButtonNode("HomeButton", pausePanel.transform, null, typeof(Home));
        home.GetComponent<Home>().rc = refresh;
        home.onClick.AddListener(home.GetComponent<Home>().LoadHome);
        Button help = ButtonNode("HelpButton", pausePanel.transform, null, typeof(HelpController));
        help.GetComponent<HelpController>().rc = refresh;
        help.onClick.AddListener(help.GetComponent<HelpController>().Help);

        if (tutorial)
        {
            TutorialMaster tm = (TutorialMaster)gm;
            tm.tutorialMessageText = Label("TutorialMessage", canvas);
            tm.fingerAnim = Picture("Finger", canvas, "UI/finger").gameObject.AddComponent<Animator>();
            // In the tutorial, a LoadScene aimed at "main" is put on the master object. No button
            // here is wired to it.
            LoadScene next = master.AddComponent<LoadScene>();
            next.sceneName = "main";
            next.loadingObj = loading;
        }
    }

    static void BuildItems(Transform canvas)
    {
        Button itemButton = ButtonNode("ItemButton", canvas, null, typeof(GameInventoryButton));
        GameInventoryButton inventory = itemButton.GetComponent<GameInventoryButton>();
        itemButton.onClick.AddListener(inventory.OpenUseItem);

        GameObject itemPanel = Panel("ItemPanel", canvas, true);
        // The item panel is created active, and its CloseButton calls the inventory button's
        // Close.
        inventory.useItemPanel = itemPanel;
        ButtonNode("CloseButton", itemPanel.transform, inventory.Close);
        UseItemContorller list = Script<UseItemContorller>("ItemList", itemPanel.transform);
        list.useItemContents = UI("Contents", list.transform);
        list.noItemText = Label("NoItemText", list.transform).gameObject;
        // The empty-list text and the use prompt are in Japanese when the system language is
        // Japanese and in English otherwise.
        list.noItemText.GetComponent<Text>().text = Application.systemLanguage == SystemLanguage.Japanese ? "アイテムがありません" : "No items";
        list.usePanel = Panel("UsePanel", list.transform, false);
        list.useMessage = Label("UseMessage", list.usePanel.transform);
        list.useMessage.text = Application.systemLanguage == SystemLanguage.Japanese ? "使用しますか？" : "Use this?";
        list.useItemButton = ButtonNode("UseButton", list.usePanel.transform, list.UseItem).gameObject;
        ButtonNode("CancelButton", list.usePanel.transform, list.CloseUseMessage);

        list.itemButton = Engine.CreatePrefab(() =>
        {
            // The factory builds one inventory row, and the row's own UseItemButton handles its
            // click.
            Button use = ButtonNode("UseItem", null, null, typeof(UseItemButton));
            UseItemButton row = use.GetComponent<UseItemButton>();
            use.onClick.AddListener(row.UseItem);
            row.img = Picture("ItemImage", use.transform);
            row.nameText = Label("Name", use.transform);
            row.contents = Label("Contents", use.transform);
            row.possessedTitle = Label("PossessedTitle", use.transform);
            row.possessedText = Label("Possessed", use.transform);
            return use.gameObject;
        });
    }
}
