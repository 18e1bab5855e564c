/*
 * Runs a timed cooking round. OnStart loads a level configuration; after the countdown, the round
 * builds one hidden template per ingredient type, fills the goal panel with randomly chosen
 * ingredients and quantities, and lays out one selectable option per type across the option
 * panels. CheckFoodIngredientValidity applies each dropped ingredient to the matching goal, and
 * Success counts a finished goal and adds score. Update watches that count to either deal the next
 * set or end the round. The round also ends through Win once DoTiming has counted the clock down
 * to zero. OnStart must run before OnCountDownCompleted, because it reads the counts and duration
 * the generators rely on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using com.kleberswf.lib.core;
using GARRETRA.MiniGame.PilihMakan;

namespace GARRETRA.MiniGame.Masak {
  [RequireComponent (typeof (Animator))]
  public class MasakGameManager : BaseGameManager {

    private static MasakGameManager _instance;
    public static MasakGameManager Instance {
      get { return _instance; }
    }

    [SerializeField]
    [Header ("Masak Game Manager")]
    private LevelConfigurations _defaultConfiguration;

    [SerializeField]
    private int _duration;

    [Header ("UI")]
    [SerializeField]
    private Image _backgroundImage;

    [SerializeField]
    private GameObject _panci;
    /// <summary>
    /// Exposes the _panci object under the name Plate; derived classes may override it.
    /// </summary>
    public virtual GameObject Plate { get { return _panci; } }

    [SerializeField]
    private HorizontalLayoutGroup[] _optionIngredientsPanel;

    [SerializeField]
    private HorizontalOrVerticalLayoutGroup _goalIngredientsPanel;

    [SerializeField]
    private Text _timerText;

    [SerializeField]
    private UIStarTracker _masakScoreStarTracker;

    [Header ("Prefab")]
    [SerializeField]
    private FoodIngredient _emptyFoodIngredientPrefab;
    [SerializeField]
    private FoodIngredientOption _foodIngredientOptionPrefab;
    [SerializeField]
    private FoodIngredientGoal _foodIngredientGoalPrefab;

    [SerializeField]
    [Header ("Etc")]
    private ParticleSystem _setCompletedParticleFX;
    [SerializeField]
    private ParticleSystem _onFoodIntoPotFX;

    [SerializeField]
    private Animator _tutupPanciAnimator;

    [SerializeField]
    private string _stateBukaPanciAnimName;
    [SerializeField]
    private string _stateTutupPanciAnimName;

    [SerializeField]
    private AudioDetail _onSuccessSFX;

    [SerializeField]
    private AudioDetail _onWrongSFX;

    [SerializeField]
    private AudioDetail _timeUpSFX;

    /// <summary>
    /// Configuration used for this round: the one held by GameData, or _defaultConfiguration when
    /// GameData has none.
    /// </summary>
    protected LevelConfigurations _levelConfiguration;
    /// <summary>
    /// One hidden template per ingredient type, indexed by type number, from which goal foods are
    /// cloned.
    /// </summary>
    protected List<FoodIngredient> _allFoodIngredients;

    /// Foods from all options
    protected List<FoodIngredient> _currentOptsIngredsSet;

    /// <summary>
    /// Goal foods and their holders are parallel lists, where slot i of each belongs to the same
    /// goal; both have exactly _goalIngredientSetCounts slots.
    /// </summary>
    protected List<FoodIngredient> _currentGoalIngredsSet;
    protected List<FoodIngredientGoal> _currentGoalHolderSet;
    /// <summary>
    /// One option holder per option slot, indexed like _currentOptsIngredsSet.
    /// </summary>
    protected List<FoodIngredientOption> _currentOptsHolderSet;

    protected Timer _timer;
    protected MasakScoringSystem _scoringSystem;

    /// <summary>
    /// Goals finished in the current set; Update compares it with _goalIngredientSetCounts.
    /// </summary>
    protected int _successCount;
    /// <summary>
    /// Zero-based index of the set being played; the round ends after set _setCount - 1 is
    /// finished.
    /// </summary>
    protected int _currentSet;
    protected int _currentGoalTotalItem;
    /// <summary>
    /// Whole seconds left, floored from the Timer by DoTiming; Update ends the round when it
    /// reaches 0.
    /// </summary>
    protected int _currentTime;
    protected int _optionIngredientSetCounts;
    protected int _goalIngredientSetCounts;
    protected int _setCount;
    protected int _maxGoalQuantity;

    protected bool _isStopTiming;

    public int CurrentSet { get { return _currentSet; } }
    public int CountSuccess { get { return _successCount; } set { _successCount = value; } }
    public int Duration { get { return _duration; } }

    protected override void Awake () {
      base.Awake ();

      // Only the first manager to wake claims the static instance; a later one keeps running but
      // is not reachable through Instance.
      if (_instance == null) {
        _instance = this;
      }
    }

    protected override void OnStart () {
      enabled = true;
      _timer = GetComponent<Timer> ();
      _scoringSystem = GetComponent<MasakScoringSystem> ();

      _levelConfiguration = (LevelConfigurations) Singleton<GameData>.Instance.LevelConfiguration;
      if (_levelConfiguration == null) {
        _levelConfiguration = _defaultConfiguration;
      }

      // Static configuration shared with every FoodIngredient; OnDestroy sets it back to null.
      FoodIngredient.LevelConfig = _levelConfiguration;
      _optionIngredientSetCounts = _levelConfiguration.CountOption;
      _goalIngredientSetCounts = _levelConfiguration.CountGoal;
      _setCount = _levelConfiguration.CountSet;
      _maxGoalQuantity = _levelConfiguration.MaxGoalQuantity;

      _backgroundImage.sprite = _levelConfiguration.BackgroundImage;
      // Must come after _setCount and the goal count are read, since the per-goal score divides by
      // both.
      InitScoringSystem ();
      _currentTime = _duration;
    }

    protected override void OnCountDownCompleted () {
      _currentGoalIngredsSet = new List<FoodIngredient> ();
      _currentGoalHolderSet = new List<FoodIngredientGoal> ();
      _currentOptsIngredsSet = new List<FoodIngredient> ();
      _currentOptsHolderSet = new List<FoodIngredientOption> ();
      _allFoodIngredients = new List<FoodIngredient> ();

      // Raises the option count to at least the goal count, so GenerateGoalSet has enough distinct
      // ingredient indices; for example, 3 options with 5 goals becomes 5 options.
      if (_optionIngredientSetCounts < _goalIngredientSetCounts) {
        _optionIngredientSetCounts = _goalIngredientSetCounts;
      }

      // Order matters: InitList sizes the lists and builds the templates that GenerateSet clones,
      // and GenerateOptionsSet fills the option slots InitList created.
      InitList ();
      GenerateSet ();
      GenerateOptionsSet ();
      StartCoroutine (DoTiming ());
      _timerText.text = _currentTime.ToString ();
    }

    protected override void Update () {
      base.Update ();
      // DoTiming stops at 0 and leaves _currentTime there, so time-up ends the round; Win disables
      // this component, so Update does not call it again.
      if (_currentTime == 0) {
        Win ();
      }

      if (_successCount == _goalIngredientSetCounts) {
        if (_currentSet < _setCount - 1) {
          RegenerateSet ();
          // Resetting on the same frame keeps the next Update from starting a second regeneration
          // while the delayed one is still running.
          _successCount = 0;
        } else {
          Win ();
        }
      }
    }

    protected override void OnDestroy () {
      base.OnDestroy ();
      _backgroundImage = null;
      _panci = null;
      _optionIngredientsPanel = null;
      _goalIngredientsPanel = null;
      _timerText = null;
      _masakScoreStarTracker = null;
      _emptyFoodIngredientPrefab = null;
      _foodIngredientOptionPrefab = null;
      _foodIngredientGoalPrefab = null;
      _setCompletedParticleFX = null;
      _onFoodIntoPotFX = null;
      _tutupPanciAnimator = null;
      _onSuccessSFX = null;
      _onWrongSFX = null;
      _timeUpSFX = null;
      _levelConfiguration = null;
      _allFoodIngredients = null;
      _currentOptsIngredsSet = null;
      _currentGoalIngredsSet = null;
      _currentGoalHolderSet = null;
      _currentOptsHolderSet = null;
      _timer = null;
      _scoringSystem = null;
      _instance = null;
      FoodIngredient.LevelConfig = null;
    }

    /// <summary>
    /// Stops the clock and the time-up warning, then shows the result. GetResultScore runs before
    /// GetStar, so the star rating includes the time bonus that GetResultScore adds.
    /// </summary>
    protected virtual void Win () {
      enabled = false;
      _timer.StopTimer ();
      Singleton<AudioManager>.Instance.StopSFX (_timeUpSFX);

      int resultScore = _scoringSystem.GetResultScore ();
      int resultStar = _scoringSystem.GetStar ();

      ShowResultPanel (resultScore, resultStar);
    }

    protected virtual void InitScoringSystem () {
      // Every finished goal is worth an equal share of 10000, so clearing all goals in all sets
      // reaches the maximum before the time bonus; for example, 3 sets of 4 goals gives 10000 / 12
      // ≈ 833.33 per goal.
      float maxScore = 10000;
      _scoringSystem.MaxScore = maxScore;
      _scoringSystem.FoodItemSuccessScore = maxScore / (_setCount * _goalIngredientSetCounts);
      _masakScoreStarTracker.InitView (_scoringSystem);
    }

    /// <summary>
    /// Pads the goal and option lists with nulls so later code can assign by index instead of
    /// calling Add.
    /// </summary>
    protected void InitList () {
      for (int i = 0; i < _goalIngredientSetCounts; i++) {
        _currentGoalIngredsSet.Add (null);
        _currentGoalHolderSet.Add (null);
      }

      for (int i = 0; i < _optionIngredientSetCounts; i++) {
        _currentOptsIngredsSet.Add (null);
        _currentOptsHolderSet.Add (null);
      }

      /// All Ingredients 
      for (int i = 0; i < FoodIngredient.IngredientTypeCount; i++) {
        // Each template is parented to the canvas with its graphics disabled, so it stays
        // invisible and serves only as a source for Instantiate; its Type equals its list index.
        FoodIngredient tempFoodDatum = Instantiate (_emptyFoodIngredientPrefab);
        tempFoodDatum.transform.SetParent (UICanvas.transform, false);
        tempFoodDatum.Type = i;
        tempFoodDatum.DisableGraphicComponent ();
        _allFoodIngredients.Add (tempFoodDatum);
      }
    }

    /// <summary>
    /// Only types 0 to min(template count, option count) - 1 are eligible. Options are created with
    /// exactly those type numbers, so every goal ingredient has a matching option; for example, 6
    /// types and 4 options allow types 0 to 3.
    /// </summary>
    protected void GenerateSet () {
      List<int> availableIngredients = new List<int> ();

      for (int i = 0, n = Mathf.Min (_allFoodIngredients.Count, _optionIngredientSetCounts); i < n; i++) {
        availableIngredients.Add (i);
      }

      GenerateGoalSet (availableIngredients);
    }

    protected virtual void GenerateGoalSet (List<int> availableCards) {
      for (int i = 0; i < _goalIngredientSetCounts; i++) {
        // Quantity is 1 to _maxGoalQuantity inclusive, because integer Random.Range excludes its
        // upper bound.
        int tempQuantity = UnityEngine.Random.Range (1, _maxGoalQuantity + 1);

        // The picked index is removed afterwards, so each goal in a set is a different ingredient;
        // this needs at least as many candidate indices as goals.
        int tempRandomIndex = UnityEngine.Random.Range (0, availableCards.Count);
        int ingredientIndex = availableCards[tempRandomIndex];

        FoodIngredientGoal TempFoodGoalHolder = Instantiate (_foodIngredientGoalPrefab);
        TempFoodGoalHolder.Food = Instantiate (_allFoodIngredients[ingredientIndex]);
        TempFoodGoalHolder.Food.Quantity = tempQuantity;
        _currentGoalTotalItem += tempQuantity;

        TempFoodGoalHolder.SetQuantityText ();

        TempFoodGoalHolder.transform.SetParent (_goalIngredientsPanel.transform, false);
        _currentGoalIngredsSet[i] = TempFoodGoalHolder.Food;
        _currentGoalHolderSet[i] = TempFoodGoalHolder;
        availableCards.RemoveAt (tempRandomIndex);
        TempFoodGoalHolder.Food.PlayEntranceAnim ();
      }
    }

    /// <summary>
    /// Fills the option panels in order, three holders each, and puts every remaining holder into
    /// the last panel; for example, 8 options over 2 panels gives 3 in the first and 5 in the
    /// second.
    /// </summary>
    protected virtual void GenerateOptionsSet () {
      int numberOfHolder = _optionIngredientsPanel.Length;
      int maxCountPerHolder = 3;
      int tempI = 0;
      int index = 0;

      for (int i = 0; i < _optionIngredientSetCounts; i++) {
        FoodIngredientOption TempFoodOptionsHolder = Instantiate (_foodIngredientOptionPrefab);
        TempFoodOptionsHolder.transform.SetParent (_optionIngredientsPanel[index].transform, false);
        tempI++;

        if (tempI >= maxCountPerHolder && index < (numberOfHolder - 1)) {
          tempI = 0;
          index++;
        }

        FoodIngredient TempFoodIngredient = Instantiate (_emptyFoodIngredientPrefab);
        // Option i gets ingredient type i, the same numbering the templates and goals use.
        TempFoodIngredient.Type = i;

        _currentOptsIngredsSet[i] = TempFoodIngredient;
        TempFoodOptionsHolder.FoodIngredientItem = TempFoodIngredient;
        _currentOptsHolderSet[i] = TempFoodOptionsHolder;
      }
    }

    /// <summary>
    /// Clears the finished set and deals a new one while the Timer is stopped. Goals vanish one by
    /// one 0.2 s apart; after a further 1.2 s they are destroyed, options are made interactable
    /// again, the set index advances and new goals are generated from the templates.
    /// </summary>
    protected IEnumerator DelayedRegenerateSet () {
      _timer.StopTimer ();
      for (int i = 0; i < _goalIngredientSetCounts; i++) {
        _currentGoalIngredsSet[i].PlayVanishingAnim ();
        yield return new WaitForSeconds (0.2f);
      }

      yield return new WaitForSeconds (1.2f);

      for (int i = 0; i < _goalIngredientSetCounts; i++) {
        if (_currentGoalIngredsSet[i] != null) {
          Destroy (_currentGoalIngredsSet[i].gameObject);
        }

        if (_currentGoalHolderSet[i] != null) {
          Destroy (_currentGoalHolderSet[i].gameObject);
        }

        _currentGoalIngredsSet[i] = null;
        _currentGoalHolderSet[i] = null;
      }

      for (int i = 0; i < _optionIngredientSetCounts; i++) {
        _currentOptsHolderSet[i].FoodIngredientItem.SetInteractable (true);
      }

      _currentSet++;

      GenerateSet ();
      _timer.ResumeTimer ();
    }

    protected virtual void RegenerateSet () {
      StartCoroutine (DelayedRegenerateSet ());
      StartCoroutine (PlayTutupPanciAnim ());
    }

    /// <summary>
    /// Plays the lid-closing state, then the opening state 1.2 s later; runs alongside
    /// DelayedRegenerateSet.
    /// </summary>
    IEnumerator PlayTutupPanciAnim () {
      _tutupPanciAnimator.Play (_stateTutupPanciAnimName);
      yield return new WaitForSeconds (1.2f);
      _tutupPanciAnimator.Play (_stateBukaPanciAnimName);
    }

    /// <summary>
    /// Checks each frame and destroys the particle object only after it has stopped playing.
    /// </summary>
    IEnumerator DestroyParticle (ParticleSystem obj) {
      yield return new WaitWhile (() => { return obj.isPlaying; });
      Destroy (obj.gameObject);
    }

    /// <summary>
    /// Clones from[fromIndex], stores the clone in to[toIndex] and parents it keeping local values;
    /// the returned object is the clone, not the source.
    /// </summary>
    protected FoodIngredient InstantiateFood (List<FoodIngredient> from, int fromIndex, List<FoodIngredient> to, int toIndex, Transform parent) {
      FoodIngredient temp = from[fromIndex];
      FoodIngredient tempInstatiate = Instantiate (temp);
      to[toIndex] = tempInstatiate;
      to[toIndex].transform.SetParent (parent, false);
      return to[toIndex];
    }

    /// <summary>
    /// Returns a random permutation of 0..length-1 by repeatedly drawing and removing a random
    /// remaining number; for example, length 3 might give {2, 0, 1}, and length 0 gives an empty
    /// array.
    /// </summary>
    protected int[] AcakPosisi (int length) {
      int[] acakGambar = new int[length];
      List<int> tempNumber = new List<int> ();
      for (int i = 0; i < acakGambar.Length; i++) {
        tempNumber.Add (i);
      }

      for (int i = 0; i < acakGambar.Length; i++) {
        int tempRandomIndex = UnityEngine.Random.Range (0, tempNumber.Count);

        acakGambar[i] = tempNumber[tempRandomIndex];
        tempNumber.RemoveAt (tempRandomIndex);
      }

      return acakGambar;
    }

    /// <summary>
    /// Reads the Timer about once a second instead of counting on its own. The loop ends once the
    /// floored value reaches 0, which Update then turns into Win.
    /// </summary>
    protected IEnumerator DoTiming () {
      _timer.StartCountDown (_duration);
      while (_currentTime > 0) {
        yield return new WaitForSeconds (0.98f);
        _currentTime = Mathf.FloorToInt (_timer.GetCurrentTimer ());
        _timerText.text = _currentTime.ToString ();

        // In the last 10 seconds the warning sound is requested on each poll while the Timer is
        // active; Win stops it.
        if (_currentTime <= 10 && _timer.IsActive) {
          Singleton<AudioManager>.Instance.PlaySFX (_timeUpSFX, false);
        }
      }
    }

    /// <summary>
    /// Finds the first goal whose Type matches and takes one from its quantity, refreshes its text,
    /// and plays the drop sound and pot effect. Returns true only when that goal's quantity is at
    /// zero or below, at which point its tick shows and its number is hidden. A partial match
    /// returns false silently, and no match returns false with the wrong-answer sound. Example: for
    /// a goal of 2, the first drop returns false and shows 1, the second returns true.
    /// </summary>
    public bool CheckFoodIngredientValidity (FoodIngredient value) {
      bool returnValue = false;

      bool isFound = false;

      int index = 0;

      /// Dicari, yang sesuai dengan value di *semua goal*
      while (index < _goalIngredientSetCounts && !isFound) {
        if (_currentGoalIngredsSet[index].Type == value.Type) {
          isFound = true;
          _currentGoalIngredsSet[index].Quantity -= 1;
          _currentGoalHolderSet[index].SetQuantityText ();
          Singleton<AudioManager>.Instance.PlaySFX ("select", false);
          _onFoodIntoPotFX.Play (true);

          if (_currentGoalIngredsSet[index].Quantity <= 0) {
            _currentGoalHolderSet[index].Food.SetTickVisibility (true);
            // hide quantity
            _currentGoalHolderSet[index].SetQuantityText (string.Empty);
            returnValue = true;
          }
        } else {
          index++;
        }
      }

      if (!isFound) {
        Singleton<AudioManager>.Instance.PlaySFX (_onWrongSFX, false);
      }

      return returnValue;
    }

    /// <summary>
    /// Records one finished goal by raising _successCount, which Update checks. Adds one per-goal
    /// share of score and sets the star slider to score over max; for example, 2500 of 10000 gives
    /// 0.25.
    /// </summary>
    public void Success () {
      Singleton<AudioManager>.Instance.PlaySFX (_onSuccessSFX, false);
      ParticleSystem GO = Instantiate (_setCompletedParticleFX);
      GO.Play (true);
      StartCoroutine (DestroyParticle (GO));

      _successCount++;

      _scoringSystem.AddScore (_scoringSystem.FoodItemSuccessScore);
      _masakScoreStarTracker.UpdateSlider (_scoringSystem.Score / _scoringSystem.MaxScore);
    }

    public virtual void OnCorrectAnswer () {

    }

    public void Pause () {
      OnPaused ();
    }
  }
}
