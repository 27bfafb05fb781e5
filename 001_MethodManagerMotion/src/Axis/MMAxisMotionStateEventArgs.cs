/*
 * Carries an axis motion-state change to MMAxisMotionStateEventHandler subscribers; the
 * constructor sets each value once, and private setters keep them fixed afterwards.
 */
using System;

namespace MethodManager.Motion.Axis
{
    public class MMAxisMotionStateEventArgs : EventArgs
    {
        public bool InMotion { get; private set; }

        public string Name { get; private set; }

        public string Message { get; private set; }

        public MMAxisMotionStateEventArgs(bool inMotion, string name, string message)
        {
            InMotion = inMotion;
            Name = name;
            Message = message;
        }
    }
}
