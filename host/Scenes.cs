// The scenes: each builder makes the scene's controller on a root object and what its code reads, with
// the values and button calls the scene holds. Scene names are those the code loads; the tools that no
// scene name reaches open by their class name.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Host.Parts;

namespace Host
{
    /// <summary>
    /// Each builder starts with Root, then fills the controller's public fields with the objects it
    /// makes and with prefabs taken from Prefabs; positions are offsets from the root, with the top
    /// bar at y 880.
    /// </summary>
    static class Scenes
    {
        /// <summary>
        /// Registers eleven builders. Three keys, BoxCaculateController, SectionController and
        /// LevelController2, are class names that differ from their builder methods, so any rename
        /// must follow the key, not the method.
        /// </summary>
        public static void Register()
        {
            Engine.RegisterScene("Loading", Loading);
            Engine.RegisterScene("Home", Home);
            Engine.RegisterScene("Level", Level);
            Engine.RegisterScene("MainNormal", MainNormal);
            Engine.RegisterScene("Generator", Generator);
            Engine.RegisterScene("GeneratorPlay", GeneratorPlay);
            Engine.RegisterScene("BoxCaculateController", BoxCaculate);
            Engine.RegisterScene("SectionController", Sections);
            Engine.RegisterScene("LevelController2", Levels2);
            Engine.RegisterScene("Basics", Basics);
            Engine.RegisterScene("Sequences", Sequences);
        }

        /// <summary>
        /// A null parent puts both the camera and the controller's object at the top of the scene;
        /// the component T made on the named object is returned for the builder to fill.
        /// </summary>
        static T Root<T>(string name) where T : Component
        {
            Make<Camera>(null, "Main Camera");
            return Make<T>(null, name);
        }

        static void Loading()
        {
            // The loading scene gets no UI here, only the persistent prefab and showTopCoin set to
            // false.
            LoadingController loading = Root<LoadingController>("Loading");
            loading.dontDestoryOnload = Prefabs.Persistent;
            loading.showTopCoin = false;
        }

        static void Home()
        {
            HomeController home = Root<HomeController>("Home");
            Transform t = home.transform;
            ScrollRect scroll = Size(Make<ScrollRect>(t, "pager"), 1080, 1920);
            PageView pager = scroll.gameObject.AddComponent<PageView>();
            scroll.content = Size(Make<RectTransform>(scroll.transform, "content"), 4320, 1920);
            pager.titleAnchor = Obj(t, "titleAnchor", 0, 800);
            pager.title = new Text[4];
            Image[] locks = new Image[4];
            string[] modes = { "Classic", "Sokoban", "Mirror", "Galaxy" };
            for (int i = 0; i < 4; i++)
            {
                // Page centres are -1620 + 1080 * i, so i = 0..3 gives -1620, -540, 540 and 1620:
                // four 1080-wide pages that exactly cover the 4320-wide content, which spans -2160
                // to 2160.
                Button page = Size(Btn(scroll.content, modes[i], home, "enterGameMode", null, -1620 + 1080 * i, 0), 1080, 1920);
                page.gameObject.AddComponent<AlphaTree>().images = new List<Image> { page.GetComponent<Image>() };
                page.gameObject.AddComponent<Animator>();
                // Only pages 1 to 3 get a lock; locks[0] stays null and is never handed on, so
                // Classic has no lock image.
                if (i > 0) (locks[i] = Make<Image>(page.transform, "lock", 0, 300)).sprite = Spr("lock");
                // Titles hang from the root at one spot, not from the pages, so they do not
                // scroll; their upper-case text matches the GameMode names CLASSIC, SOKOBAN,
                // MIRROR and GALAXY in the same order.
                pager.title[i] = Txt(t, "title" + i, modes[i].ToUpper(), 0, 650);
            }
            pager.left = Btn(t, "left", pager, "pageToPrev", null, -450, 0).gameObject;
            pager.right = Btn(t, "right", pager, "pageToNext", null, 450, 0).gameObject;
            home.viewPager = pager;
            home.boxLock = locks[1];
            home.mirrorLock = locks[2];
            home.galaxyLock = locks[3];
            home.lockFreeTry = Spr("lockFreeTry");
            home.locked = Spr("locked");
            home.unlockAnim = Prefabs.UnlockAnim;
            // Made with no target so that IntervalReward can be added first and then wired as the
            // click's receiver.
            Button timed = Btn(t, "intervalReward", null, null, null, -400, -800);
            IntervalReward interval = timed.gameObject.AddComponent<IntervalReward>();
            Wire(timed, interval, "onClick");
            interval.anim = timed.gameObject.AddComponent<Animator>();
            interval.toplock = Spr("topLock");
            interval.topUnlock = Spr("topUnlock");
            interval.bottomlock = Spr("bottomLock");
            interval.bottomUnlock = Spr("bottomUnlock");
            // Bottom row from left to right: interval reward at -400, missions at -200, setup at
            // 200, shop at 400.
            Missions(t, -200, -800);
            // These buttons carry no method call; ButtonOpenDialog holds the DialogType, whose
            // name DialogController turns into the Resources path dialogs/Setup or dialogs/shop.
            Btn(t, "setup", null, null, null, 200, -800).gameObject.AddComponent<ButtonOpenDialog>().type = DialogType.Setup;
            Btn(t, "shop", null, null, null, 400, -800).gameObject.AddComponent<ButtonOpenDialog>().type = DialogType.shop;
        }

