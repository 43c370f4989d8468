/*
 * Classifies the screen as tablet or phone and reports the mobile platform, which is fixed to
 * Android.
 */
using UnityEngine;

public class MobilePlatformUtility
{
    #region Properties

    private static bool isTablet()
    {
        // Pixels over DPI give inches: 1080x1920 at 440 DPI is about 2.45 by 4.36, a 5.0-inch
        // diagonal, under 6, so a phone.
        float screenWidth = Screen.width / Screen.dpi;
        float screenHeight = Screen.height / Screen.dpi;
        float diagonalInches = Mathf.Sqrt(Mathf.Pow(screenWidth, 2) + Mathf.Pow(screenHeight, 2));
        return diagonalInches >= 6f;
    }

    public static ScreenType ScreenType
    {
        get { return isTablet() ? ScreenType.Tablet : ScreenType.Phone; }
    }

    public static MobilePlatform MobilePlatform
    {
        get
        {
			return MobilePlatform.Android;
        }
    }

    #endregion
}
