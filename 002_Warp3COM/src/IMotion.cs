/*
 * Declares a COM-callable motion contract where every member has a fixed DispId from 1 to 30, so
 * late-bound clients call by number rather than by name. Per-axis members take an integer address
 * as their first argument. Most members report through a bool return, and readings come back
 * either as a return value or through ref parameters. The Description attributes add design-time
 * text only and do not change binding.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// No InterfaceType is set, so COM interop exposes this as a dual interface; changing the Guid or a
/// DispId breaks clients already bound to the old values.
/// </summary>
[Guid("E457546A-4877-4EAA-AA6F-E358F8E5D876")]
public interface IMotion
{
    #region function declare
    #region tag simulate function
    /// <summary>
    /// The getter and setter share DispId 1 and differ only by invoke kind.
    /// </summary>
    [DispId(1)]
    bool SimulationMode { [Description("property SimulationMode")]get; [Description("property SimulationMode")]set; }
    #endregion //tag simulate function

    #region Pro-N function

    [Description("method CheckDriveReady")]
    [DispId(2)]
    bool CheckDriveReady(int lngAddress);
    [Description("method ClearEmgStop")]
    [DispId(3)]
    bool ClearEmgStop();
    [Description("method DisableDrive")]
    [DispId(4)]
    bool DisableDrive(int lngAddress);
    [Description("method GetInput")]
    [DispId(5)]
    bool GetInput(int lngAddress, int lngPort, ref bool bState);
    [Description("method GetPos")]
    [DispId(6)]
    int  GetPos(int lngAddress);
    [Description("method HomeAxis")]
    [DispId(7)]
    bool HomeAxis(int lngAddress, short intDirection, double dblVelocity, double dblAccel, double dblDecel, int lngTimeout, bool bHomeOnLimit);
    [Description("method IsNodeIdle")]
    [DispId(8)]
    bool IsNodeIdle(int lngAddress);
    [Description("method MoveAbsolute")]
    [DispId(9)]
    bool MoveAbsolute(int lngAddress, int lngPos, double dblVelocity, double dblAccel, double dblDecel, double dblJerk);
    [Description("method MoveConstant")]
    [DispId(10)]
    bool MoveConstant(int lngAddress, double dblVelocity, double dblAccel, double dblDecel, double dblJerk);
    [Description("method MoveRelative")]
    [DispId(11)]
    bool MoveRelative(int lngAddress, int lngPos, double dblVelocity, double dblAccel, double dblDecel, double dblJerk);
    [Description("method OpenPort")]
    [DispId(12)]
    bool OpenPort(short intPortNumber, int lngBaud);
    [Description("method ResetDrive")]
    [DispId(13)]
    bool ResetDrive(int lngAddress);
    [Description("method SetEmgStop")]
    [DispId(14)]
    bool SetEmgStop();
    [Description("method SetOutput")]
    [DispId(15)]
    bool SetOutput(int lngAddress, int lngPort, bool bState);
    [Description("method StopAll")]
    [DispId(16)]
    bool StopAll();
    [Description("method StopAxis")]
    [DispId(17)]
    bool StopAxis(int lngAddress);
    [Description("method MoveToPosLimit")]
    [DispId(18)]
    bool MoveToPosLimit(int lngAddress, double dblVelocity, double dblAccel, double dblDecel);
    [Description("method MoveToNegLimit")]
    [DispId(19)]
    bool MoveToNegLimit(int lngAddress, double dblVelocity, double dblAccel, double dblDecel);
    [Description("method GetAxisEnable")]
    [DispId(20)]
    bool GetAxisEnable(int lngAddress);
    [Description("method SetAxisEnable")]
    [DispId(21)]
    void SetAxisEnable(int lngAddress, bool newVal);
    [DispId(22)]
    [IndexerName("AxisInit")]
    bool this[[In] int iParam] { [Description("property AxisInit")]get; }
    [DispId(23)]
    [Description("method SetFilterParam")]
    bool SetFilterParam(int lngAddress, short Kp, short Ki, short Kd, short Kaff, short Kvff, int Ilim, short Dtime);
    [Description("method InitAxisFromFile")]
    [DispId(24)]
    bool InitAxisFromFile(int lngAddress, string strFileName, bool bReset);
    [DispId(25)]
    [Description("method LoadParamFromFile")]
    bool LoadParamFromFile(int lngAddress, string strFileName);
    [Description("method GetOutputStatus")]
    [DispId(26)]
    bool GetOutputStatus(int lngAddress, ref int lngStatus);
    [Description("method ClearFaults")]
    [DispId(27)]
    bool ClearFaults(int lngAddress);
    [Description("method MoveAbsoluteEx")]
    [DispId(28)]
    bool MoveAbsoluteEx(int lngAddress, int lngPos,ushort intProfileMode, double dblVelocity, double dblAccel, double dblDecel, double dblJerk);
    [Description("method MoveRelativeEx")]
    [DispId(29)]
    bool MoveRelativeEx(int lngAddress, int lngPos,ushort intProfileMode, double dblVelocity, double dblAccel, double dblDecel, double dblJerk);
    [Description("method BackOffLimit")]
    [DispId(30)]
    bool BackOffLimit(int lngAddress, int Dir, double dblVelocity);
    #endregion //Pro-N function
    #endregion //function declare
}
