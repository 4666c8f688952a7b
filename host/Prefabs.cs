// The prefabs that the code instantiates, spawns or loads from Resources, holding what the code reads of
// them: the persistent object, one dialog per DialogType under "dialogs/<type>", board cells, figures.
using System;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using static Host.Parts;

namespace Host
{
    /// <summary>
    /// Static fields are filled once by Register. Builders that run later within it read fields
    /// that earlier builders set.
    /// </summary>
    static class Prefabs
    {
        /// <summary>
        /// Each field stays null until Register's build callback has run.
        /// </summary>
        public static GameObject Persistent, SectionPrefab, CoinFly, Cell, CellTransparent, CellBlock, CellHole, BorderAngle, BorderLine,
            BorderBlockAngle, BorderBlockLine, TargetPrefab, UnlockAnim, StarParticle;
        public static GalaxyLight GalaxyLightPrefab;
        public static Man ManMain, ManSimulation;
        public static Box BoxPrefab;
        public static UserGuide UserGuidePrefab;
        public static LevelItem LevelItemPrefab, LevelItemPlain;
        public static SectionItem SectionItemPrefab;
        public static GenCell GenCellPrefab;
        /// <summary>
        /// Board appends six sprites to this list, hole0 to hole5.
        /// </summary>
        public static readonly List<Sprite> HoleSprites = new List<Sprite>();

        public static void Register()
        {
            // The order inside the callback matters. Board sets CoinFly, StarParticle and
            // GalaxyLightPrefab, which Persist and Dialogs read. Lists sets LevelItemPrefab before
            // Persist adds it to the pool.
            Engine.Build(() =>
            {
                Board();
                Lists();
                Persist();
                Dialogs();
            });
        }

        /// <summary>
        /// Makes a SpriteRenderer prefab whose sprite has the same name as the prefab, and returns
        /// its GameObject.
        /// </summary>
        static GameObject Sprite(string name)
        {
            SpriteRenderer r = Prefab<SpriteRenderer>(name);
            r.sprite = Spr(name);
            return r.gameObject;
        }

        static void Board()
        {
            for (int i = 0; i < 6; i++) HoleSprites.Add(Spr("hole" + i));
            // The two cell prefabs carry a UI Image, while the block, hole and border prefabs
            // below use SpriteRenderer.
            Cell = Prefab<Image>("cellNormal").gameObject;
            CellTransparent = Prefab<Image>("cellTransparent").gameObject;
            CellBlock = Sprite("cellBlock");
            CellHole = Sprite("cellHole");
            BorderAngle = Sprite("galaxyBorderAngle");
            BorderLine = Sprite("galaxyBorderLine");
            BorderBlockAngle = Sprite("galaxyBorderBlockAngle");
            BorderBlockLine = Sprite("galaxyBorderBlockLine");
            GalaxyLightPrefab = Prefab<GalaxyLight>("galaxyLight");
            // The light gets an Animator and a sprite on the same object. Clip then calls its hide
            // method 0.5 s after each time an instance is enabled.
            GalaxyLightPrefab.gameObject.AddComponent<Animator>();
            GalaxyLightPrefab.gameObject.AddComponent<SpriteRenderer>().sprite = Spr("galaxyLight");
            Clip(GalaxyLightPrefab, "hide", 0.5f);
            // Figure needs GalaxyLightPrefab, which is set just above.
            ManMain = Figure(Prefab<Man>("manMain"));
            ManSimulation = Figure(Prefab<Man>("manSimulation"));
            BoxPrefab = Prefab<Box>("box");
            BoxPrefab.gameObject.AddComponent<SpriteRenderer>().sprite = Spr("box");
            Target target = Prefab<Target>("target");
            target.gameObject.AddComponent<SpriteRenderer>().sprite = Spr("target");
            target.gameObject.AddComponent<Animator>();
            // Only the target's GameObject is kept; TargetPrefab is typed GameObject.
            TargetPrefab = target.gameObject;
            UserGuidePrefab = Prefab<UserGuide>("userGuide");
            UserGuidePrefab.gameObject.AddComponent<Canvas>();
            UserGuidePrefab.gameObject.AddComponent<Animator>();
            // The tap button's call points at the guide itself, so each instance's tap reaches its
            // own guide.
            Btn(UserGuidePrefab.transform, "guideTap", UserGuidePrefab, "onTap");
            Animator unlock = Prefab<Animator>("unlockAnim");
            // Gives the animator one clip named "unlock", 1.5 s long. The object's destroytime is
            // set to 2.5, which is one second more than the clip.
            unlock.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { new AnimationClip { name = "unlock", length = 1.5f } } };
            unlock.gameObject.AddComponent<Canvas>();
            unlock.gameObject.AddComponent<DestoryOnTime>().destroytime = 2.5f;
            UnlockAnim = unlock.gameObject;
            StarParticle = Prefab<DestoryOnTime>("starParticle").gameObject;
            // The DestoryOnTime added by Prefab is fetched back here to set its destroytime to 1.
            StarParticle.GetComponent<DestoryOnTime>().destroytime = 1;
            // CoinFly is built last in Board; Persist reads it for the coin bar and the pool.
            CoinFly = Sprite("coinFly");
        }