        static void Level()
        {
            LevelController level = Root<LevelController>("Level");
            Transform t = level.transform;
            level.scroller = Size(Make<ScrollRect>(t, "scroll"), 1080, 1920);
            level.group = Size(Make<VerticalLayoutGroup>(level.scroller.transform, "content"), 1080, 1920);
            level.group.spacing = 40;
            // A layout group always sits on a RectTransform, so this cast holds; the group's
            // object doubles as the scroll content, with its rows stacked 40 units apart.
            level.scroller.content = (RectTransform)level.group.transform;
            level.title = Txt(t, "title", "", 0, 880);
            level.PrefabSection = Prefabs.SectionPrefab;
            level.PrefabLevelItem = Prefabs.LevelItemPrefab;
            level.p1 = Hidden(Obj(t, "firework1"));
            level.p2 = Hidden(Obj(t, "firework2"));
            Btn(t, "back", level, "backClick", null, -450, 880);
        }

        /// <summary>
        /// Builds a 1000 by 760 grid at x 0 and the given y with every cell and galaxy-border
        /// prefab; new List copies the hole sprites into a list of the grid's own. sprites may be
        /// null, as MainNormal passes, and the caller then sets spriteParent.
        /// </summary>
        static Grid Board(Transform parent, string name, float y, Transform sprites)
        {
            Grid grid = Size(Make<Grid>(parent, name, 0, y), 1000, 760);
            grid.gameObject.AddComponent<GridLayoutGroup>();
            grid.cellNormal = Prefabs.Cell;
            grid.cellTransparent = Prefabs.CellTransparent;
            grid.cellBlock = Prefabs.CellBlock;
            grid.cellHole = Prefabs.CellHole;
            grid.galaxy_border_angle = Prefabs.BorderAngle;
            grid.galaxy_border_line = Prefabs.BorderLine;
            grid.galaxy_border_block_angle = Prefabs.BorderBlockAngle;
            grid.galaxy_border_block_line = Prefabs.BorderBlockLine;
            grid.holeSp = new List<Sprite>(Prefabs.HoleSprites);
            grid.spriteParent = sprites;
            return grid;
        }

