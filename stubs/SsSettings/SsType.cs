// Stand-in for the settings library (SsSettings.SsType<T>): a boxed setting value, XML-serialisable.
using System;

namespace SsSettings
{
    [Serializable]
    public class SsType<T>
    {
        public T Value { get; set; }

        public SsType()
        {
        }

        public SsType(T value)
        {
            Value = value;
        }

        public override string ToString()
        {
            return Value?.ToString();
        }
    }
}