        static void Lists()
        {
            // Two separate prefabs are made: only the first gets an OnClickCall.
            LevelItemPrefab = Item(true);
            LevelItemPlain = Item(false);
            // The section is 1000 by 400, with a 1000 by 100 name text at y 150 and a 1000 by 300
            // grid at y -50.
            RectTransform section = Size(Prefab<RectTransform>("section"), 1000, 400);
            Size(Txt(section, "name", "", 0, 150), 1000, 100);
            GridLayoutGroup grid = Size(Make<GridLayoutGroup>(section, "level", 0, -50), 1000, 300);
            grid.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
            // Four fixed columns of 200-wide cells with 40 spacing take 4 × 200 + 3 × 40 = 920,
            // which fits within the 1000 width.
            grid.constraintCount = 4;
            grid.cellSize = new Vector2(200, 200);
            grid.spacing = new Vector2(40, 40);
            SectionPrefab = section.gameObject;
            SectionItemPrefab = Prefab<SectionItem>("sectionItem");
            Transform s = SectionItemPrefab.transform;
            s.gameObject.AddComponent<Image>();
            // The Button is added directly rather than through Btn, so the section item gets no
            // ButtonSound. Its click calls SectionItem.onClick.
            Wire(s.gameObject.AddComponent<Button>(), SectionItemPrefab, "onClick");
            // The item's own name field receives the child Text.
            SectionItemPrefab.name = Txt(s, "name");
            SectionItemPrefab.progress = Txt(s, "progress");
            SectionItemPrefab.cup = Obj(s, "cup");
            SectionItemPrefab.lockImg = Make<Image>(s, "lock");
            GenCellPrefab = Prefab<GenCell>("genCell");
            GenCellPrefab.gameObject.AddComponent<Image>();
            Wire(GenCellPrefab.gameObject.AddComponent<Button>(), GenCellPrefab, "onClick");
            // Array.ConvertAll with Spr turns each of the seven strings into a sprite of that
            // name, keeping the order shown.
            GenCellPrefab.types = Array.ConvertAll(new[] { "normal", "block", "hole", "start", "target", "box", "transparent" }, Spr);
        }

        // A level button; the level select's one calls LevelItem.onClick, LevelController2 adds its own.
        static LevelItem Item(bool wired)
        {
            // Each call makes its own prefab, named "levelItem" both times.
            LevelItem item = Prefab<LevelItem>("levelItem");
            Transform t = item.transform;
            item.bg = t.gameObject.AddComponent<Image>();
            Button b = t.gameObject.AddComponent<Button>();
            if (wired) Wire(b, item, "onClick");
            item.levelTxt = Txt(t, "levelTxt");
            item.star = Obj(t, "star");
            // The three star images are children of the "star" object, so hiding that one object
            // hides all of them.
            item.stars = new Image[3];
            for (int i = 0; i < 3; i++) (item.stars[i] = Make<Image>(item.star.transform, "star" + i)).sprite = Spr("star");
            // Hidden returns the GameObject, so the Image is looked up again to set its sprite.
            item.lockImg = Hidden(Make<Image>(t, "lock").gameObject);
            item.lockImg.GetComponent<Image>().sprite = Spr("lock");
            item.locked = Spr("levelLocked");
            item.unlocked = Spr("levelUnlocked");
            item.colorLocked = new Color(0.6f, 0.6f, 0.6f);
            item.colorUnlocked = Color.white;
            return item;
        }

