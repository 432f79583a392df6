/*
 * The scene that Unity would load: the objects the scripts find, their inspector fields, the
 * prefabs they instantiate (kept under an inactive Prefabs root, as assets are out of the scene)
 * and the animation states the scene's assets would give. Art is a blank placeholder named as the
 * script expects. No game logic lives here.
 */
using System.IO;
using System.Linq;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// Builds every object, camera, view and prefab the game scripts use. Its public cameras and
    /// mainController are the handles Program reads back.
    /// </summary>
    public class Scene
    {
        /// <summary>
        /// Layer numbers for HUD objects and the shop background. The camera culling masks use
        /// them, so each of these layers is drawn by exactly one camera.
        /// </summary>
        const int GUI = 12, Background = 13;
        public MainController mainController;
        public Camera guiCamera, mainCamera, shopCamera, fingerCamera;
        /// <summary>
        /// Root of all prefabs; Prefab() parents under it.
        /// </summary>
        Transform prefabs;

        /// <summary>
        /// Shorthand for vectors; z defaults to 0, as most GUI positions here are flat.
        /// </summary>
        static Vector3 V(float x, float y, float z = 0) => new Vector3(x, y, z);

        /// <summary>
        /// The parent is set before the local position and scale, so both are taken relative to the
        /// parent. A null parent leaves the object at the scene root. Size gives a uniform scale.
        /// </summary>
        GameObject Obj(string name, Transform parent = null, Vector3 position = default, float size = 1)
        {
            var go = new GameObject(name);
            go.transform.parent = parent;
            go.transform.localPosition = position;
            go.transform.localScale = Vector3.one * size;
            return go;
        }

        /// <summary>
        /// The Renderer gives the object bounds, so Program.ScreenPoint can click it, and it gives
        /// a material that scripts can retexture.
        /// </summary>
        Renderer Rend(string name, Transform parent, Vector3 position = default, float size = 1)
        {
            var r = Obj(name, parent, position, size).AddComponent<Renderer>();
            return r;
        }

        static T Add<T>(GameObject go) where T : Component => go.AddComponent<T>();

        /// <summary>
        /// Adds one clip per state, named after the state. A non-null clip must name one of the
        /// given states, since it is looked up through a[clip]. A null clip leaves the default clip
        /// unset.
        /// </summary>
        static Animation Anim(GameObject go, string clip, params (string name, float length, WrapMode mode)[] states)
        {
            var a = Add<Animation>(go);
            foreach (var s in states) a.AddClip(new AnimationClip(s.name, s.length, s.mode), s.name);
            if (clip != null) a.clip = a[clip].clip;
            return a;
        }

        /// <summary>
        /// Makes count renderers named name0, name1 and so on, 6 units apart along x at scale 5.
        /// Index 0 is leftmost, and SharedFunctions.SplitDigit treats it as the most significant
        /// digit. Digits("CandyDigit", s, V(30, 0), 5) puts them at x = 30, 36, 42, 48 and 54.
        /// </summary>
        Renderer[] Digits(string name, Transform parent, Vector3 position, int count) =>
            Enumerable.Range(0, count).Select(i => Rend(name + i, parent, position + V(6 * i, 0), 5)).ToArray();

        /// <summary>
        /// Prefabs live under the inactive root, so they take no part in play; scripts place copies
        /// of them.
        /// </summary>
        GameObject Prefab(string name) => Obj(name, prefabs);

        /// <summary>
        /// A prefab that holds only a ParticleSystem.
        /// </summary>
        GameObject Particles(string name)
        {
            var go = Prefab(name);
            Add<ParticleSystem>(go);
            return go;
        }

        /// <summary>
        /// Sets the layer on the root and all its current descendants. Children added after this
        /// call keep their own layer, which is why each builder calls it last.
        /// </summary>
        static void Layer(GameObject root, int layer) => SharedFunctions.SetLayer(root, layer);

        /// <summary>
        /// The skin is a new empty GUISkin, and size keeps its default of 100 by 30.
        /// </summary>
        static LabelViewSkinned Label(Transform anchor) => new LabelViewSkinned { anchor = anchor, skin = new GUISkin() };

        static AudioClip Clip(string name) => new AudioClip(name);

        /// <summary>
        /// PlayerLoop.BeginScene comes before any object is made, and EndScene after the last one.
        /// Between them the order matters: the prefab root exists before any prefab, cameras exist
        /// before MainController and WorldGenerator take them, and player and views are built
        /// before they are handed to the controller.
        /// </summary>
        public Scene()
        {
            PlayerLoop.BeginScene();
            var root = Obj("Prefabs");
            // The root is made inactive before any prefab is put under it.
            root.SetActive(false);
            prefabs = root.transform;

            // An orthographic camera with size 100 spans 200 units vertically. The HUD positions,
            // such as V(115, 85), fall inside that span. It sits at z -100 in front of them.
            guiCamera = Add<Camera>(Obj("GUICamera", null, V(0, 0, -100)));
            guiCamera.orthographic = true;
            guiCamera.orthographicSize = 100;
            guiCamera.cullingMask = 1 << GUI;
            // At x 1000 this camera faces ToyShopBackgroundGUI, built at x 1000 in BuildToyShop,
            // and it draws only the Background layer.
            shopCamera = Add<Camera>(Obj("ShopBackgroundCamera", null, V(1000, 0, -100)));
            shopCamera.orthographic = true;
            shopCamera.orthographicSize = 100;
            shopCamera.cullingMask = 1 << Background;

            // The animated GameCamera parent carries the main camera, the look-at point and the
            // FOV node as children, so its idle and endGame states move all three together.
            var gameCamera = Obj("GameCamera");
            Anim(gameCamera, "idle", ("idle", 1, WrapMode.Loop), ("endGame", 2, WrapMode.ClampForever));
            mainCamera = Add<Camera>(Obj("MainCamera", gameCamera.transform, V(0, 47, -65)));
            // The main camera draws every layer except GUI and Background. HUD and shop objects
            // therefore map to guiCamera or shopCamera when Program.ScreenPoint looks for a
            // camera.
            mainCamera.cullingMask = ~((1 << GUI) | (1 << Background));
            var lookAt = Obj("GameCameraLookAt", gameCamera.transform, V(0, -24, 60));
            var fov = Obj("GameCameraFov", gameCamera.transform, V(60, 0));

            // BuildWorld has to run after mainCamera exists, because WorldGenerator is given that
            // camera.
            var player = BuildPlayer();
            BuildWorld();

            var controllerObject = Obj("MainController");
            var mc = mainController = Add<MainController>(controllerObject);
            mc.guiCamera = guiCamera;
            mc.mainCamera = mainCamera;
            mc.clickSound = Clip("click");
            mc.player = player;
            mc.gameCamera = gameCamera;
            mc.gameCameraLookAt = lookAt.transform;
            mc.gameCameraFov = fov.transform;
            mc.endGameAirplane = Obj("EndGameAirplane");
            mc.propelerSound = Clip("propeller");
            mc.mainMenuView = BuildMainMenu();
            mc.inGameView = BuildInGame();
            // These two fields point to the same objects the in-game view built, so MainController
            // and InGameView share them.
            mc.scoreCounterGUI = mc.inGameView.scoreCounterGUI;
            mc.challengePlayerGUI = mc.inGameView.challengePlayerGUI;
            mc.pauseView = BuildPause();
            mc.endGameView = BuildEndGame();
            mc.repairView = BuildRepair();
            mc.toyShopView = BuildToyShop();

            var ads = Add<AdWrapper>(Obj("AdWrapper"));
            ads.hasRewardedAds = true;
            ads.flurryAndroidID = "flurry-app-key";
            ads.kAdMobInterstitialAndroidID = "admob-interstitial-id";
            ads.kAdMobBannerAndroidID = "admob-banner-id";
            Add<GameCenterWrapper>(Obj("GameCenterWrapper")).leaderboardsID =
                new[] { "ToyBomber_Highscore_1", "ToyBomber_CoinsCollected_1", "ToyBomber_BombsDropped", "ToyBomber_FlightDistance_1" };
            Add<CrossPromotionManager>(Obj("CrossPromotionManager")).appID = "toybomber";
            // The extra playground objects come last, still before EndScene.
            BuildPlayground();
            PlayerLoop.EndScene();
        }

        /// <summary>
        /// Player sits at (0, 48.5, 0) with scale (10, 6, 10). The aeroplane prefab's scale (0.1,
        /// 1/6, 0.1) is the reciprocal of that scale: 10 × 0.1 = 1 and 6 × 1/6 = 1. The plane's
        /// states are idle, repair and destroy. Target is a scene object with a 0.5-second destroy
        /// state.
        /// </summary>
        Player BuildPlayer()
        {
            var go = Obj("Player", null, V(0, 48.5f, 0));
            var player = Add<Player>(go);
            Add<Collider>(go);
            go.transform.localScale = V(10, 6, 10);
            var plane = Prefab("Aeroplane");
            plane.transform.localScale = V(0.1f, 1 / 6f, 0.1f);
            Anim(plane, "idle", ("idle", 1, WrapMode.Loop), ("repair", 1, WrapMode.ClampForever), ("destroy", 1, WrapMode.ClampForever));
            Obj("DummySmoke", plane.transform, V(0, 0, -2));
            Obj("DummySpriteFX", plane.transform, V(0, -3, 0));
            player.aeroplanePrefab = plane;
            player.target = Obj("Target");
            Anim(player.target, "idle", ("idle", 1, WrapMode.Loop), ("destroy", 0.5f, WrapMode.ClampForever));

            // The bomb takes its layer from the name "Bombs". It gets a mesh prefab, physics and
            // its own explosion prefab.
            var bomb = Prefab("Bomb");
            bomb.layer = LayerMask.NameToLayer("Bombs");
            var b = Add<Bomb>(bomb);
            b.meshPrefab = Prefab("BombMesh");
            Add<Rigidbody>(bomb);
            Add<Collider>(bomb);
            b.explosionPrefab = ExplosionPrefab("Explosion");
            player.bombPrefab = bomb;

            // The hit explosion, crash explosion, smoke and heal effect are separate prefabs. The
            // crash explosion comes from the same builder as the bomb's explosion but is its own
            // object.
            var hitExplosion = Prefab("CannonBallExplosion");
            Add<CannonBallExplosion>(hitExplosion);
            player.explosionPrefab = hitExplosion;
            player.crashExplosionPrefab = ExplosionPrefab("CrashExplosion");
            player.smokePrefab = Particles("HitSmoke");
            // The heal prefab's effect animation loops a 3-second "heal" state and has two
            // particle anchors at x = 2 and x = -2.
            var heal = Prefab("BomberHeal");
            var bh = Add<BomberHeal>(heal);
            bh.fxAnimationPrefab = Prefab("HealAnimation");
            Anim(bh.fxAnimationPrefab, "heal", ("heal", 3, WrapMode.Loop));
            Obj("Particle1", bh.fxAnimationPrefab.transform, V(2, 0));
            Obj("Particle2", bh.fxAnimationPrefab.transform, V(-2, 0));
            bh.fxPrefab = Particles("HealSparkle");
            player.healPrefab = heal;
            player.bombFallSound = Clip("bombFall");
            player.crashSound = Clip("crash");
            player.repairSound = Clip("repair");
            return player;
        }

        /// <summary>
        /// Each explosion prefab is on the "Explosion" layer. It gets two sounds to use, an
        /// AudioSource to play them, and a child ExplosionSphere at scale 0.2 with a Renderer.
        /// </summary>
        GameObject ExplosionPrefab(string name)
        {
            var go = Prefab(name);
            go.layer = LayerMask.NameToLayer("Explosion");
            Add<Explosion>(go).explosionSounds = new[] { Clip("explosion1"), Clip("explosion2") };
            Add<AudioSource>(go);
            var sphere = Obj("ExplosionSphere", go.transform, default, 0.2f);
            Add<Renderer>(sphere);
            Add<ExplosionSphere>(sphere);
            return go;
        }

        /// <summary>
        /// Building meshes get idle and destroy states. The clip argument picks which one is the
        /// default, and WorkshopMesh passes "destroy".
        /// </summary>
        GameObject Mesh(string name, string clip = "idle")
        {
            var mesh = Prefab(name);
            Anim(mesh, clip, ("idle", 1, WrapMode.Loop), ("destroy", 1, WrapMode.ClampForever));
            return mesh;
        }

        /// <summary>
        /// Every building carries the "Buildings" tag, which Program.Status counts, and the
        /// "Buildings" layer. Each has scale (12, 20, 12), its score and coin values, the shared
        /// coin-drop prefab and an AudioSource.
        /// </summary>
        GameObject BuildingPrefab<T>(string name, GameObject mesh, int score, int coins, GameObject coinDrop) where T : Building
        {
            var go = Prefab(name);
            go.tag = "Buildings";
            go.layer = LayerMask.NameToLayer("Buildings");
            go.transform.localScale = V(12, 20, 12);
            var b = Add<T>(go);
            b.meshPrefab = mesh;
            b.score = score;
            b.coins = coins;
            b.coinDropPrefab = coinDrop;
            Add<AudioSource>(go);
            return go;
        }

        void BuildWorld()
        {
            // The coin drop has two coin prefabs. The green coin shows one digit and the gold coin
            // two, each under a Candy child.
            var coinDrop = Prefab("CoinDrop");
            var cd = Add<CoinDrop>(coinDrop);
            cd.coinGreenPrefab = Prefab("CoinGreen");
            Anim(cd.coinGreenPrefab, "spin", ("spin", 1, WrapMode.Once));
            Add<Renderer>(Obj("Digit", Obj("Candy", cd.coinGreenPrefab.transform).transform));
            cd.coinGoldPrefab = Prefab("CoinGold");
            Anim(cd.coinGoldPrefab, "spin", ("spin", 1, WrapMode.Once));
            var candy = Obj("Candy", cd.coinGoldPrefab.transform).transform;
            Add<Renderer>(Obj("Digit1", candy));
            Add<Renderer>(Obj("Digit2", candy));

            // Score and coins per building: House 30 and 1, Tank 40 and 2. Further down come
            // Cannon at 50 and 2, and both pyro buildings at 40 and 3.
            var house = BuildingPrefab<Building>("House", Mesh("HouseMesh"), 30, 1, coinDrop);
            var tank = BuildingPrefab<Building>("Tank", Mesh("TankMesh"), 40, 2, coinDrop);

            var cannonMesh = Mesh("CannonMesh");
            Obj("Smoke", cannonMesh.transform, V(0, 0.5f, 0));
            var cannon = BuildingPrefab<Cannon>("Cannon", cannonMesh, 50, 2, coinDrop);
            var c = cannon.GetComponent<Cannon>();
            c.shootEffectPrefab = Particles("CannonShot");
            c.shootSound = Clip("cannonShot");
            // The cannon bullet is on the "EnemyBullets" layer, with scale 3, mass 20 and gravity
            // off.
            var bullet = Prefab("CannonBullet");
            bullet.layer = LayerMask.NameToLayer("EnemyBullets");
            bullet.transform.localScale = V(3, 3, 3);
            Add<CannonBullet>(bullet).meshPrefab = Prefab("BulletMesh");
            Add<Collider>(bullet);
            var body = Add<Rigidbody>(bullet);
            body.mass = 20;
            body.useGravity = false;
            c.bulletPrefab = bullet;

            var rocket = Prefab("PyroRocket");
            var pr = Add<PyroRocket>(rocket);
            var rocketBody = Add<Rigidbody>(rocket);
            // The velocity is set on the prefab's Rigidbody: 15 up and 60 along z.
            rocketBody.velocity = V(0, 15, 60);
            pr.meshPrefab = Prefab("RocketMesh");
            pr.trailEffectPrefab = Particles("RocketTrail");
            // Each rocket effect prefab holds a RocketRotation child with a RocketNode inside it.
            pr.fxPrefabs = new[] { RocketFx("RocketFx1"), RocketFx("RocketFx2") };
            var fireworks = Prefab("Fireworks");
            Add<PyroRocketFireworks>(fireworks).sounds = new[] { Clip("fireworks") };
            Add<AudioSource>(fireworks);
            pr.explosionPrefab = fireworks;

            var factoryMesh = Mesh("FactoryMesh");
            Obj("Smoke1", Obj("Chimney1", Obj("Reactor", factoryMesh.transform).transform).transform);
            Obj("Smoke2", Obj("Chimney2", factoryMesh.transform.Find("Reactor")).transform);
            var factory = BuildingPrefab<PyroFactory>("PyroFactory", factoryMesh, 40, 3, coinDrop);
            var workshopMesh = Mesh("WorkshopMesh", "destroy");
            Obj("Smoke", Obj("Chimney", workshopMesh.transform).transform);
            var workshop = BuildingPrefab<PyroWorkshop>("PyroWorkshop", workshopMesh, 40, 3, coinDrop);
            // Both pyro buildings share the rocket prefab, a count of 2 and the destroy sound.
            // Each then gets its own ChimneySmoke particle prefab.
            foreach (var p in new PyroBuilding[] { factory.GetComponent<PyroFactory>(), workshop.GetComponent<PyroWorkshop>() })
            {
                p.rocketPrefab = rocket;
                p.rockets = 2;
                p.destroySound = new[] { Clip("pyroDestroy") };
            }
            factory.GetComponent<PyroFactory>().smokeEffectPrefab = Particles("ChimneySmoke");
            workshop.GetComponent<PyroWorkshop>().smokeEffectPrefab = Particles("ChimneySmoke");

            var balloon = Prefab("Balloon");
            Add<Baloon>(balloon).meshPrefab = Prefab("BalloonMesh");
            var river = Prefab("River");
            var riverMesh = Prefab("RiverMesh");
            // The child is named River under RiverMesh, matching the "RiverMesh/River" path
            // Program.Status reads the texture offset from.
            Add<Renderer>(Obj("River", riverMesh.transform));
            Add<GardenRiver>(river).meshPrefab = riverMesh;
            var model = Prefab("Model");
            // The model prefab places a cow with an Animator that has a "graze" state, plus a
            // named controller.
            var im = Add<InstantiateMecanimModel>(model);
            im.modelPrefab = Prefab("Cow");
            Add<Animator>(im.modelPrefab).AddState("graze");
            im.modelAnimationController = new RuntimeAnimatorController("CowController");

            // The toys sold in the shop are locked entries, placed only once bought.
            BuildingGroup Group(string name, params GameObject[] choices) => new BuildingGroup
            {
                name = name,
                buildingData = choices.Select(p => new BuildingGroup.BuildingData { name = p.name, prefab = p, isLocked = p.name == "Tank" || p.name == "Balloon" }).ToArray()
            };
            // Builds a tile manager with one tier per entry. Each tier reads its layout files
            // through Layout and keeps a start and an end distance.
            TileManager Tiles(params (string[] files, int start, int end)[] tiers) => new TileManager
            {
                tiersInfo = tiers.Select(t => new TierInfo { tilesData = t.files.Select(Layout).ToArray(), startDistance = t.start, endDistance = t.end }).ToArray()
            };

            // WorldGenerator gets the main camera, the building groups, the city and decoration
            // tile sets, and two terrains.
            var terrain = Prefab("TerrainChunk");
            var world = Add<WorldGenerator>(Obj("WorldGenerator"));
            world.mainCamera = mainCamera;
            world.groupsData = new[] { Group("House", house, tank), Group("Cannon", cannon), Group("Pyro", factory, workshop),
                Group("Balloon", balloon), Group("River", river), Group("Model", model) };
            // "City" has two tiers: city0 and city1 from 0 to 600, then city1 and city2 starting
            // at 600. "TutorialCity" uses city0 and city1 in a single tier.
            world.cityGroups = new[] { new CityGroup { name = "City", tileManager = Tiles((new[] { "city0", "city1" }, 0, 600), (new[] { "city1", "city2" }, 600, 0)) },
                new CityGroup { name = "TutorialCity", tileManager = Tiles((new[] { "city0", "city1" }, 0, 0)) } };
            world.decorationGroups = new[] { new DecorationGroup { name = "Garden", tileManager = Tiles((new[] { "garden0" }, 0, 0)) } };
            // "Default" is 300 long and lists Garden decorations and City. "Tutorial0" is 1200
            // long, has no decorations and lists TutorialCity. Both list only "Default" as the
            // terrain that can follow.
            world.terrainInfo = new[]
            {
                new TerrainInfo { name = "Default", model = terrain, length = 300, availableTerrains = new[] { "Default" }, availableDecorations = new[] { "Garden" }, availableCities = new[] { "City" } },
                new TerrainInfo { name = "Tutorial0", model = terrain, length = 1200, availableTerrains = new[] { "Default" }, availableDecorations = new string[0], availableCities = new[] { "TutorialCity" } },
            };
        }

        GameObject RocketFx(string name)
        {
            var fx = Prefab(name);
            Obj("RocketNode", Obj("RocketRotation", fx.transform).transform);
            return fx;
        }

        /// <summary>
        /// Reads data/NAME.txt from the folder of the running assembly. A missing file throws out
        /// of File.ReadAllText while the scene is being built.
        /// </summary>
        static TextAsset Layout(string name) =>
            new TextAsset(name, File.ReadAllText(Path.Combine(Path.GetDirectoryName(typeof(Scene).Assembly.Location), "data", name + ".txt")));

        /// <summary>
        /// Builds the main menu under MainMenuGUI and returns its view. The Layer call at the end
        /// moves the whole tree to the GUI layer, gift widget included, so everything has to be
        /// created before it.
        /// </summary>
        MainMenuView BuildMainMenu()
        {
            var v = new MainMenuView();
            var gui = Obj("MainMenuGUI");
            var t = gui.transform;
            v.mainMenuGUI = gui;
            Anim(gui, "intro", ("intro", 1, WrapMode.ClampForever), ("idle", 1, WrapMode.Loop));
            v.playButton = Rend("PlayButton", t, V(0, -40), 30);
            v.playButtonFlash = Rend("PlayButtonFlash", t, V(0, -40, 1), 30);
            v.playButtonFlashNode = Obj("PlayButtonFlashNode", t).transform;
            v.toyShopButton = Rend("ToyShopButton", t, V(-80, -70), 25);
            v.gameCenterButton = Rend("GameCenterButton", t, V(80, -70), 25);
            v.soundButton = Rend("SoundButton", t, V(-115, 80), 20);
            v.vibrationButton = Rend("VibrationButton", t, V(-85, 80), 20);
            v.soundsEnabledTexture = new Texture2D("soundsOn");
            v.soundsDisabledTexture = new Texture2D("soundsOff");
            v.vibrationEnabledTexture = new Texture2D("vibrationOn");
            v.vibrationDisabledTexture = new Texture2D("vibrationOff");
            v.tutorialToyShop = Obj("TutorialToyShop", t, V(-80, -50));
            // Five distance readouts share one position and hold 1 to 5 digits.
            v.distanceDigits9 = Digits("Distance9_", t, V(-20, 90), 1);
            v.distanceDigits99 = Digits("Distance99_", t, V(-20, 90), 2);
            v.distanceDigits999 = Digits("Distance999_", t, V(-20, 90), 3);
            v.distanceDigits9999 = Digits("Distance9999_", t, V(-20, 90), 4);
            v.distanceDigits99999 = Digits("Distance99999_", t, V(-20, 90), 5);
            var airplane = Prefab("MenuAirplane");
            Anim(airplane, "idle", ("idle", 1, WrapMode.Loop));
            v.airplanePrefab = airplane;
            // The menu airplane node sits at z 2000 and the menu camera at z 1900. The background
            // camera under the menu camera draws only layer 0.
            v.airplaneNode = Obj("AirplaneNode", null, V(0, 0, 2000)).transform;
            // AirplaneButton has a Collider but no Renderer, so Program.ScreenPoint clicks it
            // through the collider bounds.
            v.buttonAirplane = Add<Collider>(Obj("AirplaneButton", t, V(0, 20), 40));
            v.background = Obj("MenuBackground");
            Anim(v.background, "idle", ("idle", 10, WrapMode.Loop));
            v.light = Obj("MenuLight");
            Add<Light>(v.light);
            v.rollin = Clip("rollin");
            v.planeIntro = Clip("planeIntro");
            v.mainMenuCamera = Obj("MainMenuCamera", null, V(0, 10, 1900));
            Anim(v.mainMenuCamera, "idle", ("idle", 1, WrapMode.Loop), ("intro", 0.3f, WrapMode.ClampForever));
            v.backgroundCamera = Add<Camera>(Obj("BackgroundCamera", v.mainMenuCamera.transform));
            v.backgroundCamera.cullingMask = 1;
            v.shopItemsAvailableBadge = Obj("ShopItemsAvailableBadge", t, V(-65, -55), 8);
            v.shopItemsAvailableBadgeLabel = Label(v.shopItemsAvailableBadge.transform);

            // The gift animator gets a "Hidden" state plus five others. Only the
            // countdown-to-countdownEnd transition carries a parameter name, TimeSinceLastGift,
            // and a value, 120. Outro leads back to countdown. No transition is added out of
            // Hidden or giftIdle.
            var gift = v.giftGUI = Obj("GiftGUI", t, V(100, 30));
            var g = gift.transform;
            var animator = v.giftGUIAnimator = Add<Animator>(gift);
            animator.AddState("Hidden");
            foreach (string state in new[] { "intro", "countdown", "countdownEnd", "giftIdle", "outro" }) animator.AddState(state);
            animator.AddTransition("intro", "countdown");
            animator.AddTransition("countdown", "countdownEnd", "TimeSinceLastGift", 120f);
            animator.AddTransition("countdownEnd", "giftIdle");
            animator.AddTransition("outro", "countdown");
            v.giftDigits9 = Digits("Gift9_", g, V(-5, -25), 1);
            v.giftDigits99 = Digits("Gift99_", g, V(-5, -25), 2);
            v.giftDigits999 = Digits("Gift999_", g, V(-5, -25), 3);
            v.giftDigits9999 = Digits("Gift9999_", g, V(-5, -25), 4);
            v.giftCoinPlusIcon = Rend("GiftCoinPlusIcon", g, V(0, 0, 1), 10);
            v.giftIcon = Rend("GiftIcon", g, V(0, 0, 1), 10);
            v.giftBackground = Obj("GiftBackground", g);
            v.giftCountdownLabel = Label(g);
            v.giftButton = Rend("GiftButton", g, default, 25);
            v.giftMask = Obj("GiftMask", g).transform;
            v.giftTakeEffect = Add<ParticleSystem>(Obj("GiftTakeEffect", g));
            v.giftTakeSound = Clip("giftTake");
            Layer(gui, GUI);
            return v;
        }

        /// <summary>
        /// Builds the HUD under InGameGUI; the score counter has no default clip. Four bomb slots
        /// sit at x = 0, -10, -20 and -30, each with its own ParticleSystem. Program.Status counts
        /// active bombs by comparing each slot's texture with bombSlotActiveTexture.
        /// </summary>
        InGameView BuildInGame()
        {
            var v = new InGameView();
            var hud = Obj("InGameGUI").transform;
            v.scoreCounterGUI = Obj("ScoreCounterGUI", hud, V(0, 85));
            Obj("ScoreCounterDummy", v.scoreCounterGUI.transform);
            Anim(v.scoreCounterGUI, null, ("getcandy", 0.3f, WrapMode.Once), ("highscore", 1, WrapMode.ClampForever), ("candyRollout", 1, WrapMode.ClampForever),
                ("distanceRollout", 1, WrapMode.ClampForever), ("cookiesRollout", 1, WrapMode.ClampForever));
            var s = v.scoreCounterGUI.transform;
            v.distanceDigits = Digits("DistanceDigit", s, V(-60, 0), 5);
            v.candyDigits = Digits("CandyDigit", s, V(30, 0), 5);
            v.distanceIcon = Obj("DistanceIcon", s, V(-70, 0));
            v.distanceRecordIcon = Obj("DistanceRecordIcon", s, V(-70, 0));
            v.distanceRecordProgressBar = Rend("DistanceRecordProgressBar", s, V(-40, -8));
            v.distanceRecordRewardDigits = Digits("DistanceRecordRewardDigit", s, V(-40, -15), 3);
            v.distanceRecordSound = Clip("distanceRecord");
            v.candySparkle = Add<ParticleSystem>(Obj("CandySparkle", s));
            v.coinCounterSounds = new[] { Clip("coinCounter1"), Clip("coinCounter2") };
            var pause = Rend("PauseButton", hud, V(115, 85), 20);
            // The view keeps the button's GameObject, not its Renderer.
            v.pauseButtonGUI = pause.gameObject;
            v.tutorialGUI = Obj("TutorialGUI", hud, V(0, 40));
            Anim(v.tutorialGUI, "tutorial", ("tutorial", 5, WrapMode.ClampForever));
            v.challengePlayerGUI = Obj("ChallengePlayerGUI", hud, V(-100, 50));
            Anim(v.challengePlayerGUI, null, ("intro", 0.5f, WrapMode.Once), ("idle", 1, WrapMode.Loop), ("flip", 0.5f, WrapMode.Once), ("outro", 0.5f, WrapMode.Once));
            var c = v.challengePlayerGUI.transform;
            v.challengeDistanceDigits = Digits("ChallengeDistanceDigit", c, V(0, 0), 3);
            v.challengeRewardDigits = Digits("ChallengeRewardDigit", c, V(0, -10), 3);
            v.challengeBlueBar = Rend("ChallengeBlueBar", c, V(0, 10));
            v.challengeRuller = Obj("ChallengeRuller", c);
            v.distanceTierCompleteSound = Clip("tierComplete");
            v.bombGUI = Obj("BombGUI", hud, V(100, -80));
            var b = v.bombGUI.transform;
            v.buttonBombActive = Rend("ButtonBombActive", b);
            v.buttonBombSlots = Enumerable.Range(0, 4).Select(i => Rend("BombSlot" + i, b, V(-10 * i, 15), 5)).ToArray();
            v.buttonBombSlotsEffects = v.buttonBombSlots.Select(r => Add<ParticleSystem>(r.gameObject)).ToArray();
            v.bombSlotActiveTexture = new Texture2D("bombSlotActive");
            v.bombSlotInactiveTexture = new Texture2D("bombSlotInactive");
            Layer(hud.gameObject, GUI);
            return v;
        }

        /// <summary>
        /// The pause menu holds the continue button, its flash and the flash node, all moved to the
        /// GUI layer at the end.
        /// </summary>
        PauseView BuildPause()
        {
            var v = new PauseView();
            v.pauseMenuGUI = Obj("PauseMenuGUI");
            Anim(v.pauseMenuGUI, null, ("fadein", 0.5f, WrapMode.Once), ("idle", 1, WrapMode.Loop), ("fadeout", 0.5f, WrapMode.Once));
            var t = v.pauseMenuGUI.transform;
            v.continueButton = Rend("ContinueButton", t, V(0, 0), 40);
            v.continueButtonFlash = Rend("ContinueButtonFlash", t, V(0, 0, 1), 40);
            v.continueButtonFlashNode = Obj("ContinueButtonFlashNode", t).transform;
            Layer(v.pauseMenuGUI, GUI);
            return v;
        }

        /// <summary>
        /// End-game distance readouts hold 1 to 5 digits and coin readouts 1 to 6. Both sets share
        /// one position per kind.
        /// </summary>
        EndGameView BuildEndGame()
        {
            var v = new EndGameView();
            var gui = v.endGameGUI = Obj("EndGameGUI");
            Anim(gui, null, ("medalRollin", 1, WrapMode.ClampForever), ("medalRollout", 1, WrapMode.ClampForever), ("cookiesRollin", 1, WrapMode.ClampForever),
                ("cookiesIdle", 1, WrapMode.Loop), ("cookiesRollout", 1, WrapMode.ClampForever));
            var t = gui.transform;
            v.distanceRecord = new[] { Obj("DistanceRecordMedal", t) };
            v.distanceNotRecord = new[] { Obj("DistanceMedal", t) };
            v.distanceDigits9 = Digits("EndDistance9_", t, V(-20, 20), 1);
            v.distanceDigits99 = Digits("EndDistance99_", t, V(-20, 20), 2);
            v.distanceDigits999 = Digits("EndDistance999_", t, V(-20, 20), 3);
            v.distanceDigits9999 = Digits("EndDistance9999_", t, V(-20, 20), 4);
            v.distanceDigits99999 = Digits("EndDistance99999_", t, V(-20, 20), 5);
            v.coinsDigits9 = Digits("EndCoins9_", t, V(-20, -20), 1);
            v.coinsDigits99 = Digits("EndCoins99_", t, V(-20, -20), 2);
            v.coinsDigits999 = Digits("EndCoins999_", t, V(-20, -20), 3);
            v.coinsDigits9999 = Digits("EndCoins9999_", t, V(-20, -20), 4);
            v.coinsDigits99999 = Digits("EndCoins99999_", t, V(-20, -20), 5);
            v.coinsDigits999999 = Digits("EndCoins999999_", t, V(-20, -20), 6);
            v.medalRollinSound = Clip("medalRollin");
            v.medalRolloutSound = Clip("medalRollout");
            v.cookiesRollinSound = Clip("cookiesRollin");
            v.cookiesRolloutSound = Clip("cookiesRollout");
            v.scoreGainSound = Clip("scoreGain");
            v.cookieGainSound = Clip("cookieGain");
            Layer(gui, GUI);
            return v;
        }

        RepairView BuildRepair()
        {
            var v = new RepairView();
            var gui = v.repairButtonGUI = Obj("RepairButtonGUI");
            Anim(gui, "fadein", ("fadein", 0.5f, WrapMode.Once));
            var t = gui.transform;
            v.repairButton = Rend("RepairButton", t, V(0, -20), 40);
            v.repairButtonGem = Rend("RepairButtonGem", t, V(35, -20), 12);
            v.repairBar = Rend("RepairBar", t, V(0, -45));
            v.repairBarDummy = Obj("RepairBarDummy", t).transform;
            // Cost(n) makes n digit renderers named HealCostN_, set at z -1.
            Renderer[] Cost(int n) => Digits("HealCost" + n + "_", t, V(-10, -20, -1), n);
            v.healCostOne = Cost(1);
            v.healCostTwo = Cost(2);
            v.healCostThree = Cost(3);
            v.healCostFour = Cost(4);
            v.healCostFive = Cost(5);
            v.healCostSix = Cost(6);
            // Flattened in the order one, two and so on up to six, this gives 1 + 2 + 3 + 4 + 5 +
            // 6 = 21 renderers.
            v.healCostDigits = new[] { v.healCostOne, v.healCostTwo, v.healCostThree, v.healCostFour, v.healCostFive, v.healCostSix }.SelectMany(d => d).ToArray();
            v.tutorialElements = new[] { Obj("RepairTutorialArrow", t) };
            Layer(gui, GUI);
            return v;
        }

        /// <summary>
        /// Shop controls live under ToyShopGUI on the GUI layer. The turning showcase and buy
        /// button live under ToyShopBackgroundGUI at x 1000 on the Background layer, which only
        /// shopCamera draws. SliderArea is a 280 by 40 collider behind the item slider.
        /// </summary>
        ToyShopView BuildToyShop()
        {
            var v = new ToyShopView();
            v.shopBackgroundCamera = shopCamera;
            var gui = v.gui = Obj("ToyShopGUI");
            var t = gui.transform;
            v.closeButton = Rend("CloseButton", t, V(-115, 80), 20);
            v.candiesOwnedCollider = Rend("CandiesOwned", t, V(0, 80), 30);
            v.getCoinsButton = Rend("GetCoinsButton", t, V(60, 80), 20);
            v.candiesOwnedLabel = Label(v.candiesOwnedCollider.transform);
            v.itemSlider = Obj("ItemSlider", t, V(0, -50)).transform;
            var area = Obj("SliderArea", t, V(0, -50, 5));
            area.transform.localScale = V(280, 40, 1);
            Add<Collider>(area);
            var background = v.backgroundGUI = Obj("ToyShopBackgroundGUI", null, V(1000, 0));
            Anim(background, null, ("spin", 4, WrapMode.Loop), ("itemBought", 1, WrapMode.Loop), ("itemNotBought", 1, WrapMode.Loop),
                ("itemEnoughCoins", 1, WrapMode.Loop), ("buy", 1, WrapMode.Once));
            var rotate = Obj("ItemRotate", Obj("ItemShowcase", background.transform).transform).transform;
            Obj("ButtonBackground", rotate.parent);
            v.buyButton = Rend("BuyButton", background.transform, V(0, -60), 30);
            v.buyButtonFlash = Rend("BuyButtonFlash", background.transform, V(0, -60, 1), 30);
            v.buyButtonFlashNode = Obj("BuyButtonFlashNode", background.transform).transform;
            v.itemPriceLabel = Label(v.buyButton.transform);
            v.light = Add<Light>(Obj("ToyShopLight"));
            v.toyPurchaseSound = Clip("toyPurchase");
            v.toyScrollSound = Clip("toyScroll");
            v.notEnoughCoinsSound = Clip("notEnoughCoins");
            v.vertexColorNoFogShader = new Shader("Custom/Mobile-Diffuse-VertexColor-NoFog");
            var banners = Obj("NodeCenterLeft", t, V(-100, 0)).transform;
            // Items are Tank at price 20 in slot 0, Balloon at 50 in slot 1 and CoinDoubler at 300
            // in slot 2. Each slot sits at x = -25 × slot: 0, -25 and -50. ToArray runs the lambda
            // right away, so every item object exists before the Layer calls below.
            v.items = new[] { ("Tank", 20, 0), ("Balloon", 50, 1), ("CoinDoubler", 300, 2) }.Select(item =>
            {
                var (name, price, slot) = item;
                Rend("Highlight" + name, v.itemSlider, V(-25 * slot, 0), 22);
                Obj("Checkbox" + name, v.itemSlider, V(-25 * slot, 12));
                Obj("SliderNode" + name, v.itemSlider, V(-25 * slot, 0));
                Rend("Button" + name, v.itemSlider, V(-25 * slot, 0, -1), 20);
                Obj("Node" + name, rotate);
                var toy = Prefab("Toy" + name);
                Anim(toy, "idle", ("idle", 1, WrapMode.Loop));
                // Toy prefabs use the Custom/Mobile-Diffuse-VertexColor shader. The view itself
                // holds the NoFog variant.
                Add<Renderer>(toy).material.shader = new Shader("Custom/Mobile-Diffuse-VertexColor");
                return new ToyShopView.ToyShopItem { name = name, price = price, slot = slot, prefab = toy };
            }).ToArray();
            Rend("BannerCoinDoubler", banners, default, 20);
            Layer(gui, GUI);
            Layer(background, Background);
            return v;
        }

        /// <summary>The components that nothing in the game's own scene creates, each running here.</summary>
        void BuildPlayground()
        {
            // ChunkMaker follows the main camera and places GroundChunk copies, which
            // Program.Status counts by that name.
            var chunks = Add<ChunkMaker>(Obj("ChunkMaker"));
            chunks.mainCamera = mainCamera;
            chunks.chunkPrefab = Prefab("GroundChunk");
            // The playground sits at x 5000, apart from the rest of the scene. Its finger camera
            // is turned 90° about x to look down and draws only layer 4, the layer the balls are
            // on.
            var ground = Obj("Playground", null, V(5000, 0, 0));
            fingerCamera = Add<Camera>(Obj("FingerCamera", ground.transform, V(0, 100, 0)));
            fingerCamera.transform.rotation = Quaternion.Euler(90, 0, 0);
            fingerCamera.cullingMask = 1 << 4;
            Add<FingerManager>(ground).mainCamera = fingerCamera;
            var ball = Prefab("Ball");
            // The "Ball" tag is what Program.Status counts as balls.
            ball.tag = "Ball";
            ball.layer = 4;
            ball.transform.localScale = V(10, 10, 10);
            Add<Collider>(ball);
            Add<Rigidbody>(ball).useGravity = false;
            var spawner = Add<BallSpawner>(ground);
            spawner.ballInfo = new[] { new BallSpawner.BallInfo { name = "Ball", prefab = ball, chance = 1 } };
            spawner.avoidableTags = new string[0];
            // Balls come from two points at x = -20 and x = 20. At most 2 exist at once, and the
            // first and last appear times are both 1.
            spawner.ballSpawnPoint = new[] { Obj("BallSpawnLeft", ground.transform, V(-20, 0, 0)).transform, Obj("BallSpawnRight", ground.transform, V(20, 0, 0)).transform };
            spawner.maxBalls = 2;
            spawner.initialBallAppearTime = spawner.finalBallAppearTime = 1;
        }
    }
}
