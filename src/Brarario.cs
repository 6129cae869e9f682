/*
 * Defines the small value types the configs are built from: a tick-based Duration, a Fix32 with 16
 * fraction bits, tile and height wrappers and the four axis directions. Int and float extensions
 * build these types. Lyst collects items one at a time and hands out an ImmutableArray copy, which
 * turns a list built step by step into a read-only array for a config.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Brarario.Collections.ImmutableCollections;

namespace Brarario {
    /// <summary>
    /// A length of simulation time in ticks.
    /// </summary>
    public readonly struct Duration {
        public const int TICKS_PER_SECOND = 10;

        public readonly int Ticks;

        public Duration(int ticks) {
            Ticks = ticks;
        }

        public static Duration FromMin(float minutes) {
            // Minutes become ticks at 60 seconds per minute and TICKS_PER_SECOND ticks per second,
            // rounded to the nearest tick with ties to even. So 0.5 gives 300 and 2 gives 1200.
            return new Duration((int)Math.Round(minutes * 60 * TICKS_PER_SECOND));
        }
    }

    /// <summary>
    /// A fixed-point number with 16 fractional bits.
    /// </summary>
    public readonly struct Fix32 {
        public const int FRACTION_BITS = 16;

        public readonly int RawValue;

        public Fix32(int rawValue) {
            RawValue = rawValue;
        }
    }

    public readonly struct RelTile1i {
        public readonly int Value;

        public RelTile1i(int value) {
            Value = value;
        }
    }

    public readonly struct HeightTilesI {
        public readonly int Value;

        public HeightTilesI(int value) {
            Value = value;
        }
    }

    /// <summary>
    /// One of the four axis directions.
    /// </summary>
    public readonly struct Direction90 {
        public static readonly Direction90 PlusX = new Direction90(1, 0);
        public static readonly Direction90 MinusX = new Direction90(-1, 0);
        public static readonly Direction90 PlusY = new Direction90(0, 1);
        public static readonly Direction90 MinusY = new Direction90(0, -1);

        public readonly int X;
        public readonly int Y;

        /// <summary>
        /// The constructor is private, so the four statics are the only directions built here.
        /// default(Direction90) still exists, with X and Y both 0.
        /// </summary>
        private Direction90(int x, int y) {
            X = x;
            Y = y;
        }

        /// <summary>
        /// Parses "+X", "-X", "+Y" or "-Y"; anything else gives null.
        /// </summary>
        public static Direction90? FromString(string str) {
            // A null string matches no case and also yields null.
            switch (str) {
                case "+X": return PlusX;
                case "-X": return MinusX;
                case "+Y": return PlusY;
                case "-Y": return MinusY;
                default: return null;
            }
        }
    }

    public static class NumberExtensions {
        public static Duration Ticks(this int ticks) {
            return new Duration(ticks);
        }

        public static HeightTilesI TilesHigh(this int tiles) {
            return new HeightTilesI(tiles);
        }

        public static Fix32 ToFix32(this float value) {
            // Scales by 2^16 and rounds: 0.6f gives 0.6 × 65536 = 39321.6, which becomes the raw
            // value 39322.
            return new Fix32((int)Math.Round(value * (1 << Fix32.FRACTION_BITS)));
        }
    }
}

namespace Brarario.Collections {
    public class Lyst<T> {
        private readonly List<T> m_items = new List<T>();

        public void Add(T item) {
            m_items.Add(item);
        }

        public ImmutableArray<T> ToImmutableArray() {
            // ToArray copies the items, so anything added to the Lyst afterwards does not show up
            // in arrays already handed out.
            return new ImmutableArray<T>(m_items.ToArray());
        }
    }
}

namespace Brarario.Collections.ImmutableCollections {
    public sealed class ImmutableArray<T> : IEnumerable<T> {
        private readonly T[] m_items;

        /// <summary>
        /// Keeps the given array without copying it. The constructor is internal, so only code in
        /// this assembly, such as Lyst, can wrap an array.
        /// </summary>
        internal ImmutableArray(T[] items) {
            m_items = items;
        }

        public int Length => m_items.Length;

        /// <summary>
        /// An index outside 0 to Length - 1 throws IndexOutOfRangeException from the underlying
        /// array.
        /// </summary>
        public T this[int index] => m_items[index];

        public IEnumerator<T> GetEnumerator() {
            return ((IEnumerable<T>)m_items).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
    }
}

namespace Brarario.Logging {
    [Flags]
    public enum LogType {
    }
}