        static IAPItem Iap(string id, ProductType type, int coins)
        {
            // The same id fills both productID and productID_ios; value holds the coin amount,
            // which is 0 for remove_ads.
            return new IAPItem { productID = id, productID_ios = id, productType = type, value = coins };
        }

        // What LoadingController and Generator instantiate and keep: the coin bar, the dialogs' parent,
        // the pop-up logic, notifications, the main-thread queue, the store and the "Cache" pool.
        static void Persist()
        {
            GameObject root = Engine.NewPrefab("Persistent");
            // The root gets DontDestroy, and every manager below is made as its child.
            root.AddComponent<DontDestroy>();
            CoinManager coin = Make<CoinManager>(root.transform, "CoinManager");
            coin.gameObject.AddComponent<Canvas>();
            coin.gameObject.AddComponent<Animator>();
            // The coin image and coin text are children of totalUI, placed at (300, 880); the
            // image sits at x -80 within it.
            coin.totalUI = Obj(coin.transform, "totalUI", 300, 880);
            coin.coinImg = Make<Image>(coin.totalUI.transform, "coinImg", -80, 0).gameObject;
            coin.coinTxt = Txt(coin.totalUI.transform, "coinTxt");
            coin.flyCoin = CoinFly;
            // CoinAddTxt is its own prefab, not a child of the root; its bg and value children are
            // built under it.
            coin.CoinAddTxt = Prefab<CoinAddTxt>("coinAddTxt");
            coin.CoinAddTxt.bg = Make<Image>(coin.CoinAddTxt.transform, "bg");
            coin.CoinAddTxt.value = Txt(coin.CoinAddTxt.transform, "value");
            // These four managers are added with no fields set here.
            Make<DialogController>(root.transform, "DialogController");
            Make<DialogLogicPopManager>(root.transform, "DialogLogicPopManager");
            Make<LocalNotificationManager>(root.transform, "LocalNotificationManager");
            Make<UnityMainThreadDispatcher>(root.transform, "UnityMainThreadDispatcher");
            // The list holds four products: three consumable coin packs and one non-consumable
            // remove_ads, whose id matches the shop's ButtonIAP.
            Make<Purchaser>(root.transform, "Purchaser").items = new List<IAPItem>
            {
                Iap("coins_300", ProductType.Consumable, 300), Iap("coins_800", ProductType.Consumable, 800),
                Iap("coins_2000", ProductType.Consumable, 2000), Iap("remove_ads", ProductType.NonConsumable, 0)
            };
            // The pool is named "Cache" and holds two prefabs: the wired LevelItemPrefab from
            // Lists and CoinFly from Board. Both must already exist when this runs.
            SpawnPool pool = Make<SpawnPool>(root.transform, "Cache");
            pool.poolName = "Cache";
            pool.prefabs.Add(LevelItemPrefab.transform);
            pool.prefabs.Add(CoinFly.transform);
            // The root is published only after all of its children are built.
            Persistent = root;
        }

        static T NewDialog<T>(DialogType type) where T : Dialog
        {
            // The prefab name and the resource path both come from the enum's ToString; for
            // example, DialogType.win is registered as "dialogs/win".
            T d = Prefab<T>(type.ToString());
            d.gameObject.AddComponent<Animator>();
            Engine.RegisterResource("dialogs/" + type, d.gameObject);
            return d;
        }

