/*
 * Applies a named skin to a Spine character and records the character's name in the temporary
 * progress data, together with the skin name the controller reports afterwards. The Skin attribute
 * takes the name of the Character field.
 */
using Fungus;
using GARRETRA.Data;
using GARRETRA.PAC.Attributes;
using UnityEngine;

namespace GARRETRA.PAC
{
    [CommandInfo("PointAndClick", "Set Skin", "Set skin a character")]

    public class SetSkinCommand : Command
    {
        public SpineCharacterController Character;
        [Skin("Character")]
        public string Skin;

        public override void OnEnter()
        {
            Character.Skin.SetSkin(this.Skin);

            GameData.Instance.TempProgress.RecordSkinData(Character.gameObject.name, Character.Skin.Name);
            Continue();
        }

        void OnDestroy()
        {
            Character = null;
        }

        public override string GetSummary()
        {
            if (Character == null)
                return string.Empty;

            return string.Format("Character : {0}, Skin : {1}", Character.gameObject.name, Skin);
        }

        public override Color GetButtonColor()
        {
            return new Color32(248, 165, 16, 255);
        }
    }
}
