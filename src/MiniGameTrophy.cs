/*
 * Trophy for a mini-game that reports completed once its star count reaches three or more; setting
 * completion still goes to the base trophy.
 */
using UnityEngine;

namespace GARRETRA
{
    public class MiniGameTrophy : Trophy
    {
        private string _miniGameTitle;
        private int _star;

        public string MiniGameTitle { get { return _miniGameTitle; } set { _miniGameTitle = value; } }
        public int Star { get { return _star; } set { _star = value; } }
        public override bool IsCompleted { get { return _star >= 3; } set { base.IsCompleted = value; } }
    }
}
