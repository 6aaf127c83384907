// Stand-in for Java.Util.ArrayList: a list of Java objects.
using System.Collections;
using System.Collections.Generic;

namespace Java.Util
{
    public class ArrayList : Java.Lang.Object
    {
        readonly List<Java.Lang.Object> items = new List<Java.Lang.Object>();

        public ArrayList() { }
        public ArrayList(ICollection c) { foreach (var o in c) items.Add((Java.Lang.Object)o); }

        /// <summary>
        /// Throws ArgumentOutOfRangeException, not IndexOutOfBoundsException.
        /// </summary>
        public Java.Lang.Object Get(int index) => items[index];
        public int Size() => items.Count;
        public bool Add(Java.Lang.Object o) { items.Add(o); return true; }
    }
}
