/*
 * Parses the query part of a URL into a dictionary of keys and decoded values. ProcessParam
 * decodes every key and value. ParseQuery keeps only the first occurrence of each key. It swallows
 * any exception and returns whatever it had collected by then, so callers get an empty or partial
 * dictionary instead of an error.
 */
using System;
using System.Collections.Generic;

namespace Core.Helpers.Helpers
{
    public static class HttpRequestParamsParser
    {
        /// <summary>
        /// Turns '+' into a space before percent-decoding, then trims and removes every double
        /// quote. For example, "%22a+b%22 " becomes "\"a b\" " after decoding and "a b" at the end.
        /// If any step throws, the untouched input is returned.
        /// </summary>
        private static string ProcessParam(string val)
        {
            var origin = val;
            try
            {
                val = val.Replace("+", " ");

                return Uri.UnescapeDataString(val).Trim().Replace("\"", "");
            }
            catch (Exception)
            {
                return origin;
            }
        }

        /// <summary>
        /// Радикальный и самый быстрый способ парсинга строки запроса
        /// </summary>
        public static Dictionary<string, string> ParseQuery(string query)
        {
            var parameters = new Dictionary<string, string>();
            // A null query makes IndexOf throw; the empty catch below turns that into an empty
            // dictionary.
            try
            {
                // Everything up to and including the first '?' is dropped. A string without '?',
                // such as a bare "a=1", yields an empty dictionary.
                var index = query.IndexOf('?');
                if (index == -1)
                {
                    return parameters;
                }
                query = query.Substring(index + 1, query.Length - index - 1);
                if (string.IsNullOrEmpty(query))
                {
                    return parameters;
                }

                // A query with neither '&' nor '=' becomes one key with a null value, and that key
                // is not lower-cased; "?Flag" gives {"Flag": null}.
                if (query.Contains("&") || query.Contains("="))
                {
                    var parts = query.Split('&');
                    foreach (var part in parts)
                    {
                        if (part.Contains("="))
                        {
                            // Splitting into at most two pieces keeps later '=' signs in the
                            // value, so "a=b=c" gives key "a" and value "b=c". Parts without '=',
                            // like the "x" in "?a=1&x", are skipped.
                            var keyAndValue = part.Split(new[] { '=' }, 2);
                            var key = ProcessParam(keyAndValue[0]).ToLowerInvariant();
                            // Keys are compared after lower-casing, and the first one wins:
                            // "?A=1&a=2" yields a → "1".
                            if (!parameters.ContainsKey(key))
                            {
                                string val = null;
                                if (keyAndValue.Length > 1)
                                    val = ProcessParam(keyAndValue[1]);
                                parameters.Add(key, val);
                            }
                        }
                    }
                }
                else
                {
                    parameters.Add(ProcessParam(query), null);
                }
            }
            catch (Exception)
            {

            }
            return parameters;
        }
    }
}
