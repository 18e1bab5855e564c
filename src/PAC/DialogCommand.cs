using Fungus;
using UnityEngine;

namespace GARRETRA.PAC
{
    /// <summary>
    /// Fungus command that plays lines between characters, in the manner of NarrativeCommand: each
    /// line in the dialog box, or in the grid bubble at its cell and tail when it is not a default
    /// dialog. Skip completes a line, then advances; the block continues after the last line.
    /// </summary>
    [CommandInfo("PointAndClick",
                 "Dialog",
                 "Show Dialog Box")]
    public class DialogCommand : Command
    {
        public DialogInfo[] _dialogs = new DialogInfo[0];

        private DialogTextDisplayer _textDisplayer;
        private int _currentDialogCounter;

        public override void OnEnter()
        {
            _currentDialogCounter = 0;
            if (_dialogs.Length > 0)
                ShowCurrentDialog();
            else
                Continue();
        }

        private void OnDestroy()
        {
            _dialogs = null;
            _textDisplayer = null;
        }

        private void ShowCurrentDialog()
        {
            DialogInfo dialog = _dialogs[_currentDialogCounter];
            DialogTextDisplayer textDisplayer;
            if (dialog.DefaultDialog)
            {
                // The same lookup by name as WaitDialogAndNarrativeCompleted.
                textDisplayer = GameObject.Find("Dialog Text Displayer").GetComponent<DialogTextDisplayer>();
            }
            else
            {
                UIGridDialog grid = UIGridDialog.Instance;
                grid.GridPos = dialog.Grid;
                grid.CurugPosition = dialog.CurugPos;
                grid.Flip = dialog.Flip;
                grid.FlipCurug = dialog.FlipCurug;
                textDisplayer = grid.GetComponentInChildren<DialogTextDisplayer>(true);
            }

            if (_textDisplayer != null && _textDisplayer != textDisplayer)
                _textDisplayer.Close();
            _textDisplayer = textDisplayer;
            _textDisplayer.SetSkipButtonAction(SkipText);
            _textDisplayer.ShowText(dialog);
        }

        public void SkipText()
        {
            if (!_textDisplayer.IsDone)
            {
                _textDisplayer.Skip();
                return;
            }

            _currentDialogCounter++;
            if (_currentDialogCounter < _dialogs.Length)
            {
                ShowCurrentDialog();
            }
            else
            {
                _textDisplayer.Close();
                _textDisplayer = null;
                Continue();
            }
        }

        public override string GetSummary()
        {
            return string.Format("{0} lines", _dialogs == null ? 0 : _dialogs.Length);
        }

        public override Color GetButtonColor()
        {
            return new Color32(248, 165, 16, 255);
        }
    }
}
