// Stand-in for Java.Nio.Buffer and ByteBuffer: a byte array with position and limit, as in Java.
using System;

namespace Java.Nio
{
    public abstract class Buffer : Java.Lang.Object
    {
        int position, limit;

        protected Buffer(int capacity) { Capacity = capacity; limit = capacity; }

        public int Capacity { get; }

        public int Position() => position;
        public Buffer Position(int newPosition)
        {
            if (newPosition < 0 || newPosition > limit) throw new Java.Lang.IllegalArgumentException();
            position = newPosition;
            return this;
        }

        public int Limit() => limit;
        public Buffer Limit(int newLimit)
        {
            if (newLimit < 0 || newLimit > Capacity) throw new Java.Lang.IllegalArgumentException();
            limit = newLimit;
            if (position > limit) position = limit;
            return this;
        }

        public int Remaining() => limit - position;

        public Buffer Clear()
        {
            position = 0;
            limit = Capacity;
            return this;
        }

        protected int Advance(int count)
        {
            if (count > Remaining()) throw new BufferOverflowException();
            int at = position;
            position += count;
            return at;
        }
    }

    public class ByteBuffer : Buffer
    {
        readonly byte[] array;

        ByteBuffer(byte[] array) : base(array.Length) { this.array = array; }

        /// <summary>
        /// A negative capacity fails with .NET's OverflowException here, not Java's
        /// IllegalArgumentException.
        /// </summary>
        public static ByteBuffer Allocate(int capacity) => new ByteBuffer(new byte[capacity]);
        public static ByteBuffer Wrap(byte[] array) => new ByteBuffer(array);

        public ByteBuffer Put(byte[] src, int offset, int length)
        {
            System.Array.Copy(src, offset, array, Advance(length), length);
            return this;
        }

        public ByteBuffer Put(int index, sbyte b)
        {
            // Throws .NET's IndexOutOfRangeException where Java throws IndexOutOfBoundsException,
            // and bad offsets in the array methods fail with Array.Copy's exceptions.
            if (index < 0 || index >= Limit()) throw new IndexOutOfRangeException();
            array[index] = (byte)b;
            return this;
        }

        public ByteBuffer Get(byte[] dst) => Get(dst, 0, dst.Length);

        public ByteBuffer Get(byte[] dst, int offset, int length)
        {
            if (length > Remaining()) throw new BufferUnderflowException();
            System.Array.Copy(array, Advance(length), dst, offset, length);
            return this;
        }
    }

    public class BufferOverflowException : Java.Lang.RuntimeException { }

    public class BufferUnderflowException : Java.Lang.RuntimeException { }
}
