// The host's part of the scenes: each is built in code with the objects and [SerializeField]
// values that the scripts read. Art is blank placeholders: named materials, textures, meshes
// and clips with nothing in them.
using System.Linq;
using ColorTunnel;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// Builds each scene from code. pages is the one piece of state Host.Show reads back.
/// </summary>
public static class Scenes
{
    /// <summary>The UI pages of the scene being played, for `show`.</summary>
    public static GameObject[] pages = new GameObject[0];

    public static void Register()
    {
        // Boot calls this after Engine.Reset, so the three builders are registered afresh on every
        // boot.
        Engine.AddScene("Main", MainScene);
        Engine.AddScene("Roller", RollerScene);
        Engine.AddScene("Snake", SnakeScene);
    }

    static void MainScene()
    {
        // One material instance goes both to the booster pool prefab and to every world's
        // BoosterAnim.
        Material boosterMat = new Material { name = "BoosterStripes" };
        // Pools and Services come first: the worlds' tunnel sets spawn from the pools, and UI
        // needs the SoundManager.
        Pools(boosterMat);
        SoundManager sound = Services();
        GameObject world = World("World", boosterMat, false);
        GameObject tutorial = World("TutorialWorld", boosterMat, true);
        GameObject challengeWorld = World("ChallengeWorld", boosterMat, false);
        // The three worlds fill UI's ingame, help and challenge slots, and the menu, page 0, opens
        // first.
        UI(0, sound, world, tutorial, challengeWorld);
    }

    static void RollerScene()
    {
        SoundManager sound = Services();
        // The roller world is built inactive like the tunnel worlds.
        GameObject world = Go("RollerWorld", null, Vector3.zero, false);
        // An empty rows array makes each tunnel set's InitTunnel place nothing, and a null booster
        // material adds no BoosterAnim. Obstacles here come from ObstacleCreator_Roller instead.
        GameManager manager = TunnelManager(world, new float[0], null);
        GameObject roller = Go("Roller", world.transform);
        roller.AddComponent<Rigidbody>();
        Roller_Player player = roller.AddComponent<Roller_Player>()
            .Set("playerBody", roller.GetComponent<Rigidbody>()).Set("_renderer", Renderer(roller, null)).Set("speed", 10f);
        manager.Set("_player", roller.transform);
        // The camera sits at the same (0, 0.35, 1) given as its follow offset. Its MainCamera tag
        // is what lets Camera.main, and so GameManager.SetCamOffset, find it.
        GameObject cam = Go("Camera", roller.transform, new Vector3(0, 0.35f, 1));
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.AddComponent<CamFollowSimple>().Set("offset", new Vector3(0, 0.35f, 1));
        // The templates sit under an inactive parent, so they never play themselves and serve only
        // as references.
        GameObject templates = Go("RollerTemplates", world.transform, Vector3.zero, false);
        GameObject obstacle = Solid("Obstacle", templates.transform, "Obstacle", new Vector3(1.5f, 2, 1));
        obstacle.AddComponent<Obstacle_Roller>().Set("_renderer", obstacle.GetComponent<MeshRenderer>());
        Go("Obstacles", world.transform).AddComponent<ObstacleCreator_Roller>()
            .Set("_player", player).Set("obstacleRef", obstacle)
            .Set("boosterRef", Solid("Booster", templates.transform, "Booster", new Vector3(1.5f, 2, 1)))
            .Set("coinRef", Solid("Coin", templates.transform, "Coin", new Vector3(1, 1, 0.5f)))
            .Set("tunnelPoses", manager.trackPositions);
        // Roller opens on page 1, and one world fills all three UI slots.
        UI(1, sound, world, world, world);
    }

    static void SnakeScene()
    {
        // This scene has no services, manager or UI, so pages keeps whatever the previous UI call
        // stored.
        GameObject templates = Go("SnakeTemplates", null, Vector3.zero, false);
        GameObject shell = Go("Shell", templates.transform);
        shell.AddComponent<SnakeShell>().Set("gap", 0.5f).Set("smooth", 10f);
        Go("Snake").AddComponent<SnakeControler>().Set("snakeShell", shell).Set("totalShells", 5).Set("speed", 0.05f);
    }

