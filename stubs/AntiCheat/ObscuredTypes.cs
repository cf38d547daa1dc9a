// Stand-in for the anti-cheat toolkit's obscured types (CodeStage.AntiCheat.ObscuredTypes): each value is held XOR-masked
// with a random key of its own and converts to and from the plain type.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// Unlike the toolkit's obscured types, none of these stubs watches for tampering or reports to
    /// a cheating detector; they only mask the value.
    /// </summary>
    public struct ObscuredInt : IEquatable<ObscuredInt>
    {
        private int _key, _masked;

        private ObscuredInt(int value)
        {
            _key = Random.Shared.Next();
            _masked = value ^ _key;
        }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt o) { return o._masked ^ o._key; }
        public static ObscuredInt operator ++(ObscuredInt o) { return (int)o + 1; }
        public bool Equals(ObscuredInt other) { return (int)this == (int)other; }
        public override bool Equals(object obj) { return obj is ObscuredInt o && Equals(o); }
        public override int GetHashCode() { return ((int)this).GetHashCode(); }
        public override string ToString() { return ((int)this).ToString(); }
    }

    /// <summary>
    /// No Equals or GetHashCode here or in the float and bool stubs, unlike the toolkit's types:
    /// the default struct Equals compares the random key and masked fields, so two equal values
    /// almost always compare unequal.
    /// </summary>
    public struct ObscuredLong
    {
        private long _key, _masked;

        private ObscuredLong(long value)
        {
            _key = Random.Shared.NextInt64();
            _masked = value ^ _key;
        }

        public static implicit operator ObscuredLong(long value) { return new ObscuredLong(value); }
        public static implicit operator long(ObscuredLong o) { return o._masked ^ o._key; }
        public static ObscuredLong operator ++(ObscuredLong o) { return (long)o + 1; }
        public override string ToString() { return ((long)this).ToString(); }
    }

    public struct ObscuredFloat
    {
        private int _key, _masked;

        private ObscuredFloat(float value)
        {
            _key = Random.Shared.Next();
            _masked = BitConverter.SingleToInt32Bits(value) ^ _key;
        }

        public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
        public static implicit operator float(ObscuredFloat o) { return BitConverter.Int32BitsToSingle(o._masked ^ o._key); }
        public override string ToString() { return ((float)this).ToString(); }
    }

    public struct ObscuredBool
    {
        private int _key, _masked;

        private ObscuredBool(bool value)
        {
            _key = Random.Shared.Next();
            _masked = (value ? 1 : 0) ^ _key;
        }

        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
        public static implicit operator bool(ObscuredBool o) { return (o._masked ^ o._key) != 0; }
        public override string ToString() { return ((bool)this).ToString(); }
    }

    /// <summary>Null converts to and from the default value.</summary>
    public struct ObscuredString
    {
        private char _key;
        private char[] _masked;

        private ObscuredString(string value)
        {
            _key = (char)Random.Shared.Next(1, char.MaxValue);
            _masked = value.ToCharArray();
            for (int i = 0; i < _masked.Length; i++)
            {
                _masked[i] ^= _key;
            }
        }

        public static implicit operator ObscuredString(string value) { return value == null ? default : new ObscuredString(value); }

        public static implicit operator string(ObscuredString o)
        {
            if (o._masked == null)
            {
                return null;
            }
            char[] chars = (char[])o._masked.Clone();
            for (int i = 0; i < chars.Length; i++)
            {
                chars[i] ^= o._key;
            }
            return new string(chars);
        }

        public override string ToString() { return this; }
    }
}
