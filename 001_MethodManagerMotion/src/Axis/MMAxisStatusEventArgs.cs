/*
 * Carries one snapshot of axis status to MMAxisStatusEventHandler subscribers: position, velocity,
 * position error and motor current readings, plus state flags and a message.
 */
using System;

namespace MethodManager.Motion.Axis
{
    public class MMAxisStatusEventArgs : EventArgs
    {
        public double Position { get; private set; }

        public double Velocity { get; private set; }

        public double PositionError { get; private set; }

        public double MotorCurrent { get; private set; }

        public bool InMotion { get; private set; }

        public bool EStop { get; private set; }

        public bool StopFlag { get; private set; }

        public bool Ready { get; private set; }

        public bool Error { get; private set; }

        public string Message { get; private set; }

        /// <summary>
        /// Values are read only after construction because every setter is private; callers must
        /// keep the positional order, since four doubles and five bools share types and a swap
        /// compiles silently.
        /// </summary>
        public MMAxisStatusEventArgs(double position, double velocity, double positionError, double motorCurrent, bool inMotion, bool eStop, bool stopFlag, bool ready, bool error, string message)
        {
            Position = position; Velocity = velocity; PositionError = positionError; MotorCurrent = motorCurrent; InMotion = inMotion; EStop = eStop; StopFlag = stopFlag; Ready = ready; Error = error; Message = message;
        }
    }
}