        static void MainNormal()
        {
            GameControllerNormal game = Root<GameControllerNormal>("MainNormal");
            Transform t = game.transform;
            t.gameObject.AddComponent<UIAdapter>();
            game.trigger = Make<Canvas>(t, "touch");
            // The boards at y 420 and -420, each 760 tall, span 40 to 800 and -800 to -40, which
            // leaves an 80-unit gap at the centre.
            game.mainGrid = Board(t, "mainGrid", 420, null);
            game.simulationGrid = Board(t, "simulationGrid", -420, null);
            // One sprites object is shared by the controller and both grids, replacing the null
            // that Board was given.
            game.spriteParent = game.mainGrid.spriteParent = game.simulationGrid.spriteParent = Obj(t, "sprites").transform;
            game.manMainPrefab = Prefabs.ManMain;
            game.manSimulationPrefab = Prefabs.ManSimulation;
            game.boxPrefab = Prefabs.BoxPrefab;
            game.targetPrefab = Prefabs.TargetPrefab;
            game.userGuidePrefab = Prefabs.UserGuidePrefab;
            game.hintParent = Obj(t, "hintParent");
            game.hint = Make<Animator>(game.hintParent.transform, "hintMarker");
            Hidden(game.hint.gameObject);
            game.title = Txt(t, "title", "", 0, 880);
            game.stepTxt = Txt(t, "steps", "0", 0, 800);
            // The pause button both calls onPause on the game and names the Pause dialog through
            // ButtonOpenDialog.
            Btn(t, "pause", game, "onPause", null, -450, 880).gameObject.AddComponent<ButtonOpenDialog>().type = DialogType.Pause;
            game.hintAnim = Btn(t, "hint", game, "onHint", null, -300, -880).gameObject.AddComponent<Animator>();
            Btn(t, "reset", game, "onReset", null, -100, -880);
            Btn(t, "undo", game, "stepBack", null, 100, -880);
            // Video takes no position, so the free-coin button is placed afterwards at the bottom
            // right.
            Video(t, "freeCoin", VideoFrom.FREE_COIN).transform.localPosition = new Vector3(300, -880, 0);
            Missions(t, 450, 880);
        }

        // The mission button with its badge; MissionEntrance opens DialogMission.
        static void Missions(Transform t, float x, float y)
        {
            Button missions = Btn(t, "mission", null, null, null, x, y);
            // As in Home, the button is wired only after MissionEntrance is added; the following
            // line finds that component again by GetComponent to give it the badge image.
            Wire(missions, missions.gameObject.AddComponent<MissionEntrance>(), "onClick");
            (missions.GetComponent<MissionEntrance>().img = Make<Image>(missions.transform, "badge")).sprite = Spr("badge");
        }

        static void Generator()
        {
            Generator gen = Root<Generator>("Generator");
            Transform t = gen.transform;
            gen.dontDestroy = Prefabs.Persistent;
            // The generator's grids are plain GridLayoutGroups at y 450 and -450, not Board grids,
            // and use the generator's own cell prefab.
            gen.mainGrid = Size(Make<GridLayoutGroup>(t, "mainGrid", 0, 450), 1000, 760);
            gen.simulationGrid = Size(Make<GridLayoutGroup>(t, "simulationGrid", 0, -450), 1000, 760);
            gen.cellPrefab = Prefabs.GenCellPrefab;
            // All four sizes start at 5, so the main and simulation grids start at 5 by 5.
            gen.mainColumn = gen.mainLine = gen.simulationColumn = gen.simulationLine = 5;
            gen.colors = new List<Color>
            {
                new Color(1, 0.3f, 0.3f), new Color(0.3f, 1, 0.3f), new Color(0.3f, 0.3f, 1),
                new Color(1, 1, 0.3f), new Color(1, 0.3f, 1), new Color(0.3f, 1, 1)
            };
            // The mode comes from PUZZLE_GENERATOR_MODE, or CLASSIC when the variable is unset;
            // the true argument makes the match case-insensitive, so galaxy gives GameMode.GALAXY,
            // while a name outside GameMode throws ArgumentException and the buttons below are
            // never made.
            gen.mode = (GameMode)System.Enum.Parse(typeof(GameMode), System.Environment.GetEnvironmentVariable("PUZZLE_GENERATOR_MODE") ?? "CLASSIC", true);
            // Each button takes the method's name both as its own name and as the call on gen; no
            // position is passed.
            foreach (string method in new[] { "load", "caculate", "save", "play" }) Btn(t, method, gen, method);
        }

