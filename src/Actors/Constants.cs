// Codigo gerado em tempo de execução, não altere.

namespace Actors {
	/// <summary>
	/// Values count up from no_sequence = 0, so sequence_01 is 1 and sequence_05 is 5.
	/// </summary>
	public enum Sequences {
		no_sequence = 0,
		sequence_01,
		sequence_02,
		sequence_03,
		sequence_04,
		sequence_05,
	}
}

namespace Gui {
	/// <summary>
	/// Members up to enemy05 have fixed values 0 to 5; fighter continues at 6, and each later
	/// member adds one.
	/// </summary>
	public enum EnemySprites {
		bigblack = 0,
		enemy01 = 1,
		enemy02 = 2,
		enemy03 = 3,
		enemy04 = 4,
		enemy05 = 5,
		fighter,
		hot,
		houndwar01,
		kelly,
		kikai,
		red,
		suaz,
		suaz2,
	}
}

namespace Helpers {
	public enum GameItems {
		medicine = 0,
		energetic,
		xp,
		coin,
	}

	public enum StatisticItems {
		minTime = 0,
		maxDefeatedMastiffs,
		maxDefeatedHoundwars,
		maxDefeateds,
		maxCoinsCollected,
		maxCompleteCombos,
	}
}

namespace Interfaces {
	/// <summary>
	/// Sound passes member names unchanged as MasterAudio sound group names, so renaming a member
	/// changes which group plays; Play ignores None.
	/// </summary>
	public enum SoundClips {
		None = 0,
		Impact,
		Whoosh,
		Hurt,
		SuperHit,
		YourTimeHasCome,
		PulseOfTheFuture,
		CityDrama,
		DownTheTube,
		MainMenuMusic,
		AmbienceLava,
		Footsteps,
		ExtremeTown,
		ItemPick,
		CellPhone,
		Gueto01,
		Gueto02,
		Gueto03,
	}
}
