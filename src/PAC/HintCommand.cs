/*
 * Fungus command that shows one text in the HintTextDisplayer singleton and holds the block until
 * the player dismisses it. The displayer's skip button is bound to SkipText. A press while the
 * text is still revealing calls Skip, and a press once IsDone is true closes the box and
 * continues. Empty text skips the display and continues at once. The remaining methods expose the
 * text, the description and an id built from the flowchart's localization id and the item id.
 */
using Fungus;
using UnityEngine;

namespace GARRETRA.PAC
{
    [CommandInfo("PointAndClick",
                 "Hint",
                 "Show Hint Box")]
    public class HintCommand : Command
    {
        public string _description;

        [TextArea(5, 10)]
        public string _text = string.Empty;

        private HintTextDisplayer _textDisplayer;

        public override void OnEnter()
        {
            // The displayer is looked up on first entry and cached for later runs of this command.
            if (_textDisplayer == null)
            {
                _textDisplayer = HintTextDisplayer.Instance;
            }

            if (!string.IsNullOrEmpty(_text))
            {
                _textDisplayer.SetSkipButtonAction(SkipText);
                _textDisplayer.ShowText(_text);
            }
            else
            {
                Continue();
            }
        }

        private void OnDestroy()
        {
            _textDisplayer = null;
        }

        public void SkipText()
        {
            if (_textDisplayer.IsDone)
            {
                _textDisplayer.Close();

                Continue();
            }
            else
            {
                _textDisplayer.Skip();
            }
        }

        public override string GetSummary()
        {
            return "\"" + _text + "\"";
        }

        public override Color GetButtonColor()
        {
            return new Color32(248, 165, 16, 255);
        }

        public string GetStandardText()
        {
            return this._text;
        }

        public void SetStandardText(string standardText)
        {
            this._text = standardText;
        }

        public string GetDescription()
        {
            return this._description;
        }

        public string GetStringId()
        {
            // Example: flowchart id "F" and itemId 7 give "HINTCOMMAND.F.7".
            string stringId = "HINTCOMMAND." + GetFlowchartLocalizationId() + "." + this.itemId;
            return stringId;
        }
    }
}
