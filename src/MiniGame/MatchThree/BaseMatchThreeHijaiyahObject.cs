/*
 * Shows one grid cell as a background image with a letter image on top. Assigning
 * GeneratedMatchObject stores the entry and copies its Hijaiyah and Background sprites into the
 * two images, so the assigned value must not be null.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.MiniGame.MatchThree {
  public class BaseMatchThreeHijaiyahObject : MonoBehaviour {

    [SerializeField]
    protected Image _backgroundHolder;

    [SerializeField]
    protected Image _letterHolder;

    protected RectTransform _rectTransform;
    protected GenerateMatchObject _generatedMatchObject;

    public RectTransform RectTransform {
      get { return _rectTransform; }
      set { _rectTransform = value; }
    }
    public GenerateMatchObject GeneratedMatchObject {
      get { return _generatedMatchObject; }
      set {
        _generatedMatchObject = value;
        _letterHolder.sprite = _generatedMatchObject.Hijaiyah;
        _backgroundHolder.sprite = _generatedMatchObject.Background;
      }
    }

    /// <summary>
    /// Caches the RectTransform on wake so the RectTransform property needs no lookup.
    /// </summary>
    protected virtual void Awake () {
      _rectTransform = GetComponent<RectTransform> ();
    }

    protected virtual void OnDestroy () {
      _backgroundHolder = null;
      _letterHolder = null;
      _rectTransform = null;
    }
  }
}
