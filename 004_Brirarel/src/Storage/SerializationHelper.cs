using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Manager;

namespace Brirarel.Storage
{
    public static class SerializationHelper
    {
        /// <summary>
        /// Find a specific arrays of bytes in a byte array
        /// </summary>
        /// <param name="arraySource">The source array, which will be parsed to find the matching arrays of bytes</param>
        /// <param name="arrayPattern">The pattern of bytes to match, this is the pattern that we are looking for</param>
        /// <param name="startIndex">The starting offset in the source array for our scan</param>
        /// <param name="count">Number of bytes to match of the pattern from source offset</param>
        /// <returns>Returns the index of the beginning of the pattern in the source array</returns>
        
        public static int FindArray(byte[] arraySource, byte[] arrayPattern, int startIndex, int count)
        {
            if (arraySource == null)
                throw new ArgumentNullException("arraySource");
            if (arrayPattern == null)
                throw new ArgumentNullException("arrayPattern");
            if (count < 0)
                throw new ArgumentOutOfRangeException("count");
            // startIndex may equal the length, where the count check then returns -1 unless the
            // pattern is empty.
            if (startIndex < 0 || startIndex > arraySource.Length)
                throw new ArgumentOutOfRangeException("startIndex");

            //We can't find pattern is count is less than patern size
            if (count < arrayPattern.Length)
                return -1;

            // Exclusive end of the scan, e.g. startIndex 10 and count 20 scan up to 30, so the
            // last start checked is 30 - patternLength.
            var indexMax = count + startIndex;

            //Let's calculate our last possible starting index to look for. We take count
            // and substract pattern lenght from it. (We don't want to look any further)
            int length = indexMax - arrayPattern.Length;

            //Iterate through and look for a match
            for (int i = startIndex; i <= length; i++)
            {
                if (PatternExists(arraySource, i, arrayPattern))
                    return i;
            }

            return -1;
        }

        //Function to check if pattern exists at a given offset in an array
        private static bool PatternExists(byte[] arraySource, int arrayOffset, byte[] arrayPattern)
        {

            for (int i = 0; i < arrayPattern.Length; i++)
            {
                if (arraySource[arrayOffset + i] != arrayPattern[i])
                    return false;
            }

            return true;
        }

        //Mark that's all
        static bool IsEndOfData(byte[] byteArray, ref int currentPos, int len, List<Server> serverList, Server server)
        {
            if (len == 0)
            {
                currentPos++;
                return false;
            }

            if (byteArray[currentPos + len] == 0x09)
            {
                if (byteArray[currentPos + len + 6] != 0x25)
                {
                    serverList.Add(server);
                    currentPos += len + 6;
                    return true;
                }
                // At 0x25 the record holds no login, so the caller skips reading the user name.
                _haveLogin = false;
                currentPos += 5;
            }
            currentPos += len + 6;
            return false;
        }

        //Server file parser
        public static List<Server> GetServersFromFile(string path)
        {
            var sonarServerList = new List<Server>();
            var startOfsset = 0;
            var byteArray = File.ReadAllBytes(path);

            while (true)
            {
                //Find address 
                var startOfData = FindArray(byteArray, AddresStartPatern, startOfsset, byteArray.Length - startOfsset);

                if (startOfData == -1)
                    break;

                var server = new Server()
                {
                    IsActive = true,
                    IsDemo = false,
                    FindServ = Guid.NewGuid(),
                    Stat = ServerStat.Off,
                    EnablePushNotification = null
                };

                // Reset for every record, because IsEndOfData clears it only for the record it is
                // looking at.
                _haveLogin = true;

                startOfsset = startOfData;

                var strLen = byteArray[startOfsset - 1];
                server.Address = Encoding.UTF8.GetString(byteArray, startOfsset, strLen);

                if (server.Address.Contains("demo.brirarel.com"))
                    server.IsDemo = true;

                if (IsEndOfData(byteArray, ref startOfsset, strLen, sonarServerList, server)) continue;

                //Server name
                strLen = byteArray[startOfsset - 1];
                server.ServerName = Encoding.UTF8.GetString(byteArray, startOfsset, strLen);

                if (IsEndOfData(byteArray, ref startOfsset, strLen, sonarServerList, server)) continue;

                if (_haveLogin)
                {
                    strLen = byteArray[startOfsset - 1];
                    server.UserName = Encoding.UTF8.GetString(byteArray, startOfsset, strLen);

                    if (IsEndOfData(byteArray, ref startOfsset, strLen, sonarServerList, server))
                    {
                        continue;
                    }
                }

                strLen = byteArray[startOfsset - 1];
                server.Password = Encoding.UTF8.GetString(byteArray, startOfsset, strLen);
                // Moves past the password and its gap so the next search starts after this record.
                startOfsset += strLen + 6;

                sonarServerList.Add(server);
            }

            return sonarServerList;
        }

        private static readonly byte[] AddresStartPatern = { 0x68, 0x74, 0x74, 0x70 }; // http
        /// <summary>
        /// Shared static state, so two parses running at once would affect each other.
        /// </summary>
        static bool _haveLogin = true;
    }
}
