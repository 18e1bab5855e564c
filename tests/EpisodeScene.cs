/*
 * Builds in code the objects an episode room scene holds, for the tests. These are the camera, the
 * click mark, the ground, the player, an NPC, a toggling decoration, a fade screen, the dialog and
 * hint displayers, the episode UI, three tappable interaction objects, and a Fungus flowchart
 * driven by the episode game manager. Build wires each component's fields as name–value pairs and
 * switches the main roots on last. Tests then add blocks through Block and Command before the
 * first frame runs. Note commands all share the scene's Ran list, so a test can see which blocks
 * ran and in what order. Tap plays the part of a touch, and PlayerReaches plays the part of the
 * player's collider meeting a balloon's trigger.
 */
using System.Collections.Generic;
using Example;
using Fungus;
using GARRETRA;
using GARRETRA.PAC;
using GARRETRA.Utility;
using Pathfinding;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Tests
{
    /// <summary>The host's part for an episode scene: its flowchart, the player, a mission object with its balloon, a door, the camera and the click mark.</summary>
    public class EpisodeScene
    {
        public const string Name = "Room A";
        /// <summary>
        /// The player and the interaction handler get masks made from these numbers by shifting.
        /// Ground 8 gives 1 &lt;&lt; 8 = 256, and interactable 9 gives 1 &lt;&lt; 9 = 512.
        /// </summary>
        public const int GroundLayer = 8, InteractableLayer = 9;

        public GameManager Game;
        public GameObject FlowchartObject;
        public PlayerController Player;
        public GameObject Mark;
        public CameraController Camera;
        public MissionObject Lamp;
        public TwoWayInteractionObject Gate;
        public Mission Mission;
        public Door Door;
        public MissionInfo SideMission;
        public MissionObject Cat;
        public NPCMoveController Jana;
        public Animator Window;
        public GameObject NormalWorld, DreamWorld, Box;
        public FadeScreenCanvas TopFade;
        public Text NarrationText, DialogText, DialogName, GridText, HintText;
        public Button NarrationSkip, DialogSkip, GridSkip, HintSkip;
        public Image DialogIcon;
        public UIGridDialog Grid;
        public GameObject HintPanel;
        public Button AutoOn, AutoOff;
        public Transform PopupHolder;
        public TrophyDisplayer Trophies;
        public UIEnsiklopedia Ensiklopedia;
        public UITitleScreenEpisode TitleCard;
        /// <summary>
        /// Holds the block names recorded by Note commands, in the order their blocks ran. Tests
        /// compare this list with the sequence they expect.
        /// </summary>
        public readonly List<string> Ran = new List<string>();

        /// <summary>A command of the test's own that notes its block ran, then continues.</summary>
        public class Note : Command
        {
            public List<string> Ran;
            /// <summary>
            /// Calls Continue right after recording so the block goes on to its next command. A
            /// Fungus command that never calls Continue leaves its block waiting there.
            /// </summary>
            public override void OnEnter() { Ran.Add(ParentBlock.BlockName); Continue(); }
        }

        /// <summary>
        /// Creates a named object, parented under parent when one is given. The position is set
        /// after parenting and is a world position, so x and y are where the object ends up
        /// whatever its parent's position.
        /// </summary>
        public static GameObject Obj(GameObject parent, string name, float x = 0, float y = 0)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent.transform, false);
            go.transform.position = new Vector3(x, y, 0);
            return go;
        }

        /// <summary>Builds the scene's objects (as the scene file holds them) with the scene loaded under its name; blocks are added before the first frame.</summary>
        public static EpisodeScene Build(bool reset = true)
        {
            // BuildOnLoad passes false here, because in that case the scene of this name is
            // already loading.
            if (reset) Engine.Reset(Name);
            var scene = new EpisodeScene();
            Host.EventSystem();

            var cameraGo = Host.Root("Main Camera");
            // The MainCamera tag is what lets UnityEngine.Camera.main, which Tap uses, find this
            // camera. The camera sits at z = -10, in front of scene objects placed at z = 0.
            cameraGo.tag = "MainCamera";
            cameraGo.transform.position = new Vector3(0, 0, -10);
            scene.Camera = Host.Add<CameraController>(cameraGo, "_camera", Host.Add<UnityEngine.Camera>(cameraGo));

            var markGo = Host.Root("Click Mark");
            scene.Mark = Obj(markGo, "Mark");
            // The mark starts hidden. Tests expect it to show at a tapped ground point and to hide
            // again when the player arrives.
            scene.Mark.SetActive(false);
            Host.Add<ClickMark>(markGo, "_mark", scene.Mark);

            var ground = Obj(null, "Ground");
            ground.layer = GroundLayer;
            // A 100 by 100 collider on the ground layer, centred on the origin, covers every
            // ground point the tests tap.
            Host.Add<BoxCollider2D>(ground).size = new Vector2(100, 100);

            var playerGo = Host.Root("Player");
            playerGo.tag = "Player";
            Host.Add<Rigidbody2D>(playerGo);
            Host.Add<BoxCollider2D>(playerGo);
            Host.Add<Seeker>(playerGo);
            var skeleton = Obj(playerGo, "Skeleton");
            Host.Add<Renderer>(skeleton);
            // The animation names idle, walk and talk are set on both the player and Jana. The
            // character test expects Jana back on idle after a one-off animation.
            scene.Player = Host.Add<PlayerController>(playerGo, "_characterSkeletonAnimation", Host.Add<SkeletonAnimation>(skeleton),
                "_groundMask", (LayerMask)(1 << GroundLayer), "_interactableObjectMask", (LayerMask)(1 << InteractableLayer),
                "_movementBound", new Rect(0.5f, 0.5f, 1f, 1f), "_cameraTarget", Obj(playerGo, "Camera Target").transform,
                "_idleAnimationName", "idle", "_walkAnimationName", "walk", "_talkAnimationName", "talk");
            // A separate interaction handler gets the same interactable mask as the player.
            var interaction = Host.Add<PlayerInteractionHandler>(Host.Root("Interaction"), "_interactableObjectMask", (LayerMask)(1 << InteractableLayer));

            var janaGo = Host.Root("Jana");
            // Jana and her skeleton stand at (2, -2), and her camera target is one unit higher at
            // (2, -1).
            janaGo.transform.position = new Vector3(2, -2, 0);
            Host.Add<Rigidbody2D>(janaGo);
            var janaSkeleton = Obj(janaGo, "Skeleton", 2, -2);
            Host.Add<Renderer>(janaSkeleton);
            scene.Jana = Host.Add<NPCMoveController>(janaGo, "_characterSkeletonAnimation", Host.Add<SkeletonAnimation>(janaSkeleton),
                "_cameraTarget", Obj(janaGo, "Camera Target", 2, -1).transform, "_idleAnimationName", "idle", "_walkAnimationName", "walk", "_talkAnimationName", "talk");
            // The skin manager is given Jana's move controller and a default skin named default;
            // the skin command test changes it to batik.
            Host.Add<SkinManager>(janaGo, "_spinController", scene.Jana, "_default", "default");

            var windowGo = Obj(null, "Window", -3f, 3f);
            // The tag, the interactable layer and the collider let a tap land on the window. The
            // decoration test then reads the Enable flag on its animator.
            windowGo.tag = "Decoration";
            windowGo.layer = InteractableLayer;
            Host.Add<BoxCollider2D>(windowGo);
            scene.Window = Host.Add<Animator>(windowGo);
            Host.Add<TwoStateAnimationDecorationObjectHandler>(windowGo, "_animator", scene.Window);

            scene.Box = Obj(null, "Box", -1f, -1f);
            scene.NormalWorld = Obj(null, "Normal World");
            scene.DreamWorld = Obj(null, "Dream World");
            // The normal world starts on and the dream world starts off. The dream command and the
            // dream skill switch between them.
            scene.DreamWorld.SetActive(false);

            var fadeGo = Host.Root("Fade");
            scene.TopFade = Host.Add<FadeScreenCanvas>(Obj(fadeGo, "Top"), "_fadeImage", Host.Add<UnityEngine.UI.Image>(Obj(fadeGo, "Top Image")));
            // The same top fade canvas is given as both the top and the bottom fade screen.
            Host.Add<FadeManager>(fadeGo, "_fadeScreenTop", scene.TopFade, "_fadeScreenBottom", scene.TopFade);

            var canvas = Host.Root("Canvas");
            var narration = Host.Child(canvas.transform, "Narrative Text Displayer");
            scene.NarrationText = Host.Text(narration.transform, "Text");
            scene.NarrationSkip = Host.Button(narration.transform, "Skip");
            Host.Add<NarrativeTextDisplayer>(narration, "_panel", Host.Add<Animator>(narration), "_textHolder", scene.NarrationText, "_skipButton", scene.NarrationSkip);
            var dialog = DialogBox(canvas, "Dialog Text Displayer", out scene.DialogText, out scene.DialogName, out scene.DialogSkip);
            // The dialog's icon image is read back from the displayer's _iconHolder field instead
            // of being built separately.
            scene.DialogIcon = Host.Get<Image>(dialog, "_iconHolder");
            var grid = Host.Child(canvas.transform, "Grid Dialog");
            var gridPanel = Host.Child(grid.transform, "Panel");
            // The grid dialog reuses DialogBox inside its panel, and its speaker text is
            // discarded. The same panel rect is passed as both _panel and _dialogPanel.
            DialogBox(gridPanel, "Grid Text Displayer", out scene.GridText, out _, out scene.GridSkip);
            scene.Grid = Host.Add<UIGridDialog>(grid, "_panel", gridPanel.GetComponent<RectTransform>(), "_dialogPanel", gridPanel.GetComponent<RectTransform>(),
                "_dialogText", scene.GridText.GetComponent<RectTransform>(), "_nameText", Host.Child(gridPanel.transform, "Name").GetComponent<RectTransform>(),
                "_curug", Host.Child(gridPanel.transform, "Curug").GetComponent<RectTransform>(), "_gridGizmos", Host.Child(grid.transform, "Gizmos"));
            var hint = Host.Child(canvas.transform, "Hint Text Displayer");
            scene.HintPanel = Host.Child(hint.transform, "Panel");
            scene.HintText = Host.Text(scene.HintPanel.transform, "Text");
            scene.HintSkip = Host.Button(scene.HintPanel.transform, "Skip");
            Host.Add<HintTextDisplayer>(hint, "_panel", scene.HintPanel, "_textHolder", scene.HintText, "_skipButton", scene.HintSkip);

            BuildEpisodeUI(scene, canvas);

            // Lamp, Cat and Gate stand at x = -6, -4 and 6. The camera tests expect x = 6 after
            // the camera targets the gate.
            scene.Lamp = InteractionObject<MissionObject>("Lamp", -6f);
            scene.Cat = InteractionObject<MissionObject>("Cat", -4f);
            scene.Gate = InteractionObject<TwoWayInteractionObject>("Gate", 6f);
            // The lamp is the only object of mission Light. Completing the lamp runs Lamp Clicked,
            // and the mission's success block is Lit. The mission test completes object 0 from
            // Lamp Clicked and expects Lit next.
            var lamp = new FakeableMissionObject { NotificationObject = scene.Lamp, OnCompletedBlock = "Lamp Clicked" };
            scene.Mission = new Mission { Id = "Light", ClickToDone = 1, MissionObjects = new[] { lamp }, SuccessBlockId = "Lit" };
            scene.SideMission = new MissionInfo { NotificationObject = scene.Cat, OnCompletedBlock = "Cat Clicked" };
            // The door starts locked, with hint block Locked and success block Go Out. The door
            // test expects the hint block first and the success block only after unlocking.
            scene.Door = new Door { DoorObject = scene.Gate, Lock = true, SuccessBlockId = "Go Out", HintBlockId = "Locked" };

            scene.FlowchartObject = Host.Root("Flowchart");
            var flowchart = Host.Add<Flowchart>(scene.FlowchartObject);
            // The camera may move between x = -20 and 20 and between heights 0 and 10. The zoom
            // settings stay at their defaults.
            var room = new RoomSetting { Zoom = new ZoomSetting(), Camera = new CameraSetting { CameraMoveBound = new RangeValueFloat(-20, 20), CameraHeightBound = new RangeValueFloat(0, 10) } };
            // The game manager starts at block Start and holds one main mission, one side mission
            // and one door, which the commands address by index 0. The single spawn location puts
            // a player coming from Room B at (5, -1) facing right. The BGM titled Pagi plays a
            // 60-second clip named pagi.
            scene.Game = Host.Add<GameManager>(Host.Root("Game Manager"), "_flowchart", flowchart, "_roomSetting", room, "_firstBlock", "Start",
                "_mainMissions", new[] { scene.Mission }, "_sideMissions", new[] { scene.SideMission }, "_doors", new[] { scene.Door },
                "_suspendPopupPrefab", MainMenuScene.ConfirmPrefab(), "_savedObjects", new[] { new SavedObject { Object = scene.Box } },
                "_playerSpawnLocations", new[] { new PlayerSpawnLocationData { PrevScene = "Room B", SpawnPosition = Obj(null, "From Room B", 5f, -1f).transform, LookAtRight = true } }, "_normalWorld", scene.NormalWorld, "_dreamWorld", scene.DreamWorld,
                "_bgms", new[] { new GameManager.BGM { Title = "Pagi", Audio = new GARRETRA.AudioDetail { Clip = AudioClip.Create("pagi", 60f), Volume = 1f } } });

            // These roots are switched on only here, after every field above is set, so their
            // components come up with their references in place. Objects made with Obj keep the
            // active state they were given.
            foreach (var root in new Component[] { canvas.transform, scene.Camera, markGo.transform, scene.Player, scene.Jana, interaction, fadeGo.transform, scene.Lamp, scene.Cat, scene.Gate, flowchart, scene.Game })
                root.gameObject.SetActive(true);
            return scene;
        }

        /// <summary>Builds the scene each time the episode's scene of that name loads, as the engine loads its objects; built adds its blocks.</summary>
        public static void BuildOnLoad(string name, System.Action<EpisodeScene> built)
        {
            // The handler stays subscribed, so every later load of a scene with this name builds a
            // fresh scene and passes it to built. Loads of scenes with other names are ignored.
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += (s, mode) => { if (s.name == name) built(Build(false)); };
        }

        /// <summary>The episode's own UI: the auto dialog toggle, the quiz and confirm popups, trophies, the encyclopedia and the title card.</summary>
        private static void BuildEpisodeUI(EpisodeScene scene, GameObject canvas)
        {
            // The boot scene's resources are added first, before any of the UI here is built.
            BootScene.AddResources();
            var ui = Host.Child(canvas.transform, "PAC UI");
            scene.AutoOn = Host.Button(ui.transform, "Auto On");
            scene.AutoOff = Host.Button(ui.transform, "Auto Off");
            scene.PopupHolder = Host.Child(ui.transform, "Popups").transform;
            // Auto On and Auto Off become the setting buttons. The Popups holder is given as the
            // quiz holder, and the confirm prefab is the same one the main menu uses.
            Host.Add<UIPACManager>(ui, "_settingBtn", scene.AutoOn, "_settingBtnOff", scene.AutoOff, "_pauseButton", Host.Button(ui.transform, "Pause"),
                "_quizHolder", scene.PopupHolder.GetComponent<RectTransform>(), "_quizPanelPrefab", QuizPrefab(), "_UIConfirmPrefab", MainMenuScene.ConfirmPrefab(),
                "_toRightGroupPanel", Host.Add<CanvasGroup>(Host.Child(ui.transform, "Right Panel")));

            var trophies = Host.Child(canvas.transform, "Trophy Displayer");
            Host.Add<PopupAnimator>(trophies, "_anim", Host.Add<Animator>(trophies));
            // The particle lists are empty and the confetti SFX is a default AudioDetail. Each
            // trophy kind gets its own child with a title, which tests read at the path Mini
            // Game/Title.
            scene.Trophies = Host.Add<TrophyDisplayer>(trophies, "_closePanelButton", Host.Button(trophies.transform, "Close"),
                "_burst1Particles", new ParticleSystem[0], "_burst2Particles", new ParticleSystem[0], "_confettiSFX", new AudioDetail(),
                "_getBookTrophy", TrophyText(trophies, "Book"), "_getMiniGameTrophy", TrophyText(trophies, "Mini Game"),
                "_getQuizTrophy", TrophyText(trophies, "Quiz"), "_getTriviaTrophy", TrophyText(trophies, "Trivia"), "_toyBoxTrophy", Host.Child(trophies.transform, "Toy Box"));

            var ensiklopedia = Host.Child(canvas.transform, "Ensiklopedia");
            Host.Add<PopupAnimator>(ensiklopedia, "_anim", Host.Add<Animator>(ensiklopedia));
            var character = Host.Child(ensiklopedia.transform, "Character");
            var kartu = Host.Child(ensiklopedia.transform, "Kartu Kebaikan");
            var trivium = Host.Child(ensiklopedia.transform, "Trivium");
            var islamic = Host.Child(ensiklopedia.transform, "Islamic");
            // Each encyclopedia page is a child with Name and Explanation texts and an icon. The
            // Islamic page has a scroll view instead of an icon, and its content is the page's
            // Content child.
            scene.Ensiklopedia = Host.Add<UIEnsiklopedia>(ensiklopedia,
                "_character", Host.Add<UINewCharacter>(character, "_name", Host.Text(character.transform, "Name"), "_explanation", Host.Text(character.transform, "Explanation"), "_iconHolder", Host.Child(character.transform, "Icon").GetComponent<RectTransform>()),
                "_kartuKebaikan", Host.Add<UINewKartuKebaikan>(kartu, "_name", Host.Text(kartu.transform, "Name"), "_explanation", Host.Text(kartu.transform, "Explanation"), "_icon", Host.Add<Image>(Host.Child(kartu.transform, "Icon"))),
                "_trivium", Host.Add<UINewTrivium>(trivium, "_name", Host.Text(trivium.transform, "Name"), "_explanation", Host.Text(trivium.transform, "Explanation"), "_icon", Host.Add<Image>(Host.Child(trivium.transform, "Icon"))),
                "_islamicEncyclopedia", Host.Add<UIIslamicEncyclopedia>(islamic, "_name", Host.Text(islamic.transform, "Name"), "_explanation", Host.Text(islamic.transform, "Explanation"), "_scroll", Host.Add<ScrollRect>(islamic, "m_Content", Host.Child(islamic.transform, "Content").GetComponent<RectTransform>())),
                "_closePanelButton", Host.Button(ensiklopedia.transform, "Close"), "_splashHijau", Host.Add<ParticleSystem>(Host.Child(ensiklopedia.transform, "Splash")), "_openSFX", new AudioDetail());

            var title = Host.Child(canvas.transform, "Title Screen");
            // The title card has its own fade screen, separate from the top fade.
            scene.TitleCard = Host.Add<UITitleScreenEpisode>(title, "_panel", Host.Child(title.transform, "Panel"),
                "_fadeScreen", Host.Add<FadeScreenCanvas>(Host.Child(title.transform, "Fade"), "_fadeImage", Host.Add<Image>(Host.Child(title.transform, "Fade Image"))),
                "_backgroundHolder", Host.Add<Image>(Host.Child(title.transform, "Background")), "_episodeTitleText", Host.Text(title.transform, "Title"));
        }

        private static UITextGetTrophy TrophyText(GameObject parent, string name)
        {
            // The trophy text goes on a named child with a Title text under it, which gives the
            // path the mini-game trophy test reads.
            var go = Host.Child(parent.transform, name);
            return Host.Add<UITextGetTrophy>(go, "_title", Host.Text(go.transform, "Title"));
        }

        private static GameObject QuizPrefab()
        {
            var quiz = Host.Prefab("Quiz Panel");
            Host.Add<AnimationEventBroadcaster>(quiz);
            // Four answer buttons each get a child named Text, which matches the Answer i/Text
            // paths the quiz test reads.
            var answers = new Button[4];
            for (int i = 0; i < answers.Length; i++)
            {
                answers[i] = Host.Button(quiz.transform, "Answer " + i);
                Host.Text(answers[i].transform, "Text");
            }
            Host.Add<UIQuiz>(quiz, "_panel", Host.Add<PopupAnimator>(quiz, "_anim", Host.Add<Animator>(quiz)), "_question", Host.Text(quiz.transform, "Question"),
                "_answerBtns", answers, "_normalAnswerEffect", new Sprite { name = "normal" }, "_correctAnswerEffect", new Sprite { name = "correct" }, "_wrongAnswerEffect", new Sprite { name = "wrong" });
            return quiz;
        }

        private static DialogTextDisplayer DialogBox(GameObject parent, string name, out Text text, out Text speaker, out Button skip)
        {
            // The text, speaker and skip controls are handed back through the out parameters so
            // the scene can keep them. The icon and the anonymous sprite stay inside the
            // displayer.
            var box = Host.Child(parent.transform, name);
            text = Host.Text(box.transform, "Text");
            speaker = Host.Text(box.transform, "Name");
            skip = Host.Button(box.transform, "Skip");
            return Host.Add<DialogTextDisplayer>(box, "_panel", Host.Add<PopupAnimator>(box, "_anim", Host.Add<Animator>(box)), "_textHolder", text,
                "_nameHolder", speaker, "_iconHolder", Host.Add<Image>(Host.Child(box.transform, "Icon")), "_skipButton", skip, "_anonymousIcon", new Sprite { name = "anonymous" });
        }

        /// <summary>An object with a balloon the player taps, the place the player walks to, and the balloon's trigger that meets the player there.</summary>
        private static T InteractionObject<T>(string name, float x) where T : TwoWayInteractionObject
        {
            // The object stands at (x, 0), and its balloon sits one unit up at (x, 1). The balloon
            // is tagged, on the interactable layer and has a collider, so a tap can hit it. The
            // player detector sits at (x, 0) and the walk target one unit right at (x + 1, 0). The
            // camera trigger has no coordinates given, so it sits at the world origin.
            var go = Host.Root(name);
            go.transform.position = new Vector3(x, 0, 0);
            var balloon = Obj(go, "Balloon", x, 1f);
            balloon.tag = "Balloon Popup";
            balloon.layer = InteractableLayer;
            Host.Add<BoxCollider2D>(balloon);
            Host.Add<PlayerCollideDetector>(Obj(balloon, "Detector", x, 0f));
            return Host.Add<T>(go, "_targetWalk", Obj(go, "Walk Target", x + 1f, 0f).transform, "_cameraTrigger", Obj(go, "Camera Trigger").transform);
        }

        /// <summary>Adds a block of the given commands (components on the flowchart's object, as Fungus keeps them).</summary>
        public void Block(string name, params Command[] commands)
        {
            // Fungus keeps blocks and commands as components on the flowchart's object, so the
            // block is added there with its name and a copy of the command array as its list. An
            // empty array makes a block that does nothing, like Lit in the save test.
            Host.Add<Block>(FlowchartObject, "BlockName", name, "commandList", new List<Command>(commands));
        }

        /// <summary>
        /// Every command is added to the same flowchart object, with its fields given as name–value
        /// pairs.
        /// </summary>
        public T Command<T>(params object[] fields) where T : Command { return Host.Add<T>(FlowchartObject, fields); }

        /// <summary>
        /// Each Note is given the scene's shared Ran list, so all notes record into one list.
        /// </summary>
        public Note Noted() { return Command<Note>("Ran", Ran); }

        /// <summary>A tap at a world point: pressed on one frame, let go on the next.</summary>
        public void Tap(Vector3 world) { Host.Click(UnityEngine.Camera.main, world); }

        /// <summary>The physics part: the player's collider enters the balloon's trigger.</summary>
        public void PlayerReaches(TwoWayInteractionObject target)
        {
            // Uses the detector on the target's Detector child under its balloon and passes the
            // player as the collider that enters it.
            Host.Trigger(target.GetComponentInChildren<PlayerCollideDetector>(), Player);
        }
    }
}