        static void Dialogs()
        {
            DialogWin win = NewDialog<DialogWin>(DialogType.win);
            Transform t = win.transform;
            win.StepUsedTxt = Txt(t, "steps");
            win.star2Step = Txt(t, "star2Step");
            win.star3Step = Txt(t, "star3Step");
            win.stars = new List<GameObject>();
            // The stars are placed at x = -200 + 200 × i, which gives -200, 0 and 200 at y 300,
            // and all start hidden.
            for (int i = 0; i < 3; i++) win.stars.Add(Hidden(Obj(t, "star" + i, -200 + 200 * i, 300)));
            foreach (GameObject star in win.stars) star.AddComponent<Image>().sprite = Spr("star");
            // The video button starts hidden, and its reward text is its child.
            win.videoBtn = Hidden(Video(t, "video", VideoFrom.WinPromote).gameObject);
            win.videoRewardtxt = Txt(win.videoBtn.transform, "value");
            // Replay and next start hidden; each calls the dialog method of the same name.
            win.btnReplay = Hidden(Btn(t, "replay", win, "replay").gameObject);
            win.btnNext = Hidden(Btn(t, "next", win, "next").gameObject);
            win.starParticle = StarParticle;
            // A rotating light sits at (0, 300) with speed 30.
            Make<CRotate>(t, "light", 0, 300).speed = 30;

            DialogShop shop = NewDialog<DialogShop>(DialogType.shop);
            t = shop.transform;
            // Each buy button passes its index as the string "0", "1" or "2"; Invoke converts it
            // to onBuySingle's parameter type.
            for (int i = 0; i < 3; i++) Btn(t, "buy" + i, shop, "onBuySingle", i.ToString());
            // This button has no scene call; its ButtonIAP productID matches the remove_ads
            // product in Persist.
            Btn(t, "noAds").gameObject.AddComponent<ButtonIAP>().productID = "remove_ads";
            shop.restoreBtn = Btn(t, "restore", shop, "restore").gameObject;
            // The shop's video button is not kept in any field.
            Video(t, "video", VideoFrom.Shop);
            Btn(t, "close", shop, "Close");

            DialogGuideBoxMode box = NewDialog<DialogGuideBoxMode>(DialogType.guideModeBox);
            t = box.transform;
            // The man's path has five points: (-200,0), (-100,0), (-100,-100), (0,-100), (0,0).
            // manAnchors sits at the dialog's origin, so the man at (-200,0) starts on
            // anchorsMan[0].
            box.anchorsMan = Anchors(Obj(t, "manAnchors").transform, -200, 0, -100, 0, -100, -100, 0, -100, 0, 0);
            // The box anchors (0,0) and (0,100) are local to boxAnchors, while the box itself
            // starts at (-100,0) in the dialog.
            box.anchorsBox = Anchors(Obj(t, "boxAnchors").transform, 0, 0, 0, 100);
            box.man = Figure(Make<Man>(t, "man", -200, 0));
            box.box = Make<Box>(t, "box", -100, 0);
            box.box.gameObject.AddComponent<SpriteRenderer>().sprite = Spr("box");
            Btn(t, "gotIt", box, "onGotIt");

            DialogGuideMirrorMode mirror = NewDialog<DialogGuideMirrorMode>(DialogType.guideModeMirror);
            t = mirror.transform;
            // Each simulation anchor is its main anchor negated, for example (-100,200) against
            // (100,-200) and (0,300) against (0,-300).
            mirror.anchorsMain = Anchors(Obj(t, "mainAnchors").transform, -100, 200, 0, 200, 0, 300, -100, 300);
            mirror.anchorsSimulation = Anchors(Obj(t, "simulationAnchors").transform, 100, -200, 0, -200, 0, -300, 100, -300);
            // Both figures start on the first anchor of their own path.
            mirror.manMain = Figure(Make<Man>(t, "manMain", -100, 200));
            mirror.manSimulation = Figure(Make<Man>(t, "manSimulation", 100, -200));
            Btn(t, "gotIt", mirror, "onGotIt");

            DialogGuideGalaxyMode galaxy = NewDialog<DialogGuideGalaxyMode>(DialogType.guideModeGalaxy);
            t = galaxy.transform;
            galaxy.title = Txt(t, "title", "GALAXY MODE");
            galaxy.desc = Txt(t, "desc");
            // The four anchors are the corners of a 400 by 400 square, with (-200,0) top left. The
            // clone starts at the origin.
            galaxy.anchors = Anchors(Obj(t, "anchors").transform, -200, 0, 200, 0, 200, -400, -200, -400);
            galaxy.man = Figure(Make<Man>(t, "man", -200, 0));
            galaxy.manClone = Figure(Make<Man>(t, "manClone"));
            galaxy.manLight = Make<GalaxyLight>(t, "manLight");
            galaxy.cloneLight = Make<GalaxyLight>(t, "cloneLight");
            // The "NEXT" text is a child of the gotIt button.
            galaxy.btnTxt = Txt(Btn(t, "gotIt", galaxy, "onGotIt").transform, "text", "NEXT");

            DialogGuideHole hole = NewDialog<DialogGuideHole>(DialogType.guideHole);
            t = hole.transform;
            // The path has six points, and the man starts on the first, (-200, 0).
            hole.anchors = Anchors(Obj(t, "anchors").transform, -200, 0, -100, 0, 100, 0, 200, 0, 200, -100, -200, -100);
            hole.man = Figure(Make<Man>(t, "man", -200, 0));
            Btn(t, "gotIt", hole, "onGotIt");

            DialogBoxUnlockDesc desc = NewDialog<DialogBoxUnlockDesc>(DialogType.BoxUnlockDesc);
            Btn(desc.transform, "go", desc, "onGo");
            Btn(desc.transform, "close", desc, "Close");

            DialogModeUnlock unlock = NewDialog<DialogModeUnlock>(DialogType.ModeUnlock);
            t = unlock.transform;
            unlock.coin = Txt(t, "coin");
            Btn(t, "unlock", unlock, "onCoinUnlock");
            Btn(t, "close", unlock, "onUserClose");
            // This video button gets both the reward-video behaviour and an OnClickCall to
            // onVideoclick.
            Wire(Video(t, "video", VideoFrom.ModeFreeTrail).GetComponent<Button>(), unlock, "onVideoclick");

            DialogModeUnlock2 unlock2 = NewDialog<DialogModeUnlock2>(DialogType.ModeUnlock2);
            unlock2.coin = Txt(unlock2.transform, "coin");
            Btn(unlock2.transform, "unlock", unlock2, "onCoinUnlock");
            Btn(unlock2.transform, "close", unlock2, "onUserClose");

            // Both of these build and register their own dialogs.
            Mission();
            IntervalReward();

            DialogBoxUnlocked boxUnlocked = NewDialog<DialogBoxUnlocked>(DialogType.BOXUnlocked);
            Btn(boxUnlocked.transform, "go", boxUnlocked, "onGo");
            Btn(boxUnlocked.transform, "later", boxUnlocked, "onLater");
            // Calls shake 0.5 s after each time the dialog object is enabled.
            Clip(boxUnlocked, "shake", 0.5f);

            DialogHaveFun fun = NewDialog<DialogHaveFun>(DialogType.HaveFun);
            Btn(fun.transform, "no", fun, "no");
            Btn(fun.transform, "like", fun, "like");

            DialogRateUs rate = NewDialog<DialogRateUs>(DialogType.RateUs);
            Btn(rate.transform, "no", rate, "no");
            Btn(rate.transform, "rate", rate, "rate");

            DialogPause pause = NewDialog<DialogPause>(DialogType.Pause);
            t = pause.transform;
            // The blur goes on a child Image, with blurSize 3.
            Make<Image>(t, "blur").gameObject.AddComponent<GrabPassBlur>().blurSize = 3;
            Btn(t, "levels", pause, "toLevelSelectPage");
            Btn(t, "home", pause, "toHomePage");
            Btn(t, "close", pause, "Close");

            DialogSetup setup = NewDialog<DialogSetup>(DialogType.Setup);
            t = setup.transform;
            // Each toggle gets on and off sprites named after it, for example musicOn and
            // musicOff.
            Toggle<ButtonToggleBgMusic>(t, "music");
            Toggle<ButtonToggleSound>(t, "sound");
            Toggle<ButtonToggleNotification>(t, "notification");
            Btn(t, "close", setup, "Close");
        }

