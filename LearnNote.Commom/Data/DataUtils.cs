using System;
using System.Text.RegularExpressions;

namespace LearnNote.Commom.Data
{
    public static class RandomUtils
    {
        /// <summary>
        /// A whole number from min up to, not including, max.
        /// </summary>
        public static int RandomInt(int min, int max)
        {
            return Random.Shared.Next(min, max);
        }
    }

    public static class RegexEx
    {
        /// <summary>
        /// True when the text holds a Chinese character.
        /// </summary>
        public static bool IsChineseWord(string text)
        {
            return Regex.IsMatch(text ?? "", @"[\u4e00-\u9fa5]");
        }
    }
}
