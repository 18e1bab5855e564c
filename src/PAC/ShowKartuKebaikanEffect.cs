/*
 * Fungus command that plays a card collection effect. It looks up the named card data, and if the
 * card is locked it spawns an effect prefab at SpawnPoint. The effect rises by Distance while
 * growing from zero to scale, then gets a small upward punch. On completion it starts the shine,
 * passes the card to GameManager.CollectKartuKebaikan and continues the flowchart. Missing data,
 * or a card whose IsLock is false, continues at once.
 */
using DG.Tweening;
using Fungus;
using GARRETRA.PAC;
using GARRETRA.Data;
using com.kleberswf.lib.core;
using UnityEngine;

namespace GARRETRA.PAC
{
    [CommandInfo("PointAndClick", "Show Kartu Kebaikan Effect", "Show effect of kartu kebaikan", 0)]
    public class ShowKartuKebaikanEffect : Command
    {
        [KartuKebaikanAttribute()]
        public string KartuKebaikanName;
        public Transform SpawnPoint;
        public float Distance;
        private const float _duration = 0.8f;
        public float scale = 1f;

		public override void OnEnter ()
		{
            KartuKebaikanData data = Singleton<ContentDataManager>.Instance.GetKartuKebaikanById(KartuKebaikanName);
            if (data == null || !data.IsLock)
            {
                Continue();
                return;
            }

            Sprite icon = Singleton<ContentDataManager>.Instance.GetKartuKebaikanIcon(data);
            ShowKartu(data, icon);
		}

        private void ShowKartu(KartuKebaikanData data, Sprite icon)
        {
            // The prefab is loaded by Resources path every time the command runs.
            GameObject kebaikanTrailer = Resources.Load<GameObject>("P&C/Kartu Kebaikan Effect");

            GameObject kartuKebaikanObj = Instantiate(kebaikanTrailer,SpawnPoint.position, Quaternion.identity);
            UIKartuKebaikanEffect effect = kartuKebaikanObj.GetComponent<UIKartuKebaikanEffect>();
            // The Animator stays off while the tweens move and scale the object, and is enabled
            // again in the completion callback.
            kartuKebaikanObj.GetComponent<Animator>().enabled = false;

            kartuKebaikanObj.GetComponentInChildren<SpriteRenderer>().sprite = icon;
            // Zero scale is the start point for the grow tween below.
            kartuKebaikanObj.transform.localScale = Vector3.zero;
            effect.ShowTrailer();
            Sequence mySequence = DOTween.Sequence();
            mySequence.Append(kartuKebaikanObj.transform.DOMove(new Vector3(kartuKebaikanObj.transform.position.x, kartuKebaikanObj.transform.position.y + Distance, kartuKebaikanObj.transform.position.z), _duration));
            // Insert at time 0 runs the scale alongside the move rather than after it, and the
            // appended punch starts only when both are done. Example: Distance 2 and scale 1 rise
            // 2 units and grow to full size in 0.8 seconds.
            mySequence.Insert(0f, kartuKebaikanObj.transform.DOScale(Vector3.one * scale, _duration));
            // Punch length is _duration / Distance, e.g. 0.8 / 2 = 0.4 seconds; a Distance of zero
            // uses _duration.
            mySequence.Append(kartuKebaikanObj.transform.DOPunchPosition(Vector3.up * 0.1f, Distance != 0f ? _duration / Distance : _duration, 10, 1f, false));
            // Continue is called only here, so the flowchart waits for the whole sequence to
            // finish.
            mySequence.OnComplete(delegate ()
            {
                effect.StopTrailer();
                effect.ShowShine();
                kartuKebaikanObj.GetComponent<Animator>().enabled = true;
                Singleton<GameManager>.Instance.CollectKartuKebaikan(data, icon);
                Continue();
            });
            mySequence.Play();
        }

        private void OnDestroy()
		{
			SpawnPoint = null;
		}

        public override Color GetButtonColor()
        {
            return new Color32(248, 165, 16, 255);
        }

        public override string GetSummary()
        {
            return string.Format("{0}", KartuKebaikanName);
        }
    }
}
