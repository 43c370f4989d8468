/*
 * Lists the system popup kinds; the character unlock entries follow the Character enum order from
 * Slime to Fishman, followed by the two world unlocks and game completion.
 */
namespace QuavaRa.UI
{
	public enum SystemPopupType
	{
		Fps,
		Settings,
		TutorialStart,
		TutorialEnd,
		CoinsReceived,
		CoinsSpend,
		SlimeUnlocked,
		BookfaceUnlocked,
		ZombieUnlocked,
		GhostUnlocked,
		SkeletonUnlocked,
		BrainUnlocked,
		FishmanUnlocked,
		CastleUnlocked,
		CaveUnlocked,
		GameCompleted
	}
}
