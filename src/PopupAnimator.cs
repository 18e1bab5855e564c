/*
 * Shows and hides a popup by toggling one boolean Animator parameter. IsOpen reads that same
 * parameter back, so it reflects the last Open or Close call.
 */
using UnityEngine;

public class PopupAnimator : MonoBehaviour
{
    [SerializeField] private Animator _anim = null;
    [SerializeField] private string _openKey = "Open";

    public Animator Anim { get => _anim; }
    public bool IsOpen { get => _anim.GetBool(_openKey); }

    private void OnDestroy()
    {
        _anim = null;
    }

    public void Open()
    {
        _anim.SetBool(_openKey, true);
    }

    public void Close()
    {
        _anim.SetBool(_openKey, false);
    }
}
