using System;
using Warp3COM;

/// <summary>
/// Does what a COM client program of AxisCtrl does: open the port, home axis 0, move it, use the
/// mapped I/O and close the port, printing each result.
/// </summary>
public static class Program
{
    private const int Axis = 0;
    private const int MappedIOAddress = 15;

    // Velocity, acceleration and deceleration are in the controller's units (counts per cycle
    // times 65536), as a COM client passes them.
    private const double Velocity = 200000.0;
    private const double Accel = 500.0;

    public static int Main()
    {
        var axisCtrl = new AxisCtrl();
        Console.WriteLine("GetVersion: " + axisCtrl.GetVersion());
        bool opened = axisCtrl.OpenPort(1, 115200);
        Console.WriteLine("OpenPort: " + opened);
        if (!opened)
        {
            return 1;
        }

        Console.WriteLine("HomeAxis: " + axisCtrl.HomeAxis(Axis));
        Console.WriteLine("MoveAbsolute: " + axisCtrl.MoveAbsolute(Axis, 5000, Velocity, Accel, Accel, 0.0));
        int polls = 0;
        while (!axisCtrl.IsNodeIdle(Axis))
        {
            polls++;
            System.Threading.Thread.Sleep(50);
        }
        Console.WriteLine("IsNodeIdle: true after " + polls + " polls");
        Console.WriteLine("GetPos: " + axisCtrl.GetPos(Axis));

        Console.WriteLine("SetOutput: " + axisCtrl.SetOutput(MappedIOAddress, 0, true));
        int outputStatus = 0;
        axisCtrl.GetOutputStatus(MappedIOAddress, ref outputStatus);
        Console.WriteLine("GetOutputStatus: " + outputStatus);
        bool input = false;
        Console.WriteLine("GetInput: " + axisCtrl.GetInput(MappedIOAddress, 0, ref input) + ", state " + input);
        Console.WriteLine("SetOutput line 40: " + axisCtrl.SetOutput(MappedIOAddress, 40, true));
        Console.WriteLine("GetInput line 40: " + axisCtrl.GetInput(MappedIOAddress, 40, ref input));
        Console.WriteLine("InitAxisFromFile: " + axisCtrl.InitAxisFromFile(1, "Axis1.XML", false));

        Console.WriteLine("ClosePort: " + axisCtrl.ClosePort());
        return 0;
    }
}
