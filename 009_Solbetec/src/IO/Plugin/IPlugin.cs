using System;
using System.Reflection;

namespace Solbetec.IO.Plugin
{
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public interface IPlugin
    {
        /// <summary>
        /// event raised when the plugin has been canceled
        /// </summary>
        event EventHandler Canceled;
        /// <summary>
        /// event raised when the plugin has finished its actions
        /// </summary>
        event EventHandler Finished;

        /// <summary>
        /// host interface for the plugin
        /// </summary>
        IPluginHost          Host        { get;set; }
        /// <summary>
        /// plugin information
        /// </summary>
        PluginInformation    Information { get; }
        /// <summary>
        /// commands supported by the plugin
        /// </summary>
        PluginCommands       Commands    { get; }
        /// <summary>
        /// data type(s) supported by the plugin
        /// </summary>
        PluginDataTypes      DataType    { get; }
        /// <summary>
        /// output storage location
        /// </summary>
        string OutputFolder
        {
            // OutputFolder is write-only here: the host can set it but cannot read it back through
            // this interface.
            set;
        }

        /// <summary>
        /// handleParent is passed as a raw IntPtr, and cmdId is a plain int chosen by the caller.
        /// </summary>
        void ExecuteCommand(IntPtr handleParent, int cmdId);
        /// <summary>
        /// Load and Unload report their outcome through the bool result.
        /// </summary>
        bool Load();
        bool Unload();
    } //EOF IPlugin
} //EOF namespace
