namespace Core.Helpers.Profiles
{
    /// <summary>
    /// The numbers are explicit and do not match the camera counts in the names; for example,
    /// GridType8 is 9. Keep existing values unchanged and add new ones at the end.
    /// </summary>
    public enum GridTypes
    {
        GridTypeUnknown = 0,
        GridType1 = 1,
        GridType2 = 2,
        GridType3 = 3,
        GridType4 = 4,
        GridType3x2 = 5,
        GridType6 = 6,
        GridType7 = 7,
        GridType4x2 = 8,
        GridType8 = 9,
        GridType9 = 10,
        GridType10 = 11,
        GridType12 = 12,
        GridType13 = 13,
        GridType16 = 14,
        GridType17 = 15,
        GridType20 = 16,
        GridType24 = 17,
        GridType25 = 18,
        GridType30 = 19,
        GridType36 = 20,
        GridType42 = 21,
        GridType49 = 22,
        GridType56 = 23,
        GridType64 = 24,
        GridType100 = 25,
        GridType110 = 26,
        GridType1x4 = 27,
        GridType256 = 28,
        /// <summary>
        /// A double camera with a full-screen picture, plus one with a full-screen inset.
        /// </summary>
        GridType262 = 29, // двойная камера с картинкой на весь экран и одна со вставкой на весь экран
        GridType2X4 = 30,
        /// <summary>
        /// Two cameras on half the screen each and one on a quarter of the screen.
        /// </summary>
        GridType12X11 = 31, // две камеры на полэкрана и одна на четверть экрана
    }
}
