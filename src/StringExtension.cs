using UnityEngine;

/// <summary>
/// String extensions
/// </summary>
/// 
public static class StringExtension
{
    /// <summary>
    /// Fills the string with objects
    /// <example>
    /// <code>
    /// 	string myString = "my name is {1}, and I'm {0}";
    /// 	string strang = myString.Fmt(30, "pizza");
    /// 	// now strang is "my name is pizza, and I'm 30"
    /// </code>
    /// </example>
    /// </summary>
    /// <param name="str"></param>
    /// <param name="formatParameters">Format parameters.</param>
    public static string Fmt(this string str, params object[] formatParameters)
    {
        // The braces refer to the position in formatParameters, so {1} takes the second argument;
        // a brace index beyond the arguments throws FormatException.
        return string.Format(str, formatParameters);
    }

    public static string Truncate(this string str, int maxLength)
    {
        // Longer strings keep maxLength characters plus "...", so "abcdef".Truncate(3) gives
        // "abc..."; the result can be up to maxLength + 3 long.
        if (str.Length > maxLength)
        {
            return string.Format("{0}{1}", str.Substring(0, maxLength), "...");
        }
        return str;
    }

    public static string GetFormattedTime(float time)
    {
        string result = string.Empty;

        // Infinity means no time limit, shown as "00:00".
        if (float.IsPositiveInfinity(time))
        {
            result = "00:00";
        }
        else
        {
            System.TimeSpan remainingTime = System.TimeSpan.FromSeconds(time);

            // The hour field appears only when needed: 3725 seconds gives "01:02:05", 125 gives
            // "02:05".
            if (remainingTime.Hours > 0)
            {
                result = string.Format("{0:D2}:{1:D2}:{2:D2}", remainingTime.Hours, remainingTime.Minutes, remainingTime.Seconds);
            }
            else
            {
                result = string.Format("{0:D2}:{1:D2}", remainingTime.Minutes, remainingTime.Seconds);
            }
        }

        return result;
    }
    /// <summary>
    /// Escape URL for WWW and replace plus marks with %20
    /// </summary>
    /// <returns>The escaped URL.</returns>
    /// <param name="url">URL.</param>
    public static string EscapeUrl(this string url)
    {
        // EscapeURL writes spaces as "+", which is swapped for "%20".
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

    /// <summary>
    /// Parse to Enumerator type
    /// </summary>
    public static T ToEnum<T>(this string value)
    {
        // Case is ignored, but an unknown name throws.
        return (T)System.Enum.Parse(typeof(T), value, true /*ignore case*/);
    }
}
