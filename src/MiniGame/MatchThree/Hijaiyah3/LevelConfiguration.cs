/*
 * Level data for this game: a background sprite and a list of objectives, each pairing an Id,
 * which GameManager uses as an index into HijaiyahList, with the Number of matches required.
 */
using System.Collections.Generic;
using UnityEngine;
using GARRETRA.MiniGame.MatchThree;

namespace GARRETRA.MiniGame.MatchThree.Hijaiyah3
{
	public class LevelConfiguration : global::GARRETRA.MiniGame.MatchThree.LevelConfiguration
	{
		[SerializeField] private Sprite _background;
		[SerializeField] private List<Objective> _objectives;

		public Sprite Background
		{
			get { return _background; }
			set { _background = value; }
		}

		public List<Objective> Objectives
		{
			get { return _objectives; }
			set { _objectives = value; }
		}

		[System.Serializable]
		public class Objective
		{
			[SerializeField] private int _id;
			[SerializeField] private int _number;

			public int Id
			{
				get { return _id; }
				set { _id = value; }
			}

			public int Number
			{
				get { return _number; }
				set { _number = value; }
			}
		}
	}

}
