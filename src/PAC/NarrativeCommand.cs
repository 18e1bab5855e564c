/*
 * Shows a sequence of narrative lines, each with optional audio, in the NarrativeTextDisplayer
 * singleton, one line per skip press. NarrativeInfo pairs a text with its audio. NarrativeCommand
 * walks its array with _currentTextCounter and jumps over null or empty entries. If GameManager
 * reports a text displayer already open, the command goes into GameManager's CommandQueue instead;
 * the command that later closes the box dequeues it and enters it. The localization methods join
 * all lines into one ';'-separated string and split such a string back into lines.
 */
using Fungus;
using UnityEngine;
using com.kleberswf.lib.core;
using System.Text;

namespace GARRETRA.PAC
{
    /// <summary>
    /// Serializable so that an array of these can be edited inline in the command's inspector.
    /// </summary>
    [System.Serializable]
    public class NarrativeInfo
    {
        [TextArea(5, 10), Multiline]
        [SerializeField]
        private string _text;
        [SerializeField]
        private AudioDetail _audio;

        public NarrativeInfo()
        {
        }

        #region Property
        public string Text
        {
            get
            {
                return _text;
            }

            set
            {
                _text = value;
            }
        }

        public AudioDetail Audio
        {
            get
            {
                return _audio;
            }

            set
            {
                _audio = value;
            }
        }
        #endregion
    }

    [CommandInfo("PointAndClick",
                 "Narrative",
                 "Show Narrative Box")]
    public class NarrativeCommand : Command, ILocalizable
    {
        public string _description;
        public NarrativeInfo[] _texts;
        public bool _waitUntilFinished = true;

        private NarrativeTextDisplayer _textDisplayer;
        /// <summary>
        /// Index of the line being shown; set to 0 on each fresh showing and advanced by SkipText.
        /// </summary>
        private int _currentTextCounter;
        private bool _hasContinueCalled = false;
        /// <summary>
        /// Separator for GetStandardText and SetStandardText; a ';' inside one line's text becomes
        /// two lines on the way back.
        /// </summary>
        private const char _delimiter = ';';

        public bool WaitUntilFinished
        {
            get
            {
                return _waitUntilFinished;
            }

            set
            {
                _waitUntilFinished = value;
            }
        }

        public bool HasContinueCalled
        {
            get
            {
                return _hasContinueCalled;
            }

            set
            {
                _hasContinueCalled = value;
            }
        }

        public override void OnEnter()
        {
            if (_textDisplayer == null)
            {
                _textDisplayer = NarrativeTextDisplayer.Instance;
            }

            // Fresh showing: reset the counter and the guard, bind the skip button, then play the
            // first non-empty line; an empty array continues at once.
            if (!GameManager.Instance.IsTextDisplayerOpen)
            {
                _currentTextCounter = 0;
                _hasContinueCalled = false;
                if (_texts.Length > 0)
                {
                    // From here, the displayer's skip button drives this command until something
                    // binds a different action.
                    _textDisplayer.SetSkipButtonAction(SkipText);
                    if (_currentTextCounter < _texts.Length)
                    {
                        PlayCurrentMultipleNarrative();
                    }
                    else
                    {
                        Continue();
                    }
                }
                else
                {
                    Continue();
                }
            }
            else
            {
                // When not waiting, the flow moves on now, and the later replay still calls
                // Continue; the guard in Continue stops that second call from advancing the
                // block.
                GameManager.Instance.CommandQueue.Enqueue(this);
                if (!_waitUntilFinished)
                {
                    Continue();
                }
            }
        }

        private void OnDestroy()
        {
            _texts = null;
            _textDisplayer = null;
        }

        /// <summary>
        /// Guard so that base.Continue runs at most once per showing, even though skip, non-wait
        /// mode and the queue can each try to continue, and only while its block still waits on
        /// this command (a replay of one that went on already does not move the block again).
        /// </summary>
        public override void Continue()
        {
            if (!_hasContinueCalled && IsExecuting)
            {
                _hasContinueCalled = true;
                base.Continue();
            }
        }

        #region Play Narrative

