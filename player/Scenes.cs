/*
 * Builds both game scenes in code. Each builder creates its GameObjects, attaches the game's
 * components and fills in their serialized fields. Small helpers make plain nodes, screen-space UI
 * rectangles, labels, images and buttons. Placeholder sprites and materials are produced by name.
 * MakePrefabs creates the map pieces, animals, sprinkler and house as engine prefabs, which
 * BuildMain then hands to the map generator, tools and save managers. UI positions are absolute
 * world coordinates on a 1280x720 canvas, so child elements repeat their parent's x,y to overlap
 * it.
 */
using System.Collections.Generic;
using BitBenderGames;
using Codes.Elnevan.IntVectors;
using Fenvatec.Farm;
using Fenvatec.Farm.Components;
using Fenvatec.Farm.UI;
using Funly.SkyStudio;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;

namespace Player
{
    /// <summary>
    /// The game's two scenes, built as the editor would have saved them.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Used for the map generator's bounds and for the camera's centre, view size and movement
        /// limits. Changing it keeps these consistent.
        /// </summary>
        public const int MapSize = 40;

        public static void Register()
        {
            // Scenes are cleared first, then registered in order. Loading comes first and
            // MainScene second, matching the scene numbers in the builders' comments and the
            // LoadScene(0) call that starts on Loading.
            Engine.ClearScenes();
            Engine.RegisterScene("Loading", BuildLoading);
            Engine.RegisterScene("MainScene", BuildMain);
        }