        static void Toggle<T>(Transform parent, string name) where T : ButtonToggle
        {
            // The toggle is a plain button with no scene call, plus the ButtonToggle subtype added
            // to the same object.
            T toggle = Btn(parent, name).gameObject.AddComponent<T>();
            toggle.on = Spr(name + "On");
            toggle.off = Spr(name + "Off");
        }

        // The nine cards in MissionType order, each with its claim and go buttons.
        static void Mission()
        {
            DialogMission mission = NewDialog<DialogMission>(DialogType.Mission);
            // The scroll view is 1000 by 1400. The content is 9 × 220 = 1980 tall, one 200-high
            // card plus 20 spacing for each card.
            ScrollRect scroll = Size(Make<ScrollRect>(mission.transform, "scroll"), 1000, 1400);
            VerticalLayoutGroup content = Size(Make<VerticalLayoutGroup>(scroll.transform, "content"), 1000, 9 * 220);
            content.spacing = 20;
            scroll.content = (RectTransform)content.transform;
            mission.scroller = scroll;
            Btn(mission.transform, "close", mission, "Close");
            Type[] cards =
            {
                typeof(UIMissionLevelComplete), typeof(UIMissionGameTime), typeof(UIMissionHint), typeof(UIMissionVideo),
                typeof(UIMissionLevelCompleteTotal), typeof(UIMissionClassicModeClear), typeof(UIMissionBoxModeClear),
                typeof(UIMissionMirrorModeClear), typeof(UIMissionGalaxyModeClear)
            };
            for (int i = 0; i < cards.Length; i++)
            {
                // (MissionType)i names each card object, so moving an entry in the array mislabels
                // its card. Each card is a 1000 by 200 RectTransform with the card type added by
                // Type.
                Component card = Size(Make<RectTransform>(content.transform, ((MissionType)i).ToString()), 1000, 200).gameObject.AddComponent(cards[i]);
                GameObject panel = Obj(card.transform, "btnPanel"), finish = Hidden(Obj(card.transform, "finish"));
                // The video card's go is a reward-video button, and the classic card calls its own
                // onGo. Every other card's go closes the mission dialog.
                Button go = cards[i] == typeof(UIMissionVideo) ? Video(panel.transform, "go", VideoFrom.Mission).GetComponent<Button>()
                    : card is UIMissionClassicModeClear ? Btn(panel.transform, "go", card, "onGo") : Btn(panel.transform, "go", mission, "Close");
                // Set fills only the fields a card type declares; a card without one of these
                // fields simply skips it.
                Set(card, "claimBtn", Btn(panel.transform, "claim", card, "onClaim"));
                Set(card, "goBtn", go);
                Set(card, "btnPanel", panel);
                Set(card, "finish", finish);
                Set(card, "dialog", mission);
                GameObject[] stars = new GameObject[5];
                // Each card gets five hidden star objects, star0 to star4.
                for (int s = 0; s < stars.Length; s++) stars[s] = Hidden(Obj(card.transform, "star" + s));
                Set(card, "finishStars", stars);
            }
        }

