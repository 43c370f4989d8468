/*
 * Lists the seven playable character kinds, numbered from zero in declaration order, so inserting
 * a member shifts the value of every later one.
 */
namespace QuavaRa
{
	public enum Character
	{
		Slime,
		Bookface,
		Zombie,
		Ghost,
		Skeleton,
		Brain,
		Fishman
	}
}
