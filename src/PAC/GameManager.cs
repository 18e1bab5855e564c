using System;
using System.Collections.Generic;
using System.Linq;
using com.kleberswf.lib.core;
using Fungus;
using GARRETRA.Data;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GARRETRA.PAC
{
    /// <summary>
    /// Runs an episode scene: loads the saved state of its objects, runs its flowchart from the
    /// saved or first block and routes the clicks on mission objects and doors.
    /// </summary>
    public class GameManager : Singleton<GameManager>
    {
        /// <summary>
        /// A piece of music the flowchart plays by title.
        /// </summary>
        [Serializable]
        public class BGM
        {
            public string Title;
            public AudioDetail Audio;
        }

        [SerializeField] private Flowchart _flowchart;
        [SerializeField] private RoomSetting _roomSetting;
        [SerializeField, BlockName] private string _firstBlock = string.Empty;
        [SerializeField] private Mission[] _mainMissions = new Mission[0];
        [SerializeField] private MissionInfo[] _sideMissions = new MissionInfo[0];
        [SerializeField] private Door[] _doors = new Door[0];
        [SerializeField] private SavedObject[] _savedObjects = new SavedObject[0];
        [SerializeField] private PlayerSpawnLocationData[] _playerSpawnLocations = new PlayerSpawnLocationData[0];
        [SerializeField] private GameObject _normalWorld;
        [SerializeField] private GameObject _dreamWorld;
        [SerializeField] private BGM[] _bgms = new BGM[0];
        [SerializeField] private UIConfirm _suspendPopupPrefab;

        private readonly Queue<Command> _commandQueue = new Queue<Command>();
        private readonly List<string> _blocksOnStart = new List<string>();
        private bool _started;

        public Flowchart Flowchart { get { return _flowchart; } }
        public ZoomSetting ZoomSetting { get { return _roomSetting.Zoom; } }
        public CameraSetting CameraSetting { get { return _roomSetting.Camera; } }
        public SavedObject[] SavedObjects { get { return _savedObjects; } }

        /// <summary>
        /// Narrations that came while a text box was open, run in turn as it closes.
        /// </summary>
        public Queue<Command> CommandQueue { get { return _commandQueue; } }

        /// <summary>
        /// Whether the narration box or a dialog box is showing.
        /// </summary>
        public bool IsTextDisplayerOpen
        {
            get { return NarrativeTextDisplayer.Instance.IsOpen || FindObjectsOfType<DialogTextDisplayer>().Any(d => d.IsOpen); }
        }

        /// <summary>
        /// Set when the episode is left for a mini-game or a comic.
        /// </summary>
        public bool Exit { get; set; }

        private static string SceneName { get { return SceneManager.GetActiveScene().name; } }

        private void Start()
        {
            string previousScene = GameData.Instance.TempProgress.LastSceneLoaded;
            GameData.Instance.TempProgress.LastSceneLoaded = SceneName;
            RecordEpisodeBeingPlayed();
            UIPACManager.Instance.SetPuaseButton(Pause);
            if (GameData.Instance.LastSceneType == SceneType.MiniGame)
                ShowMiniGameTrophy();
            GameData.Instance.CurrentSceneType = SceneType.PointAndClick;
            GameData.Instance.LastSceneType = SceneType.PointAndClick;
            UIGeneral.Instance.Reminder.CanOpenReminder = true;

            foreach (var interactionObject in AttachObjects())
                interactionObject.OnObjectClicked += OnObjectClicked;

            // A scene played for the first time (or since the episode was started again) keeps
            // the state it is built with; after that it loads what was saved.
            if (PlayerPrefs.GetInt(PlayerPrefsKey.HasResetState(SceneName), 0) == 0)
            {
                ShowTitle();
                Save(false);
                PlayerPrefs.SetInt(PlayerPrefsKey.HasResetState(SceneName), 1);
                PlayerPrefs.Save();
            }
            foreach (var prefable in Prefables())
                prefable.Load();
            SpawnPlayer(previousScene);

            LoadWorldMode();
            LoadCamera();
            LoadBGM();

            _started = true;
            string block = PlayerPrefs.GetString(PlayerPrefsKey.CurrentBlock(SceneName), string.Empty);
            ExecuteBlock(string.IsNullOrEmpty(block) ? _firstBlock : block);
            foreach (var onStart in _blocksOnStart)
                ExecuteBlock(onStart);
            _blocksOnStart.Clear();
        }

        /// <summary>
        /// Coming in from another scene of the episode, the player appears where that scene's
        /// door leads, facing the way set for it.
        /// </summary>
        private void SpawnPlayer(string previousScene)
        {
            PlayerSpawnLocationData spawn = Array.Find(_playerSpawnLocations, s => s.PrevScene == previousScene);
            if (spawn == null || previousScene == SceneName || PlayerController.Instance == null)
                return;
            PlayerController.Instance.SetPosition(spawn.SpawnPosition.position);
            PlayerController.Instance.LookAt(spawn.LookAtRight);
        }

        /// <summary>
        /// Back from one of the episode's mini-games: stars beyond those it had are its trophy.
        /// </summary>
        private void ShowMiniGameTrophy()
        {
            MiniGameData miniGame = GameData.Instance.CurrentMiniGame;
            PlayerProgress.EpisodeProgress progress = GameData.Instance.TempProgress.EpisodeProgress;
            if (miniGame == null || progress == null)
                return;
            PlayerProgress.MiniGameProgress miniGameProgress = Array.Find(progress.MiniGames, m => m.MongoId == miniGame.MongoId);
            if (miniGameProgress == null || miniGameProgress.EpisodeStar >= GameData.Instance.LastMiniGameStar)
                return;
            AddEpisodeTrophies(GameData.Instance.LastMiniGameStar - miniGameProgress.EpisodeStar);
            miniGameProgress.EpisodeStar = GameData.Instance.LastMiniGameStar;
            TrophyDisplayer.Instance.ShowMiniGameTrophy(miniGame.Title);
        }

        /// <summary>
        /// The episode's title card, when its first scene starts afresh.
        /// </summary>
        private void ShowTitle()
        {
            EpisodeData episode = GameData.Instance.TempProgress.EpisodeData;
            if (episode == null || episode.SceneNames.Length == 0 || episode.SceneNames[0] != SceneName)
                return;
            ArcData arc = GameData.Instance.TempProgress.ArcData;
            UITitleScreenEpisode.Instance.Show(arc != null ? Resources.Load<Sprite>(ResourcePaths.ArcTitleScreenPath(arc.Id)) : null, episode);
        }

        /// <summary>
        /// Forgets the progress kept in the episode's scenes, so the next start begins at the
        /// first block with every object as the scene holds it.
        /// </summary>
        public static void ResetTemporaryProgressInEpisode(EpisodeData episode)
        {
            foreach (string sceneName in episode.SceneNames)
            {
                PlayerPrefs.DeleteKey(PlayerPrefsKey.HasResetState(sceneName));
                PlayerPrefs.DeleteKey(PlayerPrefsKey.CurrentBlock(sceneName));
                PlayerPrefs.DeleteKey(PlayerPrefsKey.CameraOrthographicSize(sceneName));
                PlayerPrefs.DeleteKey(PlayerPrefsKey.CameraTarget(sceneName));
            }
            PlayerPrefs.DeleteKey(PlayerPrefsKey.NormalMode());
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Every object whose state is kept: the missions, doors and saved objects, and the
        /// characters, skins and decorations of the scene.
        /// </summary>
        private IEnumerable<IPlayerPrefable> Prefables()
        {
            return _mainMissions.Cast<IPlayerPrefable>().Concat(_sideMissions).Concat(_doors).Concat(_savedObjects)
                .Concat(FindObjectsOfType<MonoBehaviour>().OfType<IPlayerPrefable>().Where(p => !(p is TwoWayInteractionObject)));
        }

        /// <summary>
        /// An object not yet attached to anything runs the first mission, side mission or door it
        /// stands for.
        /// </summary>
        private HashSet<TwoWayInteractionObject> AttachObjects()
        {
            var objects = new HashSet<TwoWayInteractionObject>();
            foreach (var mission in _mainMissions)
                for (int i = 0; i < mission.MissionObjects.Length; i++)
                    if (objects.Add(mission.MissionObjects[i].NotificationObject))
                        SetMainMissionObjectOnClickedAction(mission.Id, i, true);
            for (int i = 0; i < _sideMissions.Length; i++)
                if (objects.Add(_sideMissions[i].NotificationObject))
                    Attach(_sideMissions[i].NotificationObject, TwoWayInteractionObject.ActionType.SideMission, i, true);
            for (int i = 0; i < _doors.Length; i++)
                if (objects.Add(_doors[i].DoorObject))
                    Attach(_doors[i].DoorObject, TwoWayInteractionObject.ActionType.Door, i, true);
            return objects;
        }

        private static void Attach(TwoWayInteractionObject interactionObject, TwoWayInteractionObject.ActionType type, int index, bool onlyUnattached)
        {
            if (onlyUnattached && interactionObject.AttachedActionType != TwoWayInteractionObject.ActionType.None)
                return;
            interactionObject.AttachedActionType = type;
            interactionObject.CurrentIndex = index;
        }

        private void OnObjectClicked(TwoWayInteractionObject interactionObject)
        {
            int index = interactionObject.CurrentIndex;
            switch (interactionObject.AttachedActionType)
            {
                case TwoWayInteractionObject.ActionType.MainMission:
                    Mission mission = FindMission(((MissionObject)interactionObject).CurrentMissionId);
                    ExecuteBlock(mission.MissionObjects[index].OnCompletedBlock);
                    break;
                case TwoWayInteractionObject.ActionType.SideMission:
                    ExecuteBlock(_sideMissions[index].OnCompletedBlock);
                    break;
                case TwoWayInteractionObject.ActionType.Door:
                    ExecuteBlock(_doors[index].Lock ? _doors[index].HintBlockId : _doors[index].SuccessBlockId);
                    break;
            }
        }

        private Mission FindMission(string missionId)
        {
            return Array.Find(_mainMissions, m => m.Id == missionId);
        }

        /// <summary>
        /// Runs the block unless it is none ("&lt;None&gt;" in the editor, or empty).
        /// </summary>
        private void ExecuteBlock(string block)
        {
            if (string.IsNullOrEmpty(block) || block == "<None>")
                return;
            _flowchart.ExecuteBlock(block);
        }

        /// <summary>
        /// Runs the block once the scene's state is loaded, or now when it already is.
        /// </summary>
        public void ExecuteBlockOnStart(string block)
        {
            if (_started)
                ExecuteBlock(block);
            else
                _blocksOnStart.Add(block);
        }

        /// <summary>
        /// Goes on at the block now, and resumes there when the scene starts again.
        /// </summary>
        public void SetCurrentBlock(string block)
        {
            SetCurrentBlock(block, true);
        }

        /// <summary>
        /// The block the scene resumes at when it starts again; executeNow also runs it.
        /// </summary>
        public void SetCurrentBlock(string block, bool executeNow)
        {
            GameData.Instance.TempProgress.RecordCurrentBlockData(SceneName, block);
            if (executeNow)
                ExecuteBlock(block);
        }

        public void Save(bool directSave)
        {
            foreach (var prefable in Prefables())
                prefable.Save(false);
            if (directSave)
                PlayerPrefs.Save();
        }

        /// <summary>
        /// Pauses the episode under a popup; closing it resumes the episode and calls onConfirm.
        /// </summary>
        public void ShowSuspendPopup(UnityEngine.Events.UnityAction onConfirm)
        {
            UIConfirm popup = Instantiate(_suspendPopupPrefab);
            popup.Init();
            popup.SetYesButtonAction(popup.Close);
            popup.OnClosed = () =>
            {
                Time.timeScale = 1f;
                if (onConfirm != null)
                    onConfirm();
            };
            Time.timeScale = 0f;
            popup.Open("Permainan dijeda");
        }

        public void StageSavedObject(int index)
        {
            _savedObjects[index].Save(true);
        }

        /// <summary>
        /// The episode is done; the first time, its book trophy is earned and shown.
        /// </summary>
        public void SetEpisodeComplete()
        {
            TemporaryProgress progress = GameData.Instance.TempProgress;
            progress.HasCompletedEpisode = true;
            // A done episode is not resumed from the menu's play button.
            PlayerPrefs.DeleteKey(PlayerPrefsKey.InProgress);
            PlayerPrefs.DeleteKey(PlayerPrefsKey.LastSceneLoaded);
            UnlockNextEpisode(progress);
            if (progress.EpisodeProgress == null || progress.EpisodeProgress.BookTrophyCompleted)
                return;
            progress.EpisodeProgress.BookTrophyCompleted = true;
            AddEpisodeTrophies(1);
            TrophyDisplayer.Instance.ShowTrophyBook(progress.EpisodeData.Title);
        }

        /// <summary>
        /// The keys the main menu reads when the child comes back: the episode being played, and
        /// the scene the play button resumes it at.
        /// </summary>
        private static void RecordEpisodeBeingPlayed()
        {
            EpisodeData episode = GameData.Instance.TempProgress.EpisodeData;
            if (episode == null)
                return;
            PlayerPrefs.SetString(PlayerPrefsKey.EpisodeBeingPlayedId(), episode.EpisodeId);
            PlayerPrefs.SetInt(PlayerPrefsKey.InProgress, 1);
            PlayerPrefs.SetString(PlayerPrefsKey.LastSceneLoaded, SceneName);
        }

        /// <summary>
        /// Trophies earned since the menu last showed them; the menu animates the episode's stars
        /// by this many.
        /// </summary>
        private static void AddEpisodeTrophies(int count)
        {
            PlayerPrefs.SetInt(PlayerPrefsKey.EpisodeBeingPlayedTrophy(), PlayerPrefs.GetInt(PlayerPrefsKey.EpisodeBeingPlayedTrophy()) + count);
        }

        /// <summary>
        /// The arc's next episode opens when this one is done; the menu shows it as new.
        /// </summary>
        private static void UnlockNextEpisode(TemporaryProgress progress)
        {
            if (progress.ArcData == null || progress.ArcProgress == null)
                return;
            int index = progress.ArcData.Episodes.IndexOf(progress.EpisodeData);
            if (index < 0 || index + 1 >= progress.ArcData.Episodes.Count)
                return;
            EpisodeData next = progress.ArcData.Episodes[index + 1];
            PlayerProgress.EpisodeProgress nextProgress = progress.ArcProgress.GetEpisodeProgress(next.EpisodeId);
            if (nextProgress == null || !nextProgress.IsLock)
                return;
            nextProgress.Unlock();
            PlayerPrefs.SetString(PlayerPrefsKey.EpisodeBeingPlayedNewEpisode(), next.EpisodeId);
        }

        /// <summary>
        /// The pause button asks whether to go back to the menu; leaving saves the scene's state,
        /// and the play button resumes it.
        /// </summary>
        private void Pause()
        {
            UIExit exit = UIGeneral.Instance.Exit;
            exit.InitView("Kembali ke menu?", string.Empty);
            exit.SetCancelExitBtnAction(() =>
            {
                Time.timeScale = 1f;
                exit.Close();
            });
            exit.SetConfirmExitBtnAction(() =>
            {
                Time.timeScale = 1f;
                Save(true);
                exit.Close();
                UIGeneral.Instance.Loading.LoadScene("MainMenu");
            });
            Time.timeScale = 0f;
            exit.Open();
        }

        /// <summary>
        /// A kartu kebaikan the child has just earned: it is unlocked and shown in the
        /// encyclopedia with its explanation.
        /// </summary>
        public void CollectKartuKebaikan(KartuKebaikanData kartuKebaikan, Sprite icon)
        {
            PlayerPrefs.SetInt(PlayerPrefsKey.KartuKebaikanLock(kartuKebaikan.Id), 0);
            TextAsset explanation = Resources.Load<TextAsset>(ResourcePaths.KartuKebaikanExplanationPath(kartuKebaikan.Id));
            UIEnsiklopedia.Instance.ShowKartuKebaikanEnsiklopedia(kartuKebaikan.Name, explanation != null ? explanation.text : string.Empty, icon);
        }

        /// <summary>
        /// The mission becomes the one played now: its start block runs.
        /// </summary>
        public void SetCurrentMission(string missionId)
        {
            ExecuteBlock(FindMission(missionId).OnStartBlock);
        }

        public void SetActiveMainMission(string missionId, int missionObjectIndex, bool active)
        {
            FindMission(missionId).MissionObjects[missionObjectIndex].NotificationObject.Active = active;
        }

        /// <summary>
        /// Completes one object of the mission; the mission's success block runs once all its
        /// real objects are complete.
        /// </summary>
        public void SetCompleteMainMission(string missionId, int missionObjectIndex)
        {
            Mission mission = FindMission(missionId);
            Complete(mission.MissionObjects[missionObjectIndex]);
            if (mission.IsComplete)
                ExecuteBlock(mission.SuccessBlockId);
        }

        public void SetActiveSideMission(int index, bool active)
        {
            _sideMissions[index].NotificationObject.Active = active;
        }

        public void SetCompleteSideMission(int index)
        {
            Complete(_sideMissions[index]);
        }

        private static void Complete(MissionInfo missionInfo)
        {
            missionInfo.Complete = true;
            missionInfo.NotificationObject.SetComplete();
        }

        public void SetActiveDoor(int index, bool active)
        {
            _doors[index].DoorObject.Active = active;
        }

        public void SetLockDoor(int index, bool lockState)
        {
            _doors[index].Lock = lockState;
        }

        public void SetMainMissionObjectOnClickedAction(string missionId, int missionObjectIndex)
        {
            SetMainMissionObjectOnClickedAction(missionId, missionObjectIndex, false);
        }

        private void SetMainMissionObjectOnClickedAction(string missionId, int missionObjectIndex, bool onlyUnattached)
        {
            MissionObject missionObject = FindMission(missionId).MissionObjects[missionObjectIndex].NotificationObject;
            if (onlyUnattached && missionObject.AttachedActionType != TwoWayInteractionObject.ActionType.None)
                return;
            missionObject.CurrentMissionId = missionId;
            Attach(missionObject, TwoWayInteractionObject.ActionType.MainMission, missionObjectIndex, false);
        }

        public void SetSideMissionObjectOnClickedAction(int index)
        {
            Attach(_sideMissions[index].NotificationObject, TwoWayInteractionObject.ActionType.SideMission, index, false);
        }

        public void SetDoorObjectOnClickedAction(int index)
        {
            Attach(_doors[index].DoorObject, TwoWayInteractionObject.ActionType.Door, index, false);
        }

        /// <summary>
        /// Lets the player walk and tap objects, or stops both while the story runs.
        /// </summary>
        public void SetEnablePlayerAction(bool status)
        {
            if (PlayerController.Instance != null)
                PlayerController.Instance.SetEnableMove(status);
            PlayerInteractionHandler.Instance.enabled = status;
        }

        /// <summary>
        /// Switches between the normal world and the dream world.
        /// </summary>
        public void ChangeWorldMode()
        {
            SetWorldMode(!_normalWorld.activeSelf);
        }

        private void SetWorldMode(bool normal)
        {
            _normalWorld.SetActive(normal);
            _dreamWorld.SetActive(!normal);
            PlayerPrefs.SetInt(PlayerPrefsKey.NormalMode(), normal ? 1 : 0);
        }

        private void LoadWorldMode()
        {
            if (_normalWorld != null && _dreamWorld != null)
                SetWorldMode(PlayerPrefs.GetInt(PlayerPrefsKey.NormalMode(), _normalWorld.activeSelf ? 1 : 0) == 1);
        }

        public void PlayBGM(string title)
        {
            BGM bgm = Array.Find(_bgms, b => b.Title == title);
            if (bgm == null)
            {
                Debug.LogWarningFormat("BGM {0} is not found", title);
                return;
            }
            GameData.Instance.TempProgress.BGMData.Title = title;
            GameData.Instance.TempProgress.BGMData.Volume = bgm.Audio.Volume;
            AudioManager.Instance.PlayBGM(bgm.Audio);
        }

        /// <summary>
        /// Coming back to the episode, its music plays again at the volume it was left at.
        /// </summary>
        private void LoadBGM()
        {
            BGMData data = GameData.Instance.TempProgress.BGMData;
            if (string.IsNullOrEmpty(data.Title))
                return;
            float volume = data.Volume;
            PlayBGM(data.Title);
            AudioManager.Instance.FadeBGM(volume, 0f, null);
            data.Volume = volume;
        }

        /// <summary>
        /// The camera follows what it followed when the scene was left, at the size it had.
        /// </summary>
        private void LoadCamera()
        {
            if (!PlayerPrefs.HasKey(PlayerPrefsKey.CameraTarget(SceneName)))
                return;
            CameraController camera = CameraController.Instance;
            camera.Camera.orthographicSize = PlayerPrefs.GetFloat(PlayerPrefsKey.CameraOrthographicSize(SceneName), camera.Camera.orthographicSize);
            GameObject target = GameObject.Find(PlayerPrefs.GetString(PlayerPrefsKey.CameraTarget(SceneName)));
            if (target == null)
                return;
            SpineCharacterController character = target.GetComponent<SpineCharacterController>();
            camera.SetTarget(character != null ? character.CameraTarget : target.transform);
        }
    }
}
