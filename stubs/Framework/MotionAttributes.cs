// Framework replacement: a small working stand-in for the motion-controller framework's motion
// attributes, which carry a motion's name and description.
using System;

namespace com.ootii.Actors.AnimationControllers
{
    /// <summary>
    /// Friendly name of a motion.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class MotionNameAttribute : Attribute
    {
        public string Value { get; }

        public MotionNameAttribute(string rValue)
        {
            Value = rValue;
        }
    }

    /// <summary>
    /// Description of a motion.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class MotionDescriptionAttribute : Attribute
    {
        public string Value { get; }

        public MotionDescriptionAttribute(string rValue)
        {
            Value = rValue;
        }
    }
}
