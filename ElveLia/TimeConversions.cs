/*
 * Converts between date strings and DateTime, keeping only the date part. String2DateTime reads a
 * "yyyy-MM-ddT…" string, the deprecated variant reads "MM/dd/yyyy …", and DateTime2String writes a
 * date with a fixed time and offset.
 */
using System;

namespace ElveLia
{
    public static class TimeConversions
    {
        public static DateTime String2DateTime_deprecated(string date)
        {
            // MM/dd/yyyy HH:mm:ss
            int i = date.IndexOf("/", StringComparison.Ordinal);
            int j = date.IndexOf("/", i + 1, StringComparison.Ordinal);
            int k = date.IndexOf(" ", j + 1, StringComparison.Ordinal);

            var month = int.Parse(date.Substring(0, i));
            var day = int.Parse(date.Substring(i + 1, j - i - 1));
            // If there is no space after the year, k is -1 and the rest of the string is taken as
            // the year.
            var year = int.Parse(k == -1 ? date.Substring(j + 1) : date.Substring(j + 1, k - j - 1));

            return new DateTime(year, month, day);
        }

        public static DateTime String2DateTime(string date)
        {
            // YYYY-MM-DDTHH:MM:SS
            char[] delimiters = { '-', 'T' };
            // Splitting on '-' and 'T' puts year, month and day in the first three parts; the time
            // and offset parts are ignored.
            var splitDate = date.Split(delimiters);

            int year = int.Parse(splitDate[0]);
            int month = int.Parse(splitDate[1]);
            int day = int.Parse(splitDate[2]);

            return new DateTime(year, month, day);
        }

        public static string DateTime2String(DateTime date)
        {
            // YYYY-MM-DDTHH:MM:SS
            return string.Format("{0:00}", date.Year) + "-" + string.Format("{0:00}", date.Month) + "-" + string.Format("{0:00}", date.Day) + "T01:00:00+01:00";
        }
    }
}
