// Stand-in for the Fungus flowchart runtime (Flowchart, Block, Command), written from its callers in src: not Fungus.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Fungus
{
    /// <summary>Names a command's menu place in the editor; read by nothing at run time.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class CommandInfoAttribute : Attribute
    {
        public CommandInfoAttribute(string category, string commandName, string helpText, int priority = 0) { }
    }

    /// <summary>A command whose text the localisation tools read and write.</summary>
    public interface ILocalizable
    {
        string GetStandardText();
        void SetStandardText(string standardText);
        string GetDescription();
        string GetStringId();
    }

    /// <summary>
    /// One step of a block. OnEnter runs when the block reaches it; the block goes on to the next
    /// command when it calls Continue().
    /// </summary>
    public abstract class Command : MonoBehaviour
    {
        public int itemId = -1;

        public Block ParentBlock { get; set; }

        public bool IsExecuting { get; internal set; }

        public virtual void OnEnter() { Continue(); }

        public virtual string GetSummary() { return string.Empty; }

        public virtual Color GetButtonColor() { return Color.white; }

        public virtual Flowchart GetFlowchart() { return GetComponent<Flowchart>(); }

        public string GetFlowchartLocalizationId() { return GetFlowchart().name; }

        /// <summary>
        /// Ends this command; its block goes on with the one after it. Called late, when the block
        /// has gone on already, it still sends the running block back to the command after this one.
        /// </summary>
        public virtual void Continue()
        {
            IsExecuting = false;
            if (ParentBlock != null && ParentBlock.IsExecuting()) ParentBlock.JumpTo = ParentBlock.commandList.IndexOf(this) + 1;
        }
    }

    /// <summary>A named list of commands, run in order.</summary>
    public class Block : MonoBehaviour
    {
        public string BlockName;
        public List<Command> commandList = new List<Command>();

        internal int JumpTo = -1;

        private bool _executing;

        public bool IsExecuting() { return _executing; }

        /// <summary>Runs the commands from the first; a block already running is not started twice.</summary>
        public bool StartExecution()
        {
            if (_executing) return false;
            _executing = true;
            StartCoroutine(Execute());
            return true;
        }

        private IEnumerator Execute()
        {
            for (int i = 0; i < commandList.Count; i = JumpTo)
            {
                var command = commandList[i];
                command.ParentBlock = this;
                JumpTo = -1;
                command.IsExecuting = true;
                command.OnEnter();
                while (JumpTo < 0) yield return null;
            }
            _executing = false;
        }
    }

    /// <summary>Holds the blocks of a scene (as components on its object) and starts them by name.</summary>
    public class Flowchart : MonoBehaviour
    {
        public Block FindBlock(string blockName)
        {
            foreach (var block in GetComponents<Block>())
                if (block.BlockName == blockName) return block;
            return null;
        }

        public bool ExecuteBlock(string blockName)
        {
            var block = FindBlock(blockName);
            if (block == null)
            {
                Debug.LogError("Block " + blockName + " does not exist");
                return false;
            }
            return ExecuteBlock(block);
        }

        public bool ExecuteBlock(Block block) { return block.StartExecution(); }
    }
}