        /// <summary>
        /// Example: texts ["", null, "Hi"] starting at 0 move the counter to 2 and show "Hi"; texts
        /// ["", null] stop at index 1 and continue without showing anything.
        /// </summary>
        void PlayCurrentMultipleNarrative()
        {
            NarrativeInfo narrative = _texts[_currentTextCounter];

            //search until found not null
            while ((narrative == null || string.IsNullOrEmpty(narrative.Text)) && _currentTextCounter + 1  < _texts.Length)
            {
                _currentTextCounter++;
                narrative = _texts[_currentTextCounter];
            }

            //play/continue if text is not null or end of this command
            if (narrative != null && !string.IsNullOrEmpty(narrative.Text))
            {
                _textDisplayer.ShowText(narrative.Text, narrative.Audio);
                // In non-wait mode the first shown line already advances the block; later lines
                // and the close still run through SkipText, and the guard in Continue stops those
                // calls from advancing again.
                if (!_waitUntilFinished)
                {
                    Continue();
                }
            }
            else
            {
                Continue();
            }
        }
        #endregion

        /// <summary>
        /// Two-step skip: a press while the line is still revealing finishes it via Skip. A press
        /// after IsDone plays the "skip" sound and shows the next line, or closes the box after the
        /// last one.
        /// </summary>
        public void SkipText()
        {
            if (_textDisplayer.IsDone)
            {
                AudioManager.Instance.PlaySFX("skip", false);
                _currentTextCounter++;
                if (_currentTextCounter < _texts.Length)
                {
                    PlayCurrentMultipleNarrative();
                }
                else
                {
                    _textDisplayer.Close();

                    // A queued narrative takes over the box; this one still continues its own
                    // block when it waits.
                    if (GameManager.Instance.CommandQueue.Count > 0)
                    {
                        // The dequeued command runs OnEnter again, which starts its own showing if
                        // GameManager no longer reports the displayer open.
                        Command command = GameManager.Instance.CommandQueue.Dequeue();
                        command.OnEnter();
                    }
                    //If NextCommand in previous narrativecommand is already called, Skiptext function wont called Continue command
                    if (_waitUntilFinished)
                    {
                        Continue();
                    }
                }
            }
            else
            {
                _textDisplayer.Skip();
            }
        }

        /// <summary>
        /// Only the wait flag appears, e.g. "WaitUntilFinished : True".
        /// </summary>
        public override string GetSummary()
        {
            return string.Format("WaitUntilFinished : {0}", _waitUntilFinished);
        }

        public override Color GetButtonColor()
        {
            return new Color32(248, 165, 16, 255);
        }

        /// <summary>
        /// Example: lines "A", "B", "C" give "A;B;C"; an empty array gives an empty string.
        /// </summary>
        public string GetStandardText()
        {
            StringBuilder _allText = new StringBuilder();
            for (int i = 0; i < _texts.Length; i++)
            {
                if (i == 0)
                {
                    _allText.Append(_texts[i].Text);
                }
                else
                {
                    _allText.Append(_delimiter);
                    _allText.Append(_texts[i].Text);
                }
            }
            return _allText.ToString();
        }

        /// <summary>
        /// The array is resized to the number of ';' parts. With fewer parts the trailing lines are
        /// dropped; with more parts the new lines get no audio. When the array is rebuilt, the
        /// surviving lines keep their audio by index; with an equal count the existing objects are
        /// edited in place. Example: "A;B" over three lines leaves two lines that keep the first
        /// two audio entries. An empty string splits into one empty part, giving one empty line.
        /// </summary>
        public void SetStandardText(string standardText)
        {
            string[] _temp = standardText.Split(_delimiter);

            if (_temp.Length < _texts.Length)
            {
                NarrativeInfo[] _temp2 = _texts;
                _texts = new NarrativeInfo[_temp.Length];
                for (int i = 0; i < _temp.Length; i++)
                {
                    _texts[i] = new NarrativeInfo();
                    _texts[i].Audio = _temp2[i].Audio;
                    _texts[i].Text = _temp[i];
                }
            }
            else if (_temp.Length > _texts.Length)
            {
                NarrativeInfo[] _temp2 = _texts;
                _texts = new NarrativeInfo[_temp.Length];
                for (int i = 0; i < _temp.Length; i++)
                {
                    _texts[i] = new NarrativeInfo();
                    _texts[i].Text = _temp[i];
                    if (i < _temp2.Length)
                    {
                        _texts[i].Audio = _temp2[i].Audio;
                    }
                }
            }
            else
            {
                for (int i = 0; i < _texts.Length; i++)
                {
                    _texts[i].Text = _temp[i];
                }
            }
        }

        public string GetDescription()
        {
            return this._description;
        }

        public string GetStringId()
        {
            // Example: flowchart id "F" and itemId 3 give "NARRATIVECOMMAND.F.3".
            string stringId = "NARRATIVECOMMAND." + GetFlowchartLocalizationId() + "." + this.itemId;
            return stringId;
        }
    }
}
