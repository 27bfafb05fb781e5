using System;

namespace MethodManager.Common
{
    // a component created from its configuration by MMComponentConfiguration.CreateComponentInstance.
    public interface IMMComponent
    {
        event MMTraceMsgDelegate TraceEvent;

        TraceMsgLevel TraceMsgLevel { get; set; }

        string Name { get; }

        void SetComponentConfiguration(IMMComponentConfiguration componentConfiguration);
    }

    // the settings of one component entry of the configuration file.
    public interface IMMComponentConfiguration
    {
        string Name { get; }
        string Type { get; }
        string Assembly { get; }
        string Connection { get; }
        MMComponentConnectionType ConnectionType { get; }
        bool Enabled { get; }
        string IniFile { get; }
        string IniFileFolder { get; set; }
        bool InitializeOnConnect { get; }

        string GetConfigurationValue(string key, string defaultValue = "");
    }

    // the connection a component opens, implemented by MMComponentConnectionHelper.
    public interface IMMComponentConnection
    {
    }

    // a component that offers digital inputs and outputs.
    public interface IMMIOController
    {
    }

    // Entity identifier.
    public interface IMMEntity
    {
        Guid Id { get; }
    }

    public interface IMMAxisSpeed
    {
        double Velocity { get; }
        double Accel { get; }
        double Decel { get; }
        double Jerk { get; }
        double StartVelocity { get; }
        double Cutoff { get; }
    }

    public enum MMComponentConnectionType
    {
        UndefinedComponentConnectionType = 0,
        TCP,
        RS232
    }
}
