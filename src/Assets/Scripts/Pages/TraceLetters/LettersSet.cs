/*
 * Splits a to z into seven consecutive letter groups. Each group has its range, a display name and
 * the first letter of the following group, which is null for the last group. AllLetters returns
 * the whole alphabet in order.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Pages.TraceLetters
{
    public class LettersSet
    {
        public const char FirstSetFirstLetter = 'a';
        public const char LastSetLastLetter = 'z';

        public char FirstLetter { get; set; }

        public char LastLetter { get; set; }

        /// <summary>
        /// Null marks the final set, which ends at 'z'.
        /// </summary>
        public char? NextSetFirstLetter { get; set; }

        public string Name { get; set; }

        public static List<LettersSet> GetSets()
        {
            // Sets stay contiguous: each LastLetter is one before the next FirstLetter, e.g. 'd'
            // then 'e', and each NextSetFirstLetter equals the following set's FirstLetter.
            var retval = new List<LettersSet>();
            retval.Add(new LettersSet { FirstLetter = 'a', LastLetter = 'd', NextSetFirstLetter = 'e', Name = "abcd"});
            retval.Add(new LettersSet { FirstLetter = 'e', LastLetter = 'g', NextSetFirstLetter = 'h', Name = "efg"});
            retval.Add(new LettersSet { FirstLetter = 'h', LastLetter = 'k', NextSetFirstLetter = 'l', Name = "hijk"});
            retval.Add(new LettersSet { FirstLetter = 'l', LastLetter = 'p', NextSetFirstLetter = 'q', Name = "lmnop"});
            retval.Add(new LettersSet { FirstLetter = 'q', LastLetter = 's', NextSetFirstLetter = 't', Name = "qrs"});
            retval.Add(new LettersSet { FirstLetter = 't', LastLetter = 'v', NextSetFirstLetter = 'w', Name = "tuv"});
            retval.Add(new LettersSet { FirstLetter = 'w', LastLetter = 'z', NextSetFirstLetter = null, Name = "wxyz" });
            return retval;
        }

        public static List<char> AllLetters()
        {
            var retval = new List<char>();
            // The bound is inclusive, so the list holds 26 chars, codes 97 through 122.
            for (int i = (int) 'a'; i <= 'z'; i++) //122
            {
                retval.Add((char)i);
            }

            return retval;
        }
    }
}
