/*
 * Extension helpers for strings, objects and lists, used across the program. The conversions are
 * lenient: on failure they return "", 0 or false instead of throwing. The regex helpers rewrite a
 * "\t" token in each pattern before matching, and some can pick the first of several patterns that
 * matches. Other helpers cut strings by byte weight, add URL schemes, number items through
 * reflection, name downloaded files and deep-copy objects through JSON. CleanStr, CutStr and the
 * Match overloads call this class's ToTString and IsMatch, so changing those two changes these
 * callers as well.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using System.Linq;

namespace SnsPro.Helper
{
    public static class ThisExtension
    {
        /// <summary>
        /// Null gives "" instead of throwing, and any exception from an overridden ToString is also
        /// caught and turned into "". With the default isTrim, " a " becomes "a".
        /// </summary>
        public static string ToTString(this object toObj, bool isTrim = true)
        {
            try
            {
                return isTrim ? (toObj != null ? toObj.ToString().Trim() : "") : (toObj != null ? toObj.ToString() : "");
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// Splits on the whole separator text, not on its single characters;
        /// StringSplitOptions.None keeps empty entries, so "a,,b".StrSplit(",") gives three items.
        /// </summary>
        public static string[] StrSplit(this string toSplit, string splitStr)
        {
            return toSplit.Split(new string[] { splitStr }, StringSplitOptions.None);
        }


        public static void Shuffle<T>(this IList<T> list)
        {
            //임의의 int 난수 발생기
            Random r = new Random();
            // Fisher–Yates shuffle done in place: index walks down from the end, and each pass
            // swaps that slot with a random slot from 0 to index inclusive. With 3 items, slot 2
            // swaps with one of 0–2, then slot 1 with one of 0–1. Lists of 0 or 1 items stay
            // unchanged.
            int index = list.Count;
            while (index > 1)
            {
                index--;

                int randomIndex = r.Next(index + 1);

                T tempVal = list[randomIndex];
                list[randomIndex] = list[index];
                list[index] = tempVal;
            }
        }
        public static int ToInt32(this object toObj)
        {
            try
            {
                // Null, non-numeric or out-of-range input all end in the catch and give 0, so a
                // failure looks the same as a parsed "0".
                return Int32.Parse(toObj.ToString().Trim());
            }
            catch
            {
                return 0;
            }
        }
        public static double ToDouble(this object toObj)
        {
            try
            {
                // Double.Parse follows the current culture's number format, so whether "1,5" or
                // "1.5" parses depends on that culture; a failure gives 0.
                return (Double.Parse(toObj.ToString().Trim()));
            }
            catch
            {
                return 0;
            }
        }
        public static float ToFloat(this object toObj)
        {
            try
            {
                // Parses the trimmed text from ToTString; null or unparsable input gives 0.
                return toObj != null ? float.Parse(ToTString(toObj)) : 0;
            }
            catch
            {
                return 0;
            }
        }
        public static Boolean ToBoolean(this object toObj)
        {
            try
            {
                // bool.Parse accepts only "true" or "false", in any letter case, so "1" or "yes"
                // gives false.
                return toObj != null ? bool.Parse(ToTString(toObj)) : false;
            }
            catch
            {
                return false;
            }
        }
        public static void SetId<T>(this ObservableCollection<T> list, string propName = "Id")
        {
            int index = 0;
            while (index < list.Count)
            {
                T target = list[index];
                // Numbers items 1 to Count in list order through reflection. The named property
                // must exist and accept an int, otherwise the call throws.
                target.GetType().GetProperty(propName).SetValue(target, index + 1);
                index++;
            }
        }
        //첫번째 글자를 대문자또는 소문자로 만든다
        public static string SetFirstStr(this string strReplace, int type = 0)
        {
            if (type == 0)
            {//첫글자 소문자
                // An empty string throws here, since index 0 does not exist; for example "Name"
                // with type 0 becomes "name", and any type other than 0 uppercases.
                return Char.ToLower(strReplace[0]) + strReplace.Substring(1);
            }
            else
            {//첫글자 대문자
                return char.ToUpper(strReplace[0]) + strReplace.Substring(1);
            }
        }

        public static string GetFileName(this string sourceStr)
        {
            try
            {
                // Gives the last path segment without its extension, for example "C:\\a\\b.txt"
                // gives "b"; any exception gives "".
                return System.IO.Path.GetFileNameWithoutExtension(sourceStr);
            }
            catch
            {
                return "";
            }
        }
        #region 매치 - get , is , set
        public static MatchCollection GetMatchs(this Match sourceMatch, string matchRule)
        {
            // The Match overloads work on the matched text, which is trimmed by ToTString.
            return GetMatchs(sourceMatch.ToTString(), matchRule);
        }

        public static MatchCollection GetMatchs(this string sourceStr, string matchRule)
        {
            // The two-character text backslash-t in a pattern becomes \s\r\n, which matches one
            // whitespace character followed by CR and LF, not a tab.
            return Regex.Matches(sourceStr, matchRule.Replace("\\t", "\\s\\r\\n"));
        }

        public static MatchCollection GetMatchs(this string sourceStr, string[] matchRules)
        {

            // Tries the rules in order and returns the matches of the first rule that finds any.
            // If none does, it returns the empty result of the first rule. The caller's array
            // elements are rewritten in place, and an empty array throws at matchRules[0].
            for (int i = 0; i < matchRules.Length; i++)
            {
                matchRules[i] = matchRules[i].Replace("\\t", "\\s\\r\\n");
                if (Regex.Matches(sourceStr, matchRules[i]).Count > 0)
                {
                    return Regex.Matches(sourceStr, matchRules[i]);
                }
            }
            return Regex.Matches(sourceStr, matchRules[0]);
        }
        public static MatchCollection GetMatchs(this Match sourceMatch, string[] matchRules)
        {
            // Works like the string version, but on the trimmed text of the match.
            for (int i = 0; i < matchRules.Length; i++)
            {
                matchRules[i] = matchRules[i].Replace("\\t", "\\s\\r\\n");
                if (Regex.Matches(sourceMatch.ToTString(), matchRules[i]).Count > 0)
                {
                    return Regex.Matches(sourceMatch.ToTString(), matchRules[i]);
                }
            }
            return Regex.Matches(sourceMatch.ToTString(), matchRules[0]);
        }

        public static Match GetMatch(this Match sourceMatch, string matchRule)
        {
            return GetMatch(sourceMatch.ToTString(), matchRule);
        }

        public static Match GetMatch(this string sourceStr, string matchRule)
        {
            return Regex.Match(sourceStr, matchRule.Replace("\\t", "\\s\\r\\n"));
        }

        public static Match GetMatch(this string sourceStr, string[] matchRules)
        {
            // Returns the first successful Match among the rules; if none succeeds, it returns the
            // failed Match of rule 0, whose Success is false.
            for (int i = 0; i < matchRules.Length; i++)
            {
                matchRules[i] = matchRules[i].Replace("\\t", "\\s\\r\\n");
                if (Regex.Match(sourceStr, matchRules[i]).Success)
                {
                    return Regex.Match(sourceStr, matchRules[i]);
                }
            }
            return Regex.Match(sourceStr, matchRules[0]);
        }

        public static Match GetMatch(this Match sourceMatch, string[] matchRules)
        {
            for (int i = 0; i < matchRules.Length; i++)
            {
                matchRules[i] = matchRules[i].Replace("\\t", "\\s\\r\\n");
                if (Regex.Match(sourceMatch.ToTString(), matchRules[i]).Success)
                {
                    return Regex.Match(sourceMatch.ToTString(), matchRules[i]);
                }
            }
            return Regex.Match(sourceMatch.ToTString(), matchRules[0]);
        }
        public static bool IsMatch(this Match sourceMatch, string matchRule)
        {
            return IsMatch(sourceMatch.ToTString(), matchRule);
        }
        public static bool IsMatch(this string sourceStr, string matchRule)
        {
            // Uses the same "\t" rewrite as GetMatch, so both helpers read a pattern the same way.
            return Regex.IsMatch(sourceStr, matchRule.Replace("\\t", "\\s\\r\\n"));
        }
        public static string ReplaceMatch(this string sourceStr, string matchRule, string replaceVal)
        {
            // Unlike the other helpers, this passes matchRule unchanged, without the "\t" rewrite.
            return Regex.Replace(sourceStr, matchRule, replaceVal);
        }
        public static string SetMatch(this Match sourceMatch, string matchRule, string replaceVal)
        {
            return SetMatch(sourceMatch.ToTString(), matchRule, replaceVal);
        }
        public static string SetMatch(this string sourceStr, string matchRule, string replaceVal, bool isSetGroup = false)
        {

            // With isSetGroup, the pattern must define three groups: groups 1 and 3 are kept and
            // group 2 is replaced. replaceVal goes in afterwards through a placeholder, so any "$"
            // in it is not read as a group reference.
            if (isSetGroup)
            {
                var rule = Regex.Replace(sourceStr, matchRule.Replace("\\t", "\\s\\r\\n"), "$1<replace_val>$3");
                return rule.Replace("<replace_val>", replaceVal);
            }
            else
            {
                // Template mode, traced with "id=#&#{val}&". The #&# part is found and cut out,
                // {val} becomes "([^#&#]*?)", and the "#" signs are then dropped, which gives
                // "id=([^&]*?)&".
                var rule = matchRule.Replace(GetMatch(matchRule, "#[^#]*?#").ToTString(), "").Replace("{val}", "([^" + GetMatch(matchRule, "#[^#]*?#") + "]*?)").Replace("\\t", "\\s\\r\\n").Replace("#", "");
                // "(?ix)" is removed before the parentheses are rewritten, so its own brackets are
                // not split. Each "(" and ")" then becomes "#2#1", the whole is wrapped, and the
                // markers are restored. The example becomes "(?ix)(id=)([^&]*?)(&)", with groups
                // 1, 2 and 3 before, at and after the value.
                rule = rule.Replace("(?ix)", "");
                rule = rule.Replace("(", "#2#1");
                rule = rule.Replace(")", "#2#1");
                rule = "(?ix)(" + rule + ")";
                rule = rule.Replace("#1", "(");
                rule = rule.Replace("#2", ")");

                if (rule != "")
                {
                    // A MatchEvaluator puts replaceVal in literally between groups 1 and 3.
                    return Regex.Replace(sourceStr, rule, match => match.Groups[1].Value + replaceVal + match.Groups[3].Value);
                }
                else return sourceStr;
            }
        }
        #endregion


        public static string GetUnEscape(this string sourcestring)
        {
            return Regex.Unescape(sourcestring);
        }

        public static string CleanStr(this string sourceStr, int cutByte = 0)
        {
            // Removes every run of non-word characters, including whitespace and punctuation;
            // letters, digits, underscores and non-Latin letters remain.
            sourceStr = Regex.Replace(sourceStr, @"(?ix)[\W^\s]+", "");

            // ASCII letters, digits and whitespace weigh 1, and any other character weighs 2. The
            // character that would bring the total to cutByte is left out. Example with cutByte 4
            // and "ab가c": a gives 1, b gives 2, 가 gives 4 and stops, so the result is "ab".
            if (cutByte != 0)
            {
                string retStr = "";
                int curCutByte = 0;

                for (int ctr = 0; ctr < sourceStr.Length; ctr++)
                {
                    if ((sourceStr[ctr]).ToTString().IsMatch(@"(?ix)[a-z0-9\s]"))
                    {
                        curCutByte += 1;
                    }
                    else
                    {
                        curCutByte += 2;
                    }
                    if (curCutByte >= cutByte)
                    {
                        return retStr.Trim();
                    }
                    retStr += sourceStr[ctr].ToString();
                }
            }

            return sourceStr.Trim();
        }
        public static string DelLine(this string sourceStr)
        {
            // Line breaks are removed without a space, so "a\r\nb" becomes "ab".
            sourceStr = sourceStr.Replace("\r", "").Replace("\n", "");
            return sourceStr.Trim();
        }

        public static string CutIndex(this string sourceStr, int cutIndex=0)
        {
            // Drops the last character, so "abc" gives "ab"; an empty string throws.
            return sourceStr.Substring(0, sourceStr.Length - 1);
        }
        public static string CutStr(this string sourceStr, int cutByte = 0)
        {
            // Uses the same 1/2 byte weighting as CleanStr, but keeps punctuation and spaces, and
            // punctuation weighs 2.
            if (cutByte != 0)
            {
                string retStr = "";
                int curCutByte = 0;

                for (int ctr = 0; ctr < sourceStr.Length; ctr++)
                {
                    if ((sourceStr[ctr]).ToTString().IsMatch(@"(?ix)[a-z0-9\s]"))
                    {

                        curCutByte += 1;
                    }
                    else
                    {
                        curCutByte += 2;
                    }
                    if (curCutByte >= cutByte)
                    {
                        return retStr.Trim();
                    }
                    retStr += sourceStr[ctr].ToString();
                }
            }

            return sourceStr.Trim();
        }

        public static string SetHttps(this string strSet)
        {
            if (!Regex.IsMatch(strSet, "(?i)^https?://"))
            {
                return "https://" + strSet;
            }
            else
            {
                return strSet;
            }
        }

        public static void SetId<T>(this IList<T> list, string propName = "Id")
        {
            int index = 0;
            while (index < list.Count)
            {
                T target = list[index];
                // Same numbering from 1 for any IList; an ObservableCollection argument binds to
                // the more specific overload above and gets the same result.
                target.GetType().GetProperty(propName).SetValue(target, index + 1);
                index++;
            }
        }

    public static string SetHttp(this string strSet)
    {
        // Adds the prefix without checking, so text that already has a scheme gets a second one.
        return "http://" + strSet;
    }

        public static bool CheckEmpty<T>(this IList<T> list)
        {
            // Because extension methods are static calls, this works on a null receiver and
            // returns true.
            return list == null || list.Count == 0;
        }
        public static string GetFileFromUrl(this string sourceStr, string fileName = "", int index = 0)
        {
            var addStr = "";
            if (fileName == "")
            {
                // The timestamp goes to the second, so two calls in the same second with the same
                // index give the same name.
                addStr = DateTime.Now.ToString("yyyyMMddHHmmss") + index;

            }
            else
            {
                addStr = fileName + index;
            }
            // The extension comes from the end of sourceStr, so "a/b.PNG" with fileName "img" and
            // index 2 gives "img2.png". A URL with a query string after the extension gets the
            // default ".jpg".
            if (Regex.IsMatch(sourceStr, "(?ix).jpg$"))
            {
                addStr += ".jpg";
            }
            else if (Regex.IsMatch(sourceStr, "(?ix).jpeg$"))
            {
                addStr += ".jpeg";
            }
            else if (Regex.IsMatch(sourceStr, "(?ix).gif$"))
            {
                addStr += ".gif";
            }
            else if (Regex.IsMatch(sourceStr, "(?ix).png$"))
            {
                addStr += ".png";
            }
            else if (Regex.IsMatch(sourceStr, "(?ix).bmp$"))
            {
                addStr += ".bmp";
            }
            else
            {
                addStr += ".jpg";
            }
            return addStr;
        }
        public static T DeepClone<T>(this T obj)
        {
            // Copies by a Json.NET round trip with default settings, so only the members it
            // serializes survive. The copy is created as T even if obj is a derived type.
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(obj).ToTString());
        }
    }
}
