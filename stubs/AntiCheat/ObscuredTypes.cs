// Stand-in for the anti-cheat plug-in's obscured value types (CodeStage.AntiCheat.ObscuredTypes).
// Each holds a plain value: hiding values from memory scanners is not this project's work.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredInt
    {
        /// <summary>
        /// Serialized as the plain number, unlike the plug-in, which serializes the value encrypted
        /// together with its key.
        /// </summary>
        [SerializeField] private int value;

        public ObscuredInt(int value)
        {
            this.value = value;
        }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt obscured) { return obscured.value; }
        public static ObscuredInt operator ++(ObscuredInt obscured) { return new ObscuredInt(obscured.value + 1); }

        public override string ToString() { return value.ToString(); }
    }

    [Serializable]
    public struct ObscuredFloat
    {
        [SerializeField] private float value;

        public ObscuredFloat(float value)
        {
            this.value = value;
        }

        public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
        public static implicit operator float(ObscuredFloat obscured) { return obscured.value; }

        public override string ToString() { return value.ToString(); }
    }

    [Serializable]
    public struct ObscuredBool
    {
        [SerializeField] private bool value;

        public ObscuredBool(bool value)
        {
            this.value = value;
        }

        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
        public static implicit operator bool(ObscuredBool obscured) { return obscured.value; }

        public override string ToString() { return value.ToString(); }
    }
}