    static GameObject Go(string name, Transform parent = null, Vector3 position = default, bool active = true)
    {
        GameObject g = new GameObject(name);
        // The parent is set before localPosition, so the position is relative to it: Lane0 under a
        // world at the origin ends at x -1.5. The object is deactivated last.
        g.transform.SetParent(parent);
        g.transform.localPosition = position;
        g.SetActive(active);
        return g;
    }

    static MeshRenderer Renderer(GameObject g, Material material)
    {
        // The mesh is empty and only named. Without a material, a new one is named after the
        // object.
        g.AddComponent<MeshFilter>().mesh = new Mesh { name = "Sphere" };
        MeshRenderer r = g.AddComponent<MeshRenderer>();
        r.material = material ?? new Material { name = g.name };
        return r;
    }

    /// <summary>A tagged object with a box collider and a renderer.</summary>
    static GameObject Solid(string name, Transform parent, string tag, Vector3 size, Material material = null)
    {
        GameObject g = Go(name, parent);
        g.tag = tag;
        g.AddComponent<BoxCollider>().size = size;
        Renderer(g, material);
        return g;
    }

    static Text Label(Transform parent, string name, string text)
    {
        Text t = Go(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// The label is the button's first child, named NAME plus "Label", with the name as its text
    /// unless label is given. UI reads price and social texts through GetChild(0), and Show hides
    /// texts under buttons, both relying on this layout.
    /// </summary>
    static Button Btn(Transform parent, string name, UnityAction click, string label = null)
    {
        GameObject g = Go(name, parent);
        g.AddComponent<Image>();
        Button b = g.AddComponent<Button>();
        b.onClick.AddListener(click);
        g.AddComponent<ButtonSound>();
        Label(g.transform, name + "Label", label ?? name);
        return b;
    }

    static AudioClip[] Clips(params string[] names) => names.Select(n => new AudioClip { name = n }).ToArray();

    static void Pools(Material boosterMat)
    {
        GameObject templates = Go("PoolTemplates", null, Vector3.zero, false);
        GameObject[] prefabs = new GameObject[6];
        // i 0-3 make Gate1-Gate4 tagged Obstacle, i 4 the Booster with the shared material and i 5
        // the Coin. Gates and booster are 1.5 x 2 x 1, the coin 1 x 1 x 0.5.
        for (int i = 0; i < 6; i++)
        {
            string tag = i < 4 ? "Obstacle" : i == 4 ? "Booster" : "Coin";
            prefabs[i] = Solid(i < 4 ? "Gate" + (i + 1) : tag, templates.transform, tag,
                i < 5 ? new Vector3(1.5f, 2, 1) : new Vector3(1, 1, 0.5f), i == 4 ? boosterMat : null);
            // poolId is i + 1, so pools 1-4 are gates, 5 boosters and 6 coins, the numbering
            // ObstacleHandler spawns by.
            prefabs[i].AddComponent<Obstacle>().Set("_renderer", prefabs[i].GetComponent<MeshRenderer>()).Set("poolId", i + 1);
        }
        Go("Pools").AddComponent<PoolsHandler>().Set("poolObjects", prefabs).Set("totalNeed", 10);
    }

    static SoundManager Services()
    {
        GameObject audio = Go("Audio");
        // The sources come out in the order Music, Effects2, Effects3 and are wired by position
        // into musicSource, source2 and source3.
        AudioSource[] sources = new[] { "Music", "Effects2", "Effects3" }.Select(n => Go(n, audio.transform).AddComponent<AudioSource>()).ToArray();
        SoundManager sound = audio.AddComponent<SoundManager>()
            .Set("musicSource", sources[0]).Set("source2", sources[1]).Set("source3", sources[2])
            .Set("bgClips", Clips("music-menu", "music-game", "music-game-over"))
            .Set("source2Clips", Clips("gate-1", "gate-2", "fail"))
            .Set("source3Clips", Clips("click"));
        Go("Services").AddComponent<AdManager>();
        return sound;
    }

    /// <summary>A world's manager: three lanes, three colours, three tunnel sets.</summary>
    static GameManager TunnelManager(GameObject world, float[] rows, Material boosterMat)
    {
        Material bend = new Material { name = "Bend" };
        Transform[] lanes = new Transform[3], sets = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            // Lanes sit at x = 1.5 * (i - 1): -1.5, 0 and 1.5.
            lanes[i] = Go("Lane" + i, world.transform, new Vector3(1.5f * (i - 1), 0, 0)).transform;
            GameObject set = Go("Tunnel" + i, world.transform);
            // Every set shares the bend material, which is also the manager's curveMat.
            Renderer(set, bend);
            // Each set's re-arm trigger is a 6 x 6 x 1 box at z 33 inside the set, tagged
            // AddTrigger, which Show leaves out.
            GameObject trigger = Go("AddTrigger", set.transform, new Vector3(0, 0, 33));
            trigger.tag = "AddTrigger";
            BoxCollider box = trigger.AddComponent<BoxCollider>();
            box.size = new Vector3(6, 6, 1);
            box.isTrigger = true;
            // boosterInterval 4 counts rows per set. With rows {4, 15}, the first two InitTunnel
            // calls fill gates at counts 0-3, and the third turns count 4 into a booster followed
            // by a coin line, since 5 is a multiple of five.
            set.AddComponent<ObstacleHandler>().Set("addTrigger", trigger).Set("rows", rows).Set("boosterInterval", 4);
            if (boosterMat != null)
                set.AddComponent<BoosterAnim>().Set("curveMat", boosterMat).Set("speed", 0.5f);
            sets[i] = set.transform;
        }
        return world.AddComponent<GameManager>()
            .Set("tunnelSets", sets).Set("trackPositions", lanes).Set("curveMat", bend)
            .Set("ballMats", new[] { "Red", "Green", "Blue" }.Select(n => new Material { name = n }).ToArray())
            .Set("_colors", new[] { new Color(1, 0, 0), new Color(0, 1, 0), new Color(0, 0, 1) })
            .Set("tunnelSkins", Enumerable.Range(0, 8).Select(i => new Texture { name = "TunnelSkin" + i }).ToArray())
            .Set("tunnelCurve", 4f).Set("maxCurve", 10f);
    }

    /// <summary>The tunnel game's world, built inactive: UIHandler.Awake turns one on.</summary>
    static GameObject World(string name, Material boosterMat, bool tutorial)
    {
        GameObject world = Go(name, null, Vector3.zero, false);
        // Worlds are built inactive with rows at 4 and 15 along each set.
        GameManager manager = TunnelManager(world, new float[] { 4, 15 }, boosterMat);
        // The effects parent is inactive, so the two particle systems stay templates that
        // EmitEffect clones. bursts[0], GateEffect, becomes effect and bursts[1], CoinEffect,
        // becomes effect2.
        GameObject effects = Go("Effects", world.transform, Vector3.zero, false);
        ParticleSystem[] bursts = new[] { "GateEffect", "CoinEffect" }.Select(n =>
        {
            GameObject g = Go(n, effects.transform);
            g.AddComponent<AutoDestroy>().Set("duration", 1f);
            return g.AddComponent<ParticleSystem>();
        }).ToArray();
        GameObject ballObj = Go("Ball", world.transform);
        ballObj.AddComponent<Rigidbody>();
        GameObject cam = Go("Camera", world.transform, new Vector3(0, 0.35f, 1));
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        CamFollowSimple follow = cam.AddComponent<CamFollowSimple>();
        ball player = ballObj.AddComponent<ball>()
            .Set("_renderer", Renderer(ballObj, null)).Set("boosterEffect", Go("BoosterEffect", ballObj.transform))
            .Set("_rigidBody", ballObj.GetComponent<Rigidbody>()).Set("playerBody", ballObj.GetComponent<Rigidbody>())
            .Set("speed", 10f).Set("camFollows", follow);
        // The camera is a child of the world, not the ball, so it follows through CamFollowSimple,
        // with the same offset as its starting local position.
        follow.Set("player", ballObj.transform).Set("offset", new Vector3(0, 0.35f, 1)).Set("_playerController", player);
        // The Destroyer trigger rides 3 units behind the camera, a 6 x 6 box that Show also leaves
        // out.
        GameObject destroyer = Go("Destroyer", cam.transform, new Vector3(0, 0, -3));
        BoxCollider box = destroyer.AddComponent<BoxCollider>();
        box.size = new Vector3(6, 6, 1);
        box.isTrigger = true;
        destroyer.AddComponent<Destroyer>();
        manager.Set("_player", ballObj.transform).Set("effect", bursts[0]).Set("effect2", bursts[1]);
        // Only the tutorial world gets PlayerHelp and its hint label.
        if (tutorial)
            world.AddComponent<PlayerHelp>().Set("hint", Label(world.transform, "Hint", "Pass the gate of your ball's colour").gameObject);
        return world;
    }

    static Text Coins(Transform parent, Vector3 position)
    {
        Text t = Label(parent, "Coins", "0");
        t.transform.localPosition = position;
        // Each page's coin counter is a "0" label with CoinsStatus, placed at (4, 4).
        t.gameObject.AddComponent<WordWiz.CoinsStatus>();
        return t;
    }

    static void UI(int startPage, SoundManager sound, GameObject ingame, GameObject help, GameObject challengeWorld)
    {
        GameObject canvas = Go("Canvas");
        UIHandler ui = canvas.AddComponent<UIHandler>();
        ChallangesHandler challenges = canvas.AddComponent<ChallangesHandler>();
        CommonUIActions common = canvas.AddComponent<CommonUIActions>();
        // Nine pages, all inactive; the static pages array is set here, so Show sees the latest UI
        // scene. Pages 0, 3 and 8 get UIBase.
        GameObject[] page = Enumerable.Range(0, 9).Select(i => Go("Page" + i, canvas.transform, Vector3.zero, false)).ToArray();
        pages = page;
        foreach (int i in new[] { 0, 3, 8 }) page[i].AddComponent<UIBase>();
        Transform menu = page[0].transform;
        // These six texts go to UIHandler as textfields in this order.
        Text[] fields =
        {
            Label(menu, "Title", "TUNNEL"), Label(page[1].transform, "Hint", "Swipe to the gate of your colour"),
            Label(page[2].transform, "ContinueScore", ""), Label(page[4].transform, "Best", ""),
            Label(page[4].transform, "FinalScore", ""), Label(page[1].transform, "Score", "0"),
        };

        // Menu.
        Text coins = Coins(menu, new Vector3(4, 4, 0));
        Btn(menu, "Play", () => ui.StartGame());
        Button challengeBtn = Btn(menu, "Challenges", () => ui.ShowPage(3));
        Button avatarBtn = Btn(menu, "Skins", () => { ui.ShowPage(8); ui.OpenUpgrade(); });
        Btn(menu, "Roller", ui.PlayRollerCoster);
        // The Mute button is wired to sounOn and Unmute to soundOff in the final Set.
        GameObject mute = Btn(menu, "Mute", ui.SoundOff).gameObject;
        GameObject unmute = Btn(menu, "Unmute", ui.SoundOn).gameObject;
        Btn(menu, "Leaderboard", ui.ShowLeaderBoard);
        Btn(menu, "Achievements", ui.ShowAchievements);
        Btn(menu, "MoreGames", common.ShowMoreGames);
        // After a claim, ShowGiftButton gets giftButtons.Length, which is 1 here.
        GameObject gift = Btn(menu, "Gift", () => { ui.ClaimGift(menu, coins.transform); ui.ShowGiftButton(ui.giftButtons.Length); }).gameObject;
        GameObject coinBurst = Go("CoinBurst", menu, Vector3.zero, false);
        GameObject uiTemplates = Go("UITemplates", canvas.transform, Vector3.zero, false);
        GameObject flyingCoin = Go("FlyingCoin", uiTemplates.transform);
        flyingCoin.AddComponent<Image>();

        // In game, continue, game over, challenge done.
        Coins(page[1].transform, new Vector3(4, 4, 0));
        Text countdown = Label(page[2].transform, "Countdown", "");
        Image failTimer = Go("Timer", page[2].transform).AddComponent<Image>();
        Text timerTxt = Label(page[2].transform, "TimerText", "");
        Button continueBtn = Btn(page[2].transform, "Continue", ui.VideoContinue);
        Btn(page[4].transform, "Retry", ui.Retry);
        Btn(page[5].transform, "Next", challenges.NextChallenge);

        // Challenge list: 27 buttons in 3 scroll pages of 9, and its popups.
        Transform list = page[3].transform;
        Text chCoins = Coins(list, new Vector3(4, 4, 0));
        ChallengeModePage listPage = page[3].AddComponent<ChallengeModePage>();
        GameObject scroll = Go("ChallengeScroll", list);
        for (int p = 0; p < 3; p++)
        {
            Transform scrollPage = Go("ChPage" + p, scroll.transform).transform;
            for (int i = 0; i < 9; i++)
            {
                Button b = null;
                // b is declared before the lambda so each listener captures its own button. Names
                // run p * 9 + i + 1, so p 1, i 0 is Challenge10.
                b = Btn(scrollPage, "Challenge" + (p * 9 + i + 1), () => challenges.OpenChallenge(b.transform));
                b.onPointerClick.AddListener(() => listPage.OnHIT(b));
            }
        }
        // Dot0-Dot2 sit at x -1, 0 and 1 with DotMarker at x 2, all at y -4.
        Transform[] dots = Enumerable.Range(0, 4).Select(i => Go(i < 3 ? "Dot" + i : "DotMarker", list, new Vector3(i - 1, -4, 0)).transform).ToArray();
        GameObject unlock = Btn(list, "UnlockAll", () => AdManager.instance.BuyItem(1, true, listPage.gameObject)).gameObject;
        GameObject chGift = Btn(list, "ChGift", () => { ui.ClaimGift(list, chCoins.transform); ui.ShowGiftButtonChMode(ui.giftButtonsChMode.Length); }).gameObject;
        Btn(list, "Back", () => ui.ShowPage(0));
        listPage.Set("horizonScroll", scroll.AddComponent<HorizontalScrollSnap>()).Set("dots", dots)
            .Set("buttonsParent", scroll).Set("unlockButton", unlock);

        GameObject detail = Go("ChallengeDetail", canvas.transform, Vector3.zero, false);
        Text detailTitle = Label(detail.transform, "DetailTitle", "");
        Text details = Label(Go("DetailPanel", detail.transform).transform, "Details", "");
        Image target = Go("TargetColor", detail.transform).AddComponent<Image>();
        // Start runs StartChallenge, then StartGame, then hides the popup.
        Btn(detail.transform, "Start", () => { challenges.StartChallenge(); ui.StartGame(); challenges.HideChallengePop(); });
        Btn(detail.transform, "Close", challenges.HideChallengePop);
        GameObject overlay = Go("ChallengeOverlay", canvas.transform);
        // The type cycles with i % 3. i 0, 3, 6 ask to survive 20, 25, 30 s up to 60; i 1, 4 ask
        // for a score of 3, 4 up to 11; i 2, 5 ask for 2, 3 up to 10 targets. Other fields stay 0.
        ChallangeData[] data = Enumerable.Range(0, 27).Select(i => new ChallangeData
        {
            timeToSurvive = i % 3 == 0 ? 20 + 5 * (i / 3) : 0,
            taregetScore = i % 3 == 1 ? 3 + i / 3 : 0,
            targetsToKill = i % 3 == 2 ? 2 + i / 3 : 0,
        }).ToArray();
        challenges.Set("_challanges", data).Set("challengeUI", overlay).Set("challengeDetailPop", detail)
            .Set("timerTxt", Label(overlay.transform, "ChallengeTimer", "")).Set("detailsTxt", details)
            .Set("ingameDetail", Label(overlay.transform, "ChallengeGoal", "")).Set("detailTitle", detailTitle)
            .Set("targetcolor", target).Set("targetcolor2", Go("TargetColor2", overlay.transform).AddComponent<Image>())
            .Set("completeEffect", Go("CompleteEffect", canvas.transform, Vector3.zero, false));

        // Skins.
        Transform skins = page[8].transform;
        Coins(skins, new Vector3(4, 4, 0));
        UpgradeHandler upgrade = page[8].AddComponent<UpgradeHandler>();
        GameObject skinScroll = Go("SkinScroll", skins);
        for (int i = 0; i < 8; i++) Go("Skin" + i, skinScroll.transform);
        GameObject preview = Go("Preview", skins);
        Button buy = Btn(skins, "Buy", upgrade.BuyChar);
        // Social and Buy both call BuyChar.
        Button social = Btn(skins, "Social", upgrade.BuyChar);
        GameObject skinPlay = Btn(skins, "SkinPlay", () => { upgrade.SelectSkin(); ui.StartGame(); }).gameObject;
        Btn(skins, "Next", upgrade.Next);
        Btn(skins, "Prev", upgrade.Prev);
        Btn(skins, "Back", () => ui.ShowPage(0));
        // Only indices 3, 5 and 7 of the twenty icons are filled.
        GameObject[] icons = new GameObject[20];
        icons[3] = Go("ShareIcon", skins);
        icons[5] = Go("FollowIcon", skins);
        icons[7] = Go("FollowIcon2", skins);
        upgrade.Set("buyBtn", buy).Set("socialBtn", social).Set("playbtn", skinPlay)
            .Set("priceTxt", buy.transform.GetChild(0).GetComponent<Text>()).Set("socialTxt", social.transform.GetChild(0).GetComponent<Text>())
            .Set("meshes", Enumerable.Range(0, 8).Select(i => new Mesh { name = "Ball" + i }).ToArray())
            .Set("_ballRender", Renderer(preview, null))
            .Set("ballColors", Enumerable.Range(0, 8).Select(i => new Color(i / 8f, 1 - i / 8f, 0.5f)).ToArray())
            .Set("socialIcons", icons).Set("color1", new Color(0.2f, 0.3f, 0.7f))
            .Set("color2", new Color(0.1f, 0.6f, 0.9f)).Set("color3", new Color(0.8f, 0.2f, 0.5f));

        // Daily bonus popup.
        GameObject bonus = Go("DailyBonus", canvas.transform);
        GameObject popup = Go("DailyPopup", bonus.transform, Vector3.zero, false);
        // The popup starts inactive under an active DailyBonus parent.
        DailyBonus_BM bonusBM = bonus.AddComponent<DailyBonus_BM>();
        bonusBM.Set("rewardTxt", Label(popup.transform, "Reward", "")).Set("popup", popup);
        Btn(popup.transform, "Claim", bonusBM.Claim);

        // UIHandler is wired last, once every page, button and text it is given exists, with
        // StartPageIndex taken from the caller.
        ui.Set("ingameObj", ingame).Set("helpIngame", help).Set("challengeGameObj", challengeWorld)
            .Set("countdown", countdown).Set("_soundManager", sound)
            .Set("giftButtons", new[] { gift }).Set("giftButtonsChMode", new[] { chGift })
            .Set("challengeBtn", challengeBtn).Set("avatarBtn", avatarBtn).Set("StartPageIndex", startPage)
            .Set("pages", page).Set("textfields", fields).Set("failtimer", failTimer).Set("timerTxt", timerTxt)
            .Set("continueBtn", continueBtn).Set("coinEffect", coinBurst).Set("_coin", flyingCoin)
            .Set("coinStatus", coins.gameObject).Set("scrollRef", skinScroll.AddComponent<HorizontalScrollSnap>())
            .Set("sounOn", mute).Set("soundOff", unmute);
    }
}
