/*
 * Turns server profile JSON into Profile objects and maps their grid layout enum onto
 * Manager.Greed values. FromJsonObject first collects the "Cells" array into a position-to-camera
 * dictionary, then reads Id, GridType and Name from the same token.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Core.Helpers.Profiles
{
    public static class GridTypesExtension
    {
        /// <summary>
        /// Several layouts share one Greed value. For example, GridType3 and GridType4 both give
        /// Four, and GridType4x2 gives Eight like GridType7. Any value not listed falls back to
        /// List.
        /// </summary>
        public static Manager.Greed ConvertToGreed(this GridTypes gridTypes)
        {
            switch (gridTypes)
            {
                case GridTypes.GridType1:return Manager.Greed.One;
                case GridTypes.GridType2:return Manager.Greed.Two;
                case GridTypes.GridType3:
                case GridTypes.GridType4: return Manager.Greed.Four;
                case GridTypes.GridType1x4:
                case GridTypes.GridType6: return Manager.Greed.SixCustom;
                case GridTypes.GridType2X4:
                case GridTypes.GridType3x2: return Manager.Greed.Six;
                case GridTypes.GridType7:return Manager.Greed.Eight;
                case GridTypes.GridType8:return Manager.Greed.EightCustom;
                case GridTypes.GridType4x2:return Manager.Greed.Eight;
                case GridTypes.GridType9:
                case GridTypes.GridType10:
                case GridTypes.GridType12:
                case GridTypes.GridType13:return Manager.Greed.Fifteen;
                default:return Manager.Greed.List;
            }
        }
    }

    public class Profile
    {
        private const string IdKey = "Id";
        private const string GridTypeKey = "GridType";
        private const string NameKey = "Name";

        /// <summary>
        /// The cameras are stored under the JSON key "Cells", not "Cameras".
        /// </summary>
        private const string CamerasKey = "Cells";
        private const string CameraIdKey = "CameraId";
        private const string CameraPositionKey = "Position";

        /// <summary>
        /// A fresh Guid applies to profiles built in code. FromJsonObject always replaces it with
        /// the id from JSON.
        /// </summary>
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Name { get; set; }
        public GridTypes GridType { get; set; }
        public Dictionary<int, Guid> Cameras { get; set; } = new Dictionary<int, Guid>();

        public static Profile FromJsonObject(JToken jsonObject)
        {
            var cameras = new Dictionary<int, Guid>();
            // A missing "Cells" key yields null here, and the foreach then throws. If two cells
            // share a position, the later one wins because the indexer overwrites.
            foreach (var cam in (JArray)jsonObject[CamerasKey])
            {
                var camId = cam[CameraIdKey].ToObject<Guid>();
                var position = cam[CameraPositionKey].ToObject<int>();
                cameras[position] = camId;
            }

            return new Profile
            {
                Id = jsonObject[IdKey].ToObject<Guid>(),
                GridType = jsonObject[GridTypeKey].ToObject<Profiles.GridTypes>(),
                Name = jsonObject[NameKey].ToObject<string>(),
                Cameras = cameras
            };
        }
    }
}