        static void GeneratorPlay()
        {
            GeneratorPlay play = Root<GeneratorPlay>("GeneratorPlay");
            Transform t = play.transform;
            // Unlike MainNormal, the sprites object is made first and handed to Board, so both
            // grids share it from the start; this builder sets no sprite parent on the controller.
            Transform sprites = Obj(t, "sprites").transform;
            play.mainGrid = Board(t, "mainGrid", 420, sprites);
            play.simulationGrid = Board(t, "simulationGrid", -420, sprites);
            play.manMainPrefab = Prefabs.ManMain;
            play.manSimulationPrefab = Prefabs.ManSimulation;
            play.boxPrefab = Prefabs.BoxPrefab;
            play.targetPrefab = Prefabs.TargetPrefab;
            Btn(t, "back", play, "back");
            Btn(t, "hint", play, "onHint");
            Btn(t, "reset", play, "reset");
            Btn(t, "undo", play, "stepBack");
            Btn(t, "screenshot", play, "screenShotAllLevels");
        }

        static void BoxCaculate()
        {
            BoxCaculateController box = Root<BoxCaculateController>("BoxCaculateController");
            box.message = Txt(box.transform, "message");
            box.action = Txt(box.transform, "action");
            Btn(box.transform, "caculate", box, "onCaculate");
            Btn(box.transform, "stop", box, "onStop");
        }

        static void Sections()
        {
            SectionController sections = Root<SectionController>("SectionController");
            Transform t = sections.transform;
            sections.title = Txt(t, "title", "", 0, 880);
            // The section list is 1080 by 1600 with 40 units between items; back is kept as a
            // GameObject, not a Button.
            sections.group = Size(Make<VerticalLayoutGroup>(t, "sections"), 1080, 1600);
            sections.group.spacing = 40;
            sections.sectionItemPrefab = Prefabs.SectionItemPrefab;
            sections.back = Btn(t, "back", sections, "backClick", null, -450, 880).gameObject;
            sections.p1 = Hidden(Obj(t, "firework1"));
            sections.p2 = Hidden(Obj(t, "firework2"));
        }

        static void Levels2()
        {
            LevelController2 levels = Root<LevelController2>("LevelController2");
            Transform t = levels.transform;
            levels.group = Size(Make<GridLayoutGroup>(t, "levels"), 1000, 1400);
            // Four fixed columns of 200-unit cells with 40 spacing make a row 4 x 200 + 3 x 40 =
            // 920 wide, which fits inside the grid's 1000.
            levels.group.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
            levels.group.constraintCount = 4;
            levels.group.cellSize = new Vector2(200, 200);
            levels.group.spacing = new Vector2(40, 40);
            levels.title = Txt(t, "title", "", 0, 880);
            levels.levelItemPrefab = Prefabs.LevelItemPlain;
            levels.back = Btn(t, "back", levels, "backClick", null, -450, 880).gameObject;
        }

        static void Basics()
        {
            Basics basics = Root<Basics>("Basics");
            // The two cubes sit at x -2 and 2, one on each side of the root.
            basics.cubeA = Obj(basics.transform, "cubeA", -2, 0).transform;
            basics.cubeB = Obj(basics.transform, "cubeB", 2, 0).transform;
        }

        static void Sequences()
        {
            Sequences sequences = Root<Sequences>("Sequences");
            sequences.target = Obj(sequences.transform, "cube").transform;
        }
    }
}