        static void IntervalReward()
        {
            DialogIntervalReward reward = NewDialog<DialogIntervalReward>(DialogType.IntervalReward);
            Transform t = reward.transform;
            reward.boxes = new GameObject[3];
            reward.boxTops = new GameObject[3];
            reward.boxBottoms = new GameObject[3];
            reward.rewards = new GameObject[3];
            reward.rewardTxts = new Text[3];
            for (int i = 0; i < 3; i++)
            {
                // The boxes sit at x -300, 0 and 300. Each calls select with its index as a
                // string.
                Transform box = Btn(t, "box" + i, reward, "select", i.ToString(), -300 + 300 * i, 0).transform;
                reward.boxes[i] = box.gameObject;
                reward.boxTops[i] = Make<Image>(box, "top").gameObject;
                reward.boxBottoms[i] = Make<Image>(box, "bottom").gameObject;
                reward.rewards[i] = Obj(box, "reward");
                reward.rewardTxts[i] = Txt(reward.rewards[i].transform, "value");
            }
            // The choose text is placed at y 400 and stored as a GameObject.
            reward.chooseTxt = Txt(t, "choose", "", 0, 400).gameObject;
            // The light starts hidden, and its CRotate is set to speed 30.
            reward.lightObj = Hidden(Make<CRotate>(t, "light").gameObject);
            reward.lightObj.GetComponent<CRotate>().speed = 30;
            // The closeBtn field holds the hidden "claim" button, which calls claim.
            reward.closeBtn = Hidden(Btn(t, "claim", reward, "claim").gameObject);
            ButtonRewardVideo twice = Video(t, "double", VideoFrom.IntervalDouble);
            // The double button starts hidden. Its text, value and diamond children are created
            // under it.
            Hidden(twice.gameObject);
            reward.doubleBtn = twice.GetComponent<Button>();
            reward.videoText = Txt(twice.transform, "text");
            reward.videoValue = Txt(twice.transform, "value");
            reward.videoDiamond = Make<Image>(twice.transform, "diamond");
            // Calls shake 0.5 s after each enable.
            Clip(reward, "shake", 0.5f);
        }
    }
}
