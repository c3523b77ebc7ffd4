using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

/// <summary>
/// Managed wrapper around a native sensor handle.
/// </summary>
public unsafe partial class NativeSensor: IDisposable
{
    #region Members
    /// <summary>Pointer to the unmanaged memory</summary>
    private NativeSystemHandle* MCppPtr;
    #endregion
    #region Native methods
    private void Release() {
        Destroy();
    }
    /// <summary>
    /// Returns whether the sensor is enabled.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public bool IsEnabled() {
        return NativeModule.IsEnabled(MCppPtr);
    }
    /// <summary>
    /// Returns whether the sensor is open.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public bool IsOpen() {
        return NativeModule.IsOpen(MCppPtr);
    }
    /// <summary>
    /// Returns whether the sensor is closed.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public bool IsClosed() {
        return NativeModule.IsClosed(MCppPtr);
    }
    /// <summary>
    /// Returns whether the sensor provides the given channel.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public bool HasChannel(SensorChannel channel) {
        // The managed value is cast straight to the native channel type, so SensorChannel must
        // keep the native numbering, 0 to 18.
        return NativeModule.HasChannel(MCppPtr, (SensorConstants.ChannelType)channel);
    }
    /// <summary>
    /// Returns whether the sensor supports the given mode.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public bool HasMode(SensorMode mode) {
        // Same cast rule as HasChannel: SensorMode values 0 to 34 must match the native mode
        // numbering.
        return NativeModule.HasMode(MCppPtr, (SensorConstants.ModeType)mode);
    }
    /// <summary>
    /// Resets the sensor settings.
    /// </summary>
    public void ResetSettings() {
        // The settings block starts 216 bytes into the native handle. This offset must follow the
        // native layout exactly.
        NativeModule.ResetSettings((NativeSettings*)((byte*)MCppPtr + 216));
    }
    /// <summary>
    /// Starts the sensor.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public bool Start() {
        // Every start passes 0 as the second native argument.
        return NativeModule.Start(MCppPtr, 0);
    }
    /// <summary>
    /// Returns whether the sensor is running.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public bool IsRunning() {
        return NativeModule.IsRunning(MCppPtr);
    }
    /// <summary>
    /// Returns the count reported by the sensor.
    /// </summary>
    public int GetCount() {
        return NativeModule.GetCount(MCppPtr);
    }
    /// <summary>
    /// Returns whether the sensor header is valid.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public bool IsHeaderValid() {
        // The header starts 4 bytes into the native handle.
        return NativeModule.IsHeaderValid((NativeHeader*)((byte*)MCppPtr + 4));
    }
    #endregion
    #region Memory management
    /// <summary>Dispose the object</summary>
    /// <param name="disposing">Indicate if dispose is called by the developer (true) or by the garbage collector (false)</param>
    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose7([MarshalAs(UnmanagedType.U1)] bool disposing) {
        // The handle is destroyed whatever the disposing flag says.
        Destroy();
    }

    /// <summary>Implementation of the IDisposable.Dispose interface</summary>
    public void Dispose() {
        Dispose7(true);
        GC.SuppressFinalize(this);
    }
    #endregion
}
