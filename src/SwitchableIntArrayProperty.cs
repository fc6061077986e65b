/*
 * Holds an unchanging named list of integers, its lower and upper limits, and an on/off flag from
 * the base class. Values are clamped once, at construction, so every later read stays within the
 * limits.
 */
using System;

namespace sellarel.nive2.effects
{
    /// <summary>
    /// スイッチャブル整数配列プロパティ
    /// </summary>
    public class SwitchableIntArrayProperty : SwitchablePropertyBase
    {
        private readonly int[] _values;
        private readonly int _minValue;
        private readonly int _maxValue;

        public SwitchableIntArrayProperty(string propertyName, int[] values, bool valid, int minValue, int maxValue)
            : base(propertyName, valid)
        {
            // With minValue 0 and maxValue 50, 99 becomes 50 and -3 becomes 0. If minValue exceeds
            // maxValue, Math.Min runs last and every value becomes maxValue.
            this._minValue = minValue;
            this._maxValue = maxValue;
            // Each value is clamped into the limits; the edit control leaves that to the property.
            this._values = Array.ConvertAll(values, (v) => Math.Min(Math.Max(v, minValue), maxValue));
        }

        public int[] Values
        {
            get { return this._values; }
        }

        public int MinValue
        {
            get { return this._minValue; }
        }

        public int MaxValue
        {
            get { return this._maxValue; }
        }

        public override string ToString()
        {
            // An empty array gives an empty string.
            return string.Join(SwitchableIntListPropertyEditControl.DefaultSeparator, this._values);
        }
    }
}
