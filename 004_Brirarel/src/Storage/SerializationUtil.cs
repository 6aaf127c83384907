/*
 * Persists app data as BinaryFormatter files in the Personal special folder, one file per
 * SerializationFileType. The Save overloads and SaveLogMessages funnel into Serialize, and the
 * Read methods funnel into Deserialize. Deserialize returns a bare object when the file is missing
 * or unreadable, so each reader casts with as and substitutes an empty collection, except
 * ReadLogMessages, which then yields null. Server lists get extra handling: a failed binary read
 * falls back to SerializationHelper's byte parser, and loaded lists are stripped of null servers
 * and null views.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Manager;
using Core.PushNotification;

namespace Brirarel.Storage
{
    public static class SerializationUtil
    {
        public static void Save(this List<Server> servers)
        {
            Serialize(servers, SerializationFileType.Servers);
        }

        public static void SaveLogMessages(INotificationMessage[] messages)
        {
            Serialize(messages, SerializationFileType.Messages);
        }

        public static INotificationMessage[] ReadLogMessages()
        {
            // No file, or a file holding another type, gives null here, because the bare object
            // from Deserialize does not cast.
            return Deserialize(SerializationFileType.Messages) as INotificationMessage[];
        }
        
        public static List<Server> ReadServers()
        {
            try
            {
                // Example: with no servers.bin, Deserialize returns a bare object, the as cast
                // gives null, and ClearInvalidServer turns the substituted empty list into the
                // result.
                return ClearInvalidServer(Deserialize(SerializationFileType.Servers) as List<Server> ?? new List<Server>());
            }
            catch (Exception ex)
            {
                // Deserialize catches its own errors, so this mainly covers the cleaning step; the
                // method returns a list on every path, never null.
                ApplicationManager.Log.LogError(ex, "2862a328-202a-4f7f-93b0-f5373e924e9a", "Couldn't to read the servers list from local config", true);
                return new List<Server>();
            }
        }
        
        public static void Save(this Dictionary<Guid, MultipictureFrameWrapper> lastFrames)
        {
            Serialize(lastFrames, SerializationFileType.LastFrames);
        }

        public static object Deserialize(SerializationFileType fileType)
        {
            // Declared outside the try so that the catch can hand the same path to the fallback
            // parser.
            var path = string.Empty;
            try
            {
                path = GetPath(fileType);
                if (File.Exists(path))
                {
                    using (var stream = File.Open(path, FileMode.Open))
                    {
                        var binaryFormatter = new BinaryFormatter();
                        return binaryFormatter.Deserialize(stream);
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the servers file gets a second attempt: its raw bytes go to
                // SerializationHelper.GetServersFromFile, and when that succeeds the first
                // exception is not logged.
                try
                {
                    if (fileType == SerializationFileType.Servers)
                        return SerializationHelper.GetServersFromFile(path);
                }
                catch (Exception e)
                {
                    ApplicationManager.Log.LogError(e, "dsaasdas-hgghg-trtrtr-tr-rtrwew", "Функция парсинга конфига сервера");
                    // Returning a bare object makes the cast in ReadServers give null, so it falls
                    // back to an empty list.
                    return new object();
                }
                ApplicationManager.Log.LogError(ex, "db8edf3d-a827-453e-9ae2-c8a4db752f7d", "Функция десериализации объекта");
            }
            // Reached when the file does not exist or a non-server read failed; callers treat the
            // bare object as no data.
            return new object();
        }

        public static Dictionary<Guid, MultipictureFrameWrapper> ReadLastFrames()
        {
            return Deserialize(SerializationFileType.LastFrames) as Dictionary<Guid, MultipictureFrameWrapper> ?? new Dictionary<Guid, MultipictureFrameWrapper>();
        }

        /// <summary>
        /// Example: [A, null, B] becomes [A, B], and a null or empty input gives an empty list;
        /// each remaining server then has its views checked.
        /// </summary>
        private static List<Server> ClearInvalidServer(List<Server> deserializedServers)
        {
            if (deserializedServers == null || deserializedServers.Count <= 0)
                deserializedServers = new List<Server>();

            var validatedServers = deserializedServers.Where(s => s != null).ToList();

            foreach (var item in validatedServers)
            {
                ClearInvalidViews(item);
            }
            return validatedServers;
        }

        private static void ClearInvalidViews(Server deserializedServer)
        {
            // A server with a null or empty view list gets a fresh list passed to
            // CreateDefaultViews; otherwise only null entries are dropped, keeping the order of
            // the rest.
            if (deserializedServer.Views == null || deserializedServer.Views.Count <= 0)
            {
                deserializedServer.Views = new List<UserView>();
                deserializedServer.CreateDefaultViews(true);
            }
            else
            {
                deserializedServer.Views = deserializedServer.Views.Where(v => v != null).ToList();
            }
        }

        private static void Serialize(object serializeObj, SerializationFileType fileType)
        {
            try
            {
                // The object is written to a temporary file first, which then replaces the file,
                // so a failed write is logged only and leaves the old data in place.
                var path = GetPath(fileType);
                // FileMode.Create truncates a temporary file left by an earlier failed write, for
                // example servers.bin.tmp.
                using (var fs = new FileStream(path + ".tmp", FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
                {
                    var binaryFormatter = new BinaryFormatter();
                    binaryFormatter.Serialize(fs, serializeObj);
                }
                // The overwrite flag lets the move replace an existing target file.
                File.Move(path + ".tmp", path, true);
            }
            catch (Exception ex)
            {
                ApplicationManager.Log.LogError(ex, "fcd66309-905a-47d4-bca9-9d72c918a6fc", "Ошибка сериализации объекта");
            }
        }

        private static string GetPath(SerializationFileType fileType)
        {
            var documentPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            var fileName = string.Empty;
            switch (fileType)
            {
                case SerializationFileType.Servers:
                    fileName = "servers.bin";
                    break;
                case SerializationFileType.Settings:
                    fileName = "settings.bin";
                    break;
                case SerializationFileType.Messages:
                    fileName = "messages.bin";
                    break;
                case SerializationFileType.LastFrames:
                    fileName = "frames.bin";
                    break;
            }
            return Path.Combine(documentPath, fileName);
        }
    }
}
