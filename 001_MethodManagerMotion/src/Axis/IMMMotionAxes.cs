/*
 * Groups one system's motion axes: lists of pipettor Z, span and plunger axes, plus single X, Y
 * and Z axes.
 */
using System.Collections.Generic;

namespace MethodManager.Motion.Axis
{
    public interface IMMMotionAxes
    {
        IList<IMMAxis> PipettorZAxes { get; set; }

        IList<IMMAxis> PipettorSpanAxes { get; set; }

        IList<IMMAxis> PipettorPlungerAxes { get; set; }

        IMMAxis XAxis { get; set; }

        IMMAxis YAxis { get; set; }

        IMMAxis ZAxis { get; set; }

        List<IMMAxis> GetAllAxes();
    }
}
