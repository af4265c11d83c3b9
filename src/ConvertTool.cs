using System;
using System.Globalization;

public static class ConvertTool
{
    /// <summary>
    /// Splits the string and converts each part to T. A part that is not a T gives default(T),
    /// so "coin=30" read as int gives [0, 30].
    /// </summary>
    public static T[] StringToAnyTypeArray<T>(string str, char separator)
    {
        string[] parts = str.Split(separator);
        T[] result = new T[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            try
            {
                result[i] = (T)Convert.ChangeType(parts[i].Trim(), typeof(T), CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
                result[i] = default(T);
            }
        }
        return result;
    }
}
