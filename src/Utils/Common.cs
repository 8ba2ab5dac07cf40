/*
 * Parses text into JSON, trying an object first and then an array. It returns a JObject, a JArray,
 * or null when neither parse succeeds.
 */
using Newtonsoft.Json.Linq;
using System;

namespace SnsPro.Utils
{
    class Common
    {
        public static Object ParseJsonData(String Text)
        {
            JObject parsingObj = null;
            JArray parsingArray = null;

            Object parsingData = null;

            try
            {
                parsingObj = JObject.Parse(Text);

                parsingData = parsingObj;
            }
            catch (Newtonsoft.Json.JsonReaderException)
            {
                // Only reader errors fall through to the array attempt, so text such as "[1,2]"
                // ends up as a JArray, while invalid text gives null.
                try
                {
                    parsingArray = JArray.Parse(Text);

                    parsingData = parsingArray;

                }
                catch (Newtonsoft.Json.JsonReaderException)
                {
                    parsingData = null;
                }
            }

            return parsingData;
        }


        public static JArray GetCampains()
        {
            return null;
        }
    }
}
