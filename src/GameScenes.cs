/*
 * Gives each scene an explicit number from 0 to 5, so the values do not depend on member order.
 */
namespace QuavaRa
{
	public enum GameScenes 
	{ 
		SplashScreen = 0, 
		Menu         = 1, 
		Loading      = 2, 
		Forest       = 3, 
		Castle       = 4, 
		Cave         = 5 
	}
}
