using System;
using System.Collections.Generic;

namespace velterio.Helpers
{
    public static class ArrayConversionHelper
    {
        /// <summary>
        /// Saved strings are split with these exact values, so changing one stops earlier saved
        /// text from splitting the same way.
        /// </summary>
        public static string defaultSeperator = "__,__";
        public static string listSeperator = "@|@";
        public static string boxSeperator = "@,@";

        /// <summary>
        /// Converts Array to a string with a specified seperator between each line.
        /// </summary>
        /// <returns>The array to string.</returns>
        /// <param name="array">Array.</param>
        /// <param name="seperator">Seperator.</param>
        public static string convertArrayToString(string[] array, string seperator = "")
        {
            // A null or empty separator falls back to defaultSeperator. Example: {"a","b"} gives
            // "a__,__b", and an empty array gives "". An item that itself contains the separator
            // comes back as two items.
            if (string.IsNullOrEmpty(seperator))
            {
                seperator = defaultSeperator;
            }
            string returnStr = "";
            for (int i = 0; i < array.Length; i++)
            {
                returnStr += array[i];

				if (i < array.Length - 1)
				{
					returnStr += seperator;
				}
            }

            return returnStr;
        }

        /// <summary>
        /// Converts string to an array using a specified seperator between each item.
        /// </summary>
        /// <returns>The string to array.</returns>
        /// <param name="str">String.</param>
        /// <param name="seperator">Seperator.</param>
        public static string[] convertStringToArray(string str, string seperator = "")
        {
            if (string.IsNullOrEmpty(seperator))
            {
                seperator = defaultSeperator;
            }

            // A null string is treated as empty, which splits to one empty item, not an empty
            // array. StringSplitOptions.None keeps empty items: "a__,____,__b" gives {"a","","b"}.
            if (str == null)
            {
                str = "";
            }

            return str.Split(new string[] { seperator }, StringSplitOptions.None);
        }

        /// <summary>
        /// Add to a normalized array. This only works on normalized arrays. (Arrays that contain [] between each value).
        /// </summary>
        /// <returns>The to normalized array.</returns>
        /// <param name="value">Value.</param>
        /// <param name="array">Array.</param>
        public static string AddToNormalizedArray(string value, string array)
        {
            // The normalized form wraps each value in brackets, as in "[3][12]". Matching on the
            // bracketed token keeps "[1]" from matching inside "[11]". A value already present is
            // not added again.
            var str = "[" + value + "]";

            if (!array.Contains(str))
            {
                array += str;
            }

            return array;
        }
		/// <summary>
		/// Remove from normalized array. This method only works on normalized arrays (arrays that have [] between each value).
		/// </summary>
		/// <returns>The from normalized array.</returns>
		/// <param name="value">Value.</param>
		/// <param name="array">Array.</param>
		public static string RemoveFromNormalizedArray(string value, string array)
        {
			var str = "[" + value + "]";

			if (array.Contains(str))
			{
				// Replace removes every occurrence of the token, not just the first.
				array = array.Replace(str, "");
			}

			return array;
		}

        /// <summary>
        /// Converst a string to an int array based on string database column defs
        /// </summary>
        /// <returns>The string to normalized int array.</returns>
        /// <param name="array">Array.</param>
        public static int[] ConvertStringToNormalizedIntArray(string array)
        {
            // Example: "[3][12]" becomes "[3][12", then "3]12", then {"3","12"}. The input
            // is a run of bracketed integers; an empty string gives an empty array.
            if (string.IsNullOrEmpty(array))
            {
                return new int[] { };
            }
            array = array.TrimEnd(']');
            array = array.Replace("[", "");
            var delimitedArray = array.Split(']');
            var list = new List<int>();
            if(delimitedArray == null){
                delimitedArray = new string[]{};
            }
            foreach(var item in delimitedArray){
                list.Add(int.Parse(item));
            }

            return list.ToArray();

        }

        /// <summary>
        /// Converts an int array to a string based on string database column defs
        /// </summary>
        /// <returns>The normalized int array to string.</returns>
        /// <param name="array">Array.</param>
        public static string ConvertNormalizedIntArrayToString(int[] array)
        {
            string str = "";
            // Duplicates are dropped and first-seen order is kept: {3,12,3} gives "[3][12]".
            foreach(int val in array){
                var strVal = "[" + val.ToString() + "]";
                if(!str.Contains(strVal)){

                    str += strVal;
                }
            }

            return str;
        }
    }
}