        /// <summary>
        /// The position is set locally after parenting, so it is relative to the parent, or world
        /// space when there is no parent.
        /// </summary>
        static GameObject Node(string name, Transform parent = null, Vector3 position = default(Vector3))
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent);
            go.transform.localPosition = position;
            return go;
        }

        /// <summary>
        /// Unlike Node, this sets the world position. A child's x,y are therefore absolute canvas
        /// coordinates, and a label given its parent's numbers sits exactly on top of it.
        /// </summary>
        static GameObject Ui(string name, float x, float y, float w, float h, Transform parent = null)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent);
            go.transform.position = new Vector3(x, y, 0);
            ((RectTransform)go.transform).sizeDelta = new Vector2(w, h);
            return go;
        }

        /// <summary>
        /// Labels do not take raycasts, so a label over a button never blocks clicks meant for the
        /// button.
        /// </summary>
        static Text Label(string name, float x, float y, float w, float h, string text, Transform parent = null)
        {
            var t = Ui(name, x, y, w, h, parent).AddComponent<Text>();
            t.text = text;
            t.raycastTarget = false;
            return t;
        }

        /// <summary>
        /// The sprite takes the object's name, so Look reports "image X sprite=X" for pictures made
        /// here.
        /// </summary>
        static Image Picture(string name, float x, float y, float w, float h, Transform parent = null)
        {
            var image = Ui(name, x, y, w, h, parent).AddComponent<Image>();
            image.sprite = Art(name);
            return image;
        }

        /// <summary>
        /// The label is a child named "Text", which Translated later looks up by that name. A null
        /// text makes no label; a null onClick leaves the button without a listener.
        /// </summary>
        static Button Press(string name, float x, float y, float w, float h, string text, UnityAction onClick, Transform parent = null)
        {
            var image = Picture(name, x, y, w, h, parent);
            var button = image.gameObject.AddComponent<Button>();
            button.targetGraphic = image;
            if (text != null) Label("Text", x, y, w, h, text, image.transform);
            if (onClick != null) button.onClick.AddListener(onClick);
            return button;
        }

        // Missing art: blank sprites and materials that only carry a name.
        static Sprite Art(string name) => new Sprite { name = name };
        /// <summary>
        /// The material is created from the shader found under the given name, so prefabs get
        /// materials keyed by their block or object name.
        /// </summary>
        static Material Paint(string name) => new Material(Shader.Find(name));

        /// <summary>
        /// The type parameter lets callers add a BoxCollider subclass while still setting size and
        /// centre in one call.
        /// </summary>
        static T Box<T>(GameObject go, Vector3 size, Vector3 center = default(Vector3)) where T : BoxCollider
        {
            var box = go.AddComponent<T>();
            box.size = size;
            box.center = center;
            return box;
        }

        static MeshRenderer Mesh(GameObject go, string material)
        {
            var renderer = go.AddComponent<MeshRenderer>();
            renderer.sharedMaterial = Paint(material);
            return renderer;
        }

        static Projector Projection(GameObject go)
        {
            var projector = go.AddComponent<Projector>();
            projector.material = Paint("Projector");
            return projector;
        }

        /// <summary>
        /// Needs the button's "Text" child, so buttons passed here are built with "" rather than
        /// null text.
        /// </summary>
        static void Translated(Button button, string param) => button.transform.Find("Text").gameObject.AddComponent<TranslatedText>().param = param;

        /// <summary>
        /// Each scene gets its own EventSystem, because UI input is only processed while one
        /// exists.
        /// </summary>
        static GameObject EventSystemObject()
        {
            var go = Node("EventSystem");
            go.AddComponent<EventSystem>();
            return go;
        }

        // Scene 0: the Windows display check.
        static void BuildLoading()
        {
            EventSystemObject();
            var canvas = Ui("Canvas", 0, 0, 1280, 720);
            var manager = Node("WindowsThemeManager").AddComponent<WindowsThemeManager>();
            manager.loadingText = Label("LoadingText", 640, 100, 600, 40, "", canvas.transform);

            // Panels are centred on the canvas and hidden on creation. Their buttons sit inside
            // them and only appear when a panel is activated.
            GameObject Panel(string name, string message)
            {
                var panel = Picture(name, 640, 380, 700, 300, canvas.transform).gameObject;
                Label("Message", 640, 460, 660, 80, message, panel.transform);
                panel.SetActive(false);
                return panel;
            }

            // Buttons here get no click listener; they are only stored in the manager's fields.
            manager.wrongVSPanel = Panel("WrongVSPanel", "Your visual effects settings are not supported.");
            manager.changeVSBttn = Press("ChangeVSButton", 540, 300, 180, 50, "Change", null, manager.wrongVSPanel.transform);
            manager.quitBttn = Press("QuitButton", 740, 300, 180, 50, "Quit", null, manager.wrongVSPanel.transform);
            manager.highContrastPanel = Panel("HighContrastPanel", "High contrast is on.");
            manager.changeHCBttn = Press("ChangeHCButton", 540, 300, 180, 50, "Turn off", null, manager.highContrastPanel.transform);
            manager.quitBttn2 = Press("QuitButton2", 740, 300, 180, 50, "Quit", null, manager.highContrastPanel.transform);
            manager.manuallyChangePanel = Panel("ManuallyChangePanel", "Please choose \"Adjust for best appearance\" yourself.");
            manager.acceptManuallyChangeBttn = Press("AcceptButton", 540, 300, 180, 50, "Accept", null, manager.manuallyChangePanel.transform);
            manager.openSettingsBttn = Press("OpenSettingsButton", 740, 300, 180, 50, "Settings", null, manager.manuallyChangePanel.transform);
        }

        /// <summary>
        /// Holds every prefab MakePrefabs creates, so BuildMain can hand the same instances to the
        /// generator, tools and save managers.
        /// </summary>
        public class Prefabs
        {
            public GameObject Grass, Dirt, Rock, Water, Tree, PlowedDirt, Wheat, Fence, Road, Sprinkler, Cow, House;
        }

        /// <summary>
        /// Every block is a prefab on the MAP layer with a one-unit box collider. That layer is
        /// what Program's downward rays and the brush and house layer masks look for. GrowSize and
        /// GrowStart both start at 100; crops override GrowStart below.
        /// </summary>
        static GameObject BlockPrefab(string name, bool plowable, string tag = "Untagged")
        {
            var go = Engine.MakePrefab(Node(name));
            go.tag = tag;
            go.layer = LayerMask.NameToLayer("MAP");
            Box<BoxCollider>(go, Vector3.one);
            Mesh(go, name);
            var block = go.AddComponent<Block>();
            block.Name = name;
            block.IsPlowable = plowable;
            block.GrowSize = 100;
            block.GrowStart = 100;
            return go;
        }

        public static Prefabs MakePrefabs()
        {
            var p = new Prefabs();
            p.Grass = BlockPrefab("Grass", true);
            // The grass blades sit above the block as a flattened child with their own collider.
            // They carry a Crop with no tiers.
            var blade = Node("Blades", p.Grass.transform, new Vector3(0, 0.6f, 0));
            blade.transform.localScale = new Vector3(0.8f, 0.2f, 0.8f);
            Box<BoxCollider>(blade, Vector3.one);
            Mesh(blade, "GrassBlades");
            blade.AddComponent<Crop>().Tiers = new Crop.Tier[0];
            var grass = p.Grass.GetComponent<Block>();
            // Start and end colours are equal, so growth changes only the height of the grass, not
            // its colour.
            grass.Scaling = ScalingType.HeightOnly;
            grass.GrowSpeed = 1;
            grass.StartColor = new Color(0.3f, 0.7f, 0.2f);
            grass.EndColor = new Color(0.3f, 0.7f, 0.2f);

            p.Dirt = BlockPrefab("Dirt", true);
            p.Rock = BlockPrefab("Rock", false);
            p.Rock.AddComponent<RandomRotation>().Increment = 90;
            p.Water = BlockPrefab("Water", false);
            // Plowed dirt is tagged "PlowedDirt" and is itself not plowable. The Game and the Plow
            // tool both receive this prefab's Block.
            p.PlowedDirt = BlockPrefab("Plowed Dirt", false, "PlowedDirt");

            // Wheat overrides the defaults. Growth starts at 10 instead of 100, it can be
            // harvested from 50, and it drops back to 20 after harvest.
            p.Wheat = BlockPrefab("Wheat", false);
            var wheat = p.Wheat.GetComponent<Block>();
            wheat.BuyCost = 10;
            wheat.SellPrice = 50;
            wheat.GrowSpeed = 3;
            wheat.GrowStart = 10;
            wheat.HarvestPoint = 50;
            wheat.SizeAfterHarvest = 20;
            wheat.DroughtTolerance = Fenvatec.Farm.Components.Amount.VeryLow;
            wheat.ColorVariation = Fenvatec.Farm.Components.Amount.Low;
            wheat.StartColor = new Color(0.4f, 0.8f, 0.2f);
            wheat.EndColor = new Color(0.9f, 0.8f, 0.3f);
            wheat.DryColor = new Color(0.5f, 0.4f, 0.2f);
            var plant = Node("Plant", p.Wheat.transform, new Vector3(0, 0.75f, 0));
            Box<BoxCollider>(plant, new Vector3(0.6f, 0.5f, 0.6f));
            Mesh(plant, "Wheat");
            // The two tiers start at growth 1 and 50. Each tier has a child of the same name under
            // Plant, created just below.
            plant.AddComponent<Crop>().Tiers = new[]
            {
                new Crop.Tier { Growth = 1, Name = "Sprout" },
                new Crop.Tier { Growth = 50, Name = "Ripe" }
            };
            Mesh(Node("Sprout", plant.transform), "Sprout");
            Mesh(Node("Ripe", plant.transform), "Ripe");

            p.Fence = BlockPrefab("Fence", false);
            p.Fence.AddComponent<Fence>();
            p.Road = BlockPrefab("Road", false);

            // Trees are on the MAP layer but carry no Block, so Program's Tile finds the Tree
            // component and prints 'T'. The collider is centred one unit up, spanning 0 to 2 above
            // the pivot.
            p.Tree = Engine.MakePrefab(Node("Tree"));
            p.Tree.layer = LayerMask.NameToLayer("MAP");
            Box<BoxCollider>(p.Tree, new Vector3(0.8f, 2, 0.8f), new Vector3(0, 1, 0));
            // Mesh returns the renderer, so the colour is set on that renderer's own shared
            // material.
            Mesh(p.Tree, "Tree").sharedMaterial.color = new Color(0.2f, 0.5f, 0.2f);
            p.Tree.AddComponent<Fenvatec.Farm.Components.Tree>();
            p.Tree.AddComponent<RandomizeColor>();

            // The sprinkler has no collider and is not on the MAP layer. In the map printout its
            // 'S' therefore comes from the block's HasSprinkler flag, not from hitting the
            // sprinkler itself.
            p.Sprinkler = Engine.MakePrefab(Node("Sprinkler"));
            p.Sprinkler.AddComponent<Sprinkler>().Radius = 2;
            Projection(Node("Radius", p.Sprinkler.transform));
            Node("Water", p.Sprinkler.transform).AddComponent<ParticleSystem>();

            // The cow is on the MAP layer with a collider. The AudioSource is what Look reports
            // sounds from while it plays.
            p.Cow = Engine.MakePrefab(Node("Cow"));
            p.Cow.layer = LayerMask.NameToLayer("MAP");
            Box<BoxCollider>(p.Cow, new Vector3(0.6f, 0.8f, 0.6f), new Vector3(0, 0.4f, 0));
            Mesh(p.Cow, "Cow");
            p.Cow.AddComponent<NavMeshAgent>();
            p.Cow.AddComponent<Animator>();
            p.Cow.AddComponent<AudioSource>();
            var cow = p.Cow.AddComponent<Livestock>();
            cow.Name = "Cow";
            cow.BuyCost = 100;
            cow.MaxSellPrice = 300;
            cow.Hunger = 10;
            cow.speed = 1;
            cow.Sounds = new[] { Resources.Load<AudioClip>("Sounds/Click") };

            p.House = Engine.MakePrefab(Node("House"));
            p.House.tag = "House";
            // The house covers a 2x2 tile area. The 1.9-wide box centred at 0.5,0.5 spans roughly
            // -0.45 to 1.45 on x and z, tiles 0 and 1 from the pivot.
            Box<BoxCollider>(p.House, new Vector3(1.9f, 1.5f, 1.9f), new Vector3(0.5f, 0.95f, 0.5f));
            Mesh(p.House, "House");
            var body = p.House.AddComponent<Rigidbody>();
            // Kinematic, so physics does not move the house.
            body.isKinematic = true;
            var main = p.House.AddComponent<HouseMain>();
            var footprint = Node("Footprint", p.House.transform, new Vector3(0.5f, 0, 0.5f));
            Projection(footprint);
            main.houseFootprint = footprint.AddComponent<HouseFootprint>();
            for (int i = 0; i < 4; i++)
            {
                // i % 2 and i / 2 give offsets (0,0), (1,0), (0,1) and (1,1), one ground piece per
                // tile of the footprint. The House tag makes each piece print as 'H'.
                var ground = Node("Ground" + i, p.House.transform, new Vector3(i % 2, 0.05f, i / 2));
                ground.tag = "House";
                Box<BoxCollider>(ground, new Vector3(0.8f, 0.2f, 0.8f));
                main.houseGrounds.Add(ground.AddComponent<ChangeHouseGround>());
            }
            return p;
        }

        /// <summary>
        /// Tools are pictures in the left column at x 60 by default. Name and Description are keys
        /// such as "PlowDescription", and every tool shares the same click sound.
        /// </summary>
        static T Tool<T>(string name, float y, string description, Transform parent, float x = 60) where T : PaintBase
        {
            var tool = Picture(name, x, y, 80, 40, parent).gameObject.AddComponent<T>();
            tool.Name = name;
            tool.Description = description;
            tool.Sound = Resources.Load<AudioClip>("Sounds/Click");
            return tool;
        }

        // Scene 1: the farm.
        static void BuildMain()
        {
            var p = MakePrefabs();

            // The camera sits above the map centre, 19.5,19.5 for a 40-tile map, and looks
            // straight down. orthographicSize is 40/2 + 1 = 21 by integer division.
            var camera = Node("Main Camera", null, new Vector3((MapSize - 1) / 2f, 30, (MapSize - 1) / 2f));
            camera.tag = "MainCamera";
            camera.transform.rotation = Quaternion.Euler(90, 0, 0);
            camera.AddComponent<Camera>().orthographicSize = MapSize / 2 + 1;
            var cameraMovement = camera.AddComponent<CameraMovement>();
            // Camera movement is clamped to tile coordinates 0 through MapSize - 1 on both axes.
            cameraMovement.minXMove = 0;
            cameraMovement.maxXMove = MapSize - 1;
            cameraMovement.minZMove = 0;
            cameraMovement.maxZMove = MapSize - 1;

            EventSystemObject();
            var canvas = Ui("Canvas", 0, 0, 1280, 720).transform;

            // The Game receives the dirt and plowed-dirt blocks from the same prefabs the
            // generator and the Plow tool use.
            var game = Node("Game").AddComponent<Game>();
            game.StartingMoney = 1000;
            game.Speed = ClockSpeeds.Normal;
            game.RainFrequency = Fenvatec.Farm.Components.Amount.Low;
            game.PlowedDirt = p.PlowedDirt.GetComponent<Block>();
            game.Dirt = p.Dirt.GetComponent<Block>();
            game.Day = Node("Day", game.transform);
            game.Night = Node("Night", game.transform);
            game.Rain = Node("Rain", game.transform);

            // Raised 20 units above the ground. The house builder and the item save manager both
            // receive this node.
            var newMapObjects = Node("NewMapObjects", null, new Vector3(0, 20, 0));

            // The brush carries a projector, a footprint and a 0.9 x 1.5 x 0.9 collider. Its layer
            // mask limits it to the MAP layer.
            var brush = Node("Brush");
            Projection(brush);
            var footprint = brush.AddComponent<Footprint>();
            Box<BoxCollider>(brush, new Vector3(0.9f, 1.5f, 0.9f));
            var brushTool = brush.AddComponent<Brush>();
            brushTool.layer = LayerMask.GetMask("MAP");

            var mouse = Node("Mouse").AddComponent<Mouse>();
            mouse.brush = brushTool;
            mouse.footprint = footprint;

            // Toolbar on the left edge, beside the map.
            var toolbar = Ui("Toolbar", 60, 360, 120, 720, canvas).transform;
            // Toolbar entries step down by 45 from y 680. The Inspector is the brush's default
            // tool.
            var inspector = Tool<Inspector>("Inspector", 680, "InspectorDescription", toolbar);
            brushTool.Default = inspector;
            Tool<Select>("Select", 635, "SelectDescription", toolbar);
            var plow = Tool<Plow>("Plow", 590, "PlowDescription", toolbar);
            plow.cost = 5;
            plow.PlowedDirt = p.PlowedDirt.GetComponent<Block>();
            Tool<PlaceCrop>("PlaceCrop", 545, "PlaceCropDescription", toolbar).Crop = p.Wheat.GetComponent<Block>();
            Tool<Sell>("Sell", 500, "SellDescription", toolbar);
            Tool<Chop>("Chop", 455, "ChopDescription", toolbar).cost = 20;
            var sprinklerTool = Tool<PlaceSprinkler>("PlaceSprinkler", 410, "PlaceSprinklerDescription", toolbar);
            sprinklerTool.cost = 50;
            sprinklerTool.Object = p.Sprinkler.GetComponent<Sprinkler>();
            Tool<PlaceLivestock>("PlaceLivestock", 365, "PlaceLivestockDescription", toolbar).livestock = p.Cow.GetComponent<Livestock>();
            Tool<Demolish>("Demolish", 320, "DemolishDescription", toolbar).cost = 5;

            // Each tab is a panel at x 170, beside the toolbar. Its build tool shares a y with the
            // toolbar button that opens the tab, so the two line up in a row.
            var fenceTab = Ui("FenceTab", 170, 275, 100, 50, canvas).transform;
            var fence = Tool<BuildFenceSelection>("BuildFenceSelection", 275, "BuildFenceSelectionDescription", fenceTab, 170);
            fence.FencePrefab = p.Fence;
            fence.cost = 15;
            Tool<BuildFenceOpenTab>("BuildFenceOpenTab", 275, "BuildFenceOpenTabDescription", toolbar).FenceTab = fenceTab.gameObject;

            var roadTab = Ui("RoadTab", 170, 230, 100, 50, canvas).transform;
            var road = Tool<BuildRoad>("BuildRoad", 230, "BuildRoadDescription", roadTab, 170);
            road.roadPrefab = p.Road;
            road.cost = 10;
            Tool<BuildRoadTab>("BuildRoadTab", 230, "BuildRoadTabDescription", toolbar).roadTab = roadTab.gameObject;

            // Bounds of 40 x 8 x 40 decide the size of Look's map printout: 40 rows and 40
            // columns.
            var map = Node("Map");
            var generator = map.AddComponent<MapGenerator>();
            generator.canSave = true;
            generator.navMeshSurface = map.AddComponent<NavMeshSurface>();
            generator.Grass = p.Grass;
            generator.Dirt = p.Dirt;
            generator.Rock = p.Rock;
            generator.Water = p.Water;
            generator.Tree = p.Tree;
            generator.Bounds = new Vector3i(MapSize, 8, MapSize);
            generator.GroundHeight = 3;
            generator.DirtDensity = MapGenerator.Amount.Medium;
            generator.TreeDensity = MapGenerator.Amount.Low;
            generator.MountainDensity = MapGenerator.Amount.Medium;
            generator.TreeMinScale = 1;
            generator.TreeMaxScale = 1;

            var mapSave = Node("MapSave").AddComponent<MapSave>();
            // The prefabs listed here are the same ones the generator places, so saved map parts
            // can be matched back to them.
            mapSave.mapPartPrefList = new List<GameObject> { p.Grass, p.Dirt, p.Rock, p.Water, p.Tree };
            mapSave.mapParent = map.transform;

            // The button is made without a listener because its handler belongs to the BuildHouse
            // component, which is added to the button afterwards.
            var houseButton = Press("BuildHouse", 60, 180, 80, 40, "House", null, canvas);
            var buildHouse = houseButton.gameObject.AddComponent<BuildHouse>();
            buildHouse.housePrefab = p.House;
            buildHouse.newMapObjects = newMapObjects;
            buildHouse.layer = LayerMask.GetMask("MAP");
            houseButton.onClick.AddListener(buildHouse.SetHouseToMouse);

            var items = Node("ItemsSaveManager").AddComponent<ItemsSaveManager>();
            items.map = map;
            items.newMapObjects = newMapObjects;
            items.sprinkler = p.Sprinkler;
            items.cowPrefab = p.Cow;
            items.housePrefab = p.House;
            // The blocks listed here as buyable are those the tools and crops place, not the
            // generator's rocks, water or trees.
            items.blockToBuy = new List<GameObject> { p.PlowedDirt, p.Wheat, p.Fence, p.Road, p.Dirt };

            // Status displays along the top and the right edge.
            var clock = Ui("Clock", 1180, 690, 160, 40, canvas).AddComponent<ClockDisplay>();
            Label("Text", 1180, 690, 160, 40, "", clock.transform);
            var money = Ui("Money", 1180, 650, 160, 40, canvas).AddComponent<MoneyDisplay>();
            Label("Text", 1180, 650, 160, 40, "", money.transform);
            var weather = Picture("Weather", 1180, 600, 60, 60, canvas).gameObject.AddComponent<WeatherDisplay>();
            weather.Day = Art("Day");
            weather.Night = Art("Night");
            weather.DayRain = Art("DayRain");
            weather.NightRain = Art("NightRain");

            // Speed buttons are spaced 50 apart by the enum's integer value, starting from x 1080.
            foreach (var speed in new[] { ClockSpeeds.Normal, ClockSpeeds.Fast, ClockSpeeds.Hyper })
                Picture("Speed" + speed, 1080 + 50 * (int)speed, 550, 40, 40, canvas).gameObject.AddComponent<SpeedControlButton>().Rate = speed;

            var sky = Node("Sky").AddComponent<TimeOfDayController>();
            sky.dayAudio = Node("DayAudio", sky.transform);
            sky.dayAudio.AddComponent<AudioSource>();
            var dayTime = Node("DayTimeChanger").AddComponent<DayTimeChanger>();
            dayTime.changeTimeBttn = Press("ChangeTime", 1180, 500, 160, 40, "Game time", null, canvas);

            var alert = Ui("Alert", 640, 650, 500, 40, canvas).AddComponent<Alert>();
            Label("Text", 640, 650, 500, 40, "", alert.transform);

            var tooltip = Ui("Tooltip", 640, 60, 300, 100, canvas).AddComponent<Tooltip>();
            Label("Text", 640, 60, 300, 100, "", tooltip.transform);
            // The Origin sits 160 units to the left of the tooltip, in its local space.
            tooltip.Origin = Node("Origin", tooltip.transform, new Vector3(-160, 0, 0));

            var score = Ui("Score", 640, 360, 10, 10, canvas).AddComponent<ScoreFloat>();
            // Ui sets world position, so the score text starts at -100,-100, outside the 1280x720
            // canvas.
            score.Text = Label("ScoreText", -100, -100, 60, 30, "", score.transform);

            var cursor = Ui("Cursor", 0, 0, 32, 32, canvas).AddComponent<MouseCursor>();
            var icon = Picture("Icon", 0, 0, 32, 32, cursor.transform);
            // The cursor icon does not take raycasts, so it never blocks clicks on what lies under
            // the pointer.
            icon.raycastTarget = false;
            mouse.icon = icon.gameObject;

            var farmMenu = Ui("FarmUiManager", 0, 0, 1, 1, canvas).AddComponent<FarmUiManager>();
            // The farm menu panel starts at x 1400, beyond the canvas's 1280 width, matching
            // closedPos. openedPos at 1180 brings it onto the screen.
            farmMenu.farmMenuPanel = Picture("FarmMenu", 1400, 300, 200, 300, canvas).gameObject;
            Label("Text", 1400, 300, 200, 40, "Farm", farmMenu.farmMenuPanel.transform);
            farmMenu.openMenuFarmBttn = Press("FarmMenuButton", 1240, 450, 60, 40, null, null, canvas);
            farmMenu.openedImg = Art("MenuOpened");
            farmMenu.closedImg = Art("MenuClosed");
            farmMenu.closedPos = Node("ClosedPos", canvas, new Vector3(1400, 300, 0)).transform;
            farmMenu.openedPos = Node("OpenedPos", canvas, new Vector3(1180, 300, 0)).transform;

            // The core manager receives the item save manager, the map generator and the farm menu
            // built above.
            var core = Node("CoreManager").AddComponent<CoreManager>();
            core.saveManager = items;
            core.mapGenerator = generator;
            core.farmUiManager = farmMenu;

            // Thumbstick at the bottom right.
            var stick = Ui("MobileControls", 1180, 120, 120, 120, canvas);
            var controls = stick.AddComponent<MobileControls>();
            var stickBase = Picture("StickBase", 1180, 120, 60, 60, stick.transform);
            stickBase.gameObject.AddComponent<IsOverScript>();
            controls.ThumbStick = Picture("ThumbStick", 1180, 120, 40, 40, stick.transform).gameObject;
            // The thumbstick ignores raycasts, so touches pass to the stick base, which carries
            // the IsOverScript.
            controls.ThumbStick.GetComponent<Image>().raycastTarget = false;
            controls.MovementRange = 50;
            controls.Speed = 3;

            // The windmill sits at -2,-2, outside the 0..39 tile range, so the map printout never
            // shows it.
            Node("Windmill", null, new Vector3(-2, 4, -2)).AddComponent<Rotate>();
            Node("BlockManager").AddComponent<BlockManager>();
            Node("DllPathSolver").AddComponent<DllPathSolver>();

            // Languages.
            var languages = Node("LangManager");
            // The language manager is tagged "LanguageManager". Each flag button stores its
            // language name on a FlagSelectLanguage component.
            languages.tag = "LanguageManager";
            languages.AddComponent<LangManager>();
            Press("FlagEnglish", 1150, 400, 50, 30, null, null, canvas).gameObject.AddComponent<FlagSelectLanguage>().Language = "English";
            Press("FlagFrench", 1210, 400, 50, 30, null, null, canvas).gameObject.AddComponent<FlagSelectLanguage>().Language = "French";
            Label("FarmTitle", 640, 705, 300, 30, "", canvas).gameObject.AddComponent<TranslatedText>().param = "farm";
            var message = Picture("Message", 640, 400, 400, 120, canvas).gameObject.AddComponent<Message>();
            message._text = Label("Text", 640, 410, 380, 60, "", message.transform);
            // Built with "" so the Text child exists for Translated. The message panel is hidden
            // until Help calls ChangeMultiLanguageMessage.
            Translated(Press("Close", 640, 360, 100, 30, "", message.CloseButton, message.transform), "close");
            message.gameObject.SetActive(false);
            Press("Help", 1090, 400, 40, 30, "?", () => message.ChangeMultiLanguageMessage("welcome"), canvas);
            Label("Reset", 640, 20, 200, 30, "", canvas).gameObject.AddComponent<LocalTest>();

            // Addons input with the on-screen keyboard.
            var addonsManager = Node("AddonsManager").AddComponent<AddonsManager>();
            var input = Picture("AddonInput", 1160, 340, 200, 30, canvas).gameObject.AddComponent<InputFieldCaretPosition>();
            input.textComponent = Label("Text", 1160, 340, 200, 30, "", input.transform);
            addonsManager.addonInputs.Add(input);
            var keyboard = Picture("VirtualKeyboard", 1130, 250, 260, 100, canvas).gameObject;
            var opener = Node("KeyboardOpener").AddComponent<OpenVirtualKeyboard>();
            opener.VirtualKeyboardObject = keyboard;
            Press("OpenKeyboard", 1080, 300, 100, 30, "Keyboard", opener.OpenKeyboard, canvas);
            var listener = keyboard.AddComponent<ButtonListener>();
            listener.selectedText = Label("Selected", 1130, 210, 240, 20, "", canvas);
            // k places the keys 40 apart at x 1030, 1070, 1110 and 1150. Navigation is turned off,
            // which keeps key presses from moving UI selection.
            int k = 0;
            foreach (var key in new[] { "A", "B", "C", "D" })
            {
                var button = Press("Key" + key, 1030 + 40 * k++, 270, 35, 35, key, null, keyboard.transform);
                button.navigation = new Navigation { mode = Navigation.Mode.None };
                // Copied into a local per iteration, so each listener passes its own key's
                // GameObject to MyClick.
                var keyObject = button.gameObject;
                button.onClick.AddListener(() => listener.MyClick(keyObject));
            }
            var close = Press("CloseKeyboard", 1210, 230, 60, 30, "Close", opener.CloseKeyboard, keyboard.transform);
            close.navigation = new Navigation { mode = Navigation.Mode.None };
            // The keyboard is hidden after all its keys are built. The Keyboard and Close buttons
            // call the opener to show and hide it.
            keyboard.SetActive(false);

            // Video with its slider.
            var video = Node("Video").AddComponent<VideoManager>();
            // The VideoPlayer sits on the same object as its manager and loops. Look reports its
            // frame and whether it is playing.
            video.videoPlayer = video.gameObject.AddComponent<VideoPlayer>();
            video.videoPlayer.isLooping = true;
            Node("TouchInputController").AddComponent<TouchInputController>();
            var slider = Picture("VideoSlider", 150, 100, 240, 20, canvas).gameObject;
            slider.AddComponent<Slider>();
            slider.AddComponent<VideoSliderMng>();

            // Look reads the last ten shown lines from this Reporter.
            var reporter = Node("Reporter");
            reporter.AddComponent<Reporter>();
            reporter.AddComponent<ReporterGUI>();

            // The Return and Play buttons call LoadLevel's handlers, and their labels are
            // translated under "return" and "play".
            var levels = Node("LoadLevel").AddComponent<LoadLevel>();
            Translated(Press("Return", 1230, 20, 90, 30, "", levels.ReturnButton, canvas), "return");
            Translated(Press("Play", 1130, 20, 90, 30, "", levels.PlayButton, canvas), "play");
        }
    }
}
