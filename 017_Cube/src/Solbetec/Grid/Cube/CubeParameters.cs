using System;
using System.IO;
using System.Runtime.ExceptionServices;
using Solbetec.Xml;


namespace Solbetec.Grid.Cube
{
    /// <summary>
    /// Semantic wrapper for CubeParameters struct.
    /// </summary>
    public partial class CubeParameters : ICloneable, IDisposable
    {
        /// <summary>
        /// Static constructor sets up default values
        /// </summary>
        static CubeParameters()
        {
            // CurrentVersion is always written as the first Int32 of a binary record. Read only
            // compares the leading value with Version1, and any other value is taken as the
            // current layout.
            CurrentVersion = 20140203;
            Version1 = 20130218;
        }

        /// <summary>
        /// Version #1 Cube Parameters Begin Token
        /// </summary>
        private static Int32 Version1;


        /// <summary>
        /// Current Format Cube Paramers Token
        /// </summary>
        private static Int32 CurrentVersion;

        /// <summary>
        /// A description of this parameter set
        /// </summary>
        private String description_;


        /// <summary>
        /// Pointer to native CUBE_PARAMETERS objects
        /// </summary>
        unsafe private NativeParameterBlock* parameters_;

        /// <summary>
        /// Integer view of the native parameter block
        /// </summary>
        unsafe private Int32* Ints
        {
            // Ints and Floats view the same native memory, so each slot has one type. Slots 0 and
            // 2 hold Int32 values and slots 1, 3, 4 and 5 hold Single values. Writing through the
            // wrong view reinterprets the bits.
            get { return (Int32*)parameters_; }
        }

        /// <summary>
        /// Floating point view of the native parameter block
        /// </summary>
        unsafe private Single* Floats
        {
            get { return (Single*)parameters_; }
        }


        /// <summary>
        /// Protected implementation of Dispose pattern.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            // The native block is freed on both the Dispose and the finalizer paths, because it is
            // unmanaged memory whichever way this is called.
            Dispose_Safe();
        }

        /// <summary>
        /// Free the managed and unmanaged resources used by this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the native parameter block when the object was not disposed.
        /// </summary>
        ~CubeParameters()
        {
            Dispose(false);
        }

        /// <summary>
        /// Release unmanaged resources but called from unsafe code.
        /// </summary>
        unsafe private void Dispose_Safe()
        {
            // The pointer is set to null after freeing, so a second Dispose or a later finalizer
            // call does nothing.
            NativeParameterBlock* p = parameters_;
            if (p != null)
            {
                Utils.FreeConfigurationStruct(p);
                parameters_ = null;
            }
        }

        /// <summary>
        /// Read CubeSurface parameters from binary data
        /// </summary>
        unsafe public void Read(BinaryReader reader)
        {
            // A null reader reads nothing, and this object keeps its current values.
            if (reader != null)
            {
                Int32 test = reader.ReadInt32();
                // A Version1 record holds three Int32 and three Double values after the token.
                // They are read only to move past them, and this object's values stay unchanged.
                if (test == CubeParameters.Version1)
                {
                    // skip Version 1 values:
                    reader.ReadInt32();
                    reader.ReadInt32();
                    reader.ReadInt32();
                    reader.ReadDouble();
                    reader.ReadDouble();
                    reader.ReadDouble();
                }
                else
                {
                    // The current layout must match Write: Int32 algorithm, Double, Boolean, then
                    // three Doubles. Each Double is narrowed to Single, so precision beyond float
                    // is lost.
                    CubeResolveAlgorithm temp1 = (CubeResolveAlgorithm)reader.ReadInt32();
                    Ints[0] = (Int32)temp1;
                    Double temp2 = reader.ReadDouble();
                    Floats[1] = (Single)temp2;
                    Int32 temp3 = reader.ReadBoolean() ? 1 : 0;
                    Ints[2] = temp3;
                    Double temp4 = reader.ReadDouble();
                    Floats[3] = (Single)temp4;
                    Double temp5 = reader.ReadDouble();
                    Floats[4] = (Single)temp5;
                    Double temp6 = reader.ReadDouble();
                    Floats[5] = (Single)temp6;
                }
            }
        }

        /// <summary>
        /// Write CubeSurface parameters to binary data
        /// </summary>
        unsafe public void Write(BinaryWriter writer)
        {
            if (writer != null)
            {
                // Floats are widened to Double here, so a Write then Read round trip restores each
                // Single exactly. The Boolean takes one byte.
                writer.Write(CubeParameters.CurrentVersion);
                writer.Write(Ints[0]);
                writer.Write((Double)Floats[1]);
                writer.Write((Ints[2] != 0) ? true : false);
                writer.Write((Double)Floats[3]);
                writer.Write((Double)Floats[4]);
                writer.Write((Double)Floats[5]);
            }
        }

        /// <summary>
        /// Read Xml Parameters from file
        /// </summary>
        unsafe public void ReadXml(string xmlFileName)
        {
            // get a CubeParameters object and deserialize it from the file...
            CubeParameters temp = new XmlSettingsSerializer(xmlFileName).Load("CubeParameters") as CubeParameters;
            // If deserialization yields null or another type, this object stays unchanged. Values
            // are copied slot by slot, so each object keeps its own native block.
            if (temp != null)
            {
                description_ = temp.description_;
                Ints[0] = temp.Ints[0];
                Floats[1] = temp.Floats[1];
                // Any nonzero flag is normalized to 1.
                Ints[2] = (temp.Ints[2] != 0) ? 1 : 0;
                Floats[3] = temp.Floats[3];
                Floats[4] = temp.Floats[4];
                Floats[5] = temp.Floats[5];
            }
        }

        /// <summary>
        /// Write Xml Parameters to file
        /// </summary>
        public void WriteXml(string xmlFileName)
        {
            XmlSettingsSerializer xml = new XmlSettingsSerializer(xmlFileName);
            xml.Store("CubeParameters", this);
        }


        /// <summary>
        /// Parameters object from CubeConfiguration enum.
        /// </summary>
        /// <param name="config">The preset 'configuration' requested.</param>
        /// <param name="customXmlFileName">If used, the Xml file used to define custom parameter set.</param>
        /// <returns>The requested parameters set</returns>
        public static CubeParameters FromConfiguration(CubeConfiguration config, string customXmlFileName)
        {
            switch (config)
            {
                case CubeConfiguration.DeepWater:
                    return DeepWater;
                case CubeConfiguration.ShallowWater:
                    return ShallowWater;
                case CubeConfiguration.Custom:
                    // A Custom request with a null or empty name, or a file that does not exist,
                    // falls back to Default. Every branch returns a new object that the caller
                    // must dispose.
                    if (!String.IsNullOrEmpty(customXmlFileName) &&
                        System.IO.File.Exists(customXmlFileName))
                    {
                        CubeParameters parameters = new CubeParameters();
                        parameters.ReadXml(customXmlFileName);
                        return parameters;
                    }
                    else
                        return Default;
                default:
                    return Default;
            }
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            get { return this.description_; }
            set { description_ = value; }
        }

        /// <summary>
        /// Gets or sets the resolve algorithm.
        /// </summary>
        /// <value>The resolve algorithm.</value>
        unsafe public CubeResolveAlgorithm ResolveAlgorithm
        {
            get { return (CubeResolveAlgorithm)Ints[0]; }
            set { Ints[0] = (Int32)value; }
        }

        /// <summary>
        /// Gets or sets the capture percentage.
        /// </summary>
        /// <value>The capture percentage.</value>
        unsafe public double CapturePercent
        {
            // The value is stored as Single, so for example 0.1 reads back as 0.100000001490116.
            get { return (Double)Floats[1]; }
            set { Floats[1] = (Single)value; }
        }

        /// <summary>
        /// Gets or sets a value indicating that a fixed capture radius should be used?
        /// </summary>
        /// <value>
        ///     <c>true</c> if [used fixed capture radius]; otherwise, <c>false</c>.
        /// </value>
        unsafe public bool UsedFixedCaptureRadius
        {
            // Any nonzero integer reads as true, and the setter only ever writes 0 or 1.
            get { return (Ints[2] != 0) ? true : false; }
            set { Ints[2] = (value) ? 1 : 0; }
        }

        /// <summary>
        /// Gets or sets the fixed capture radius.
        /// </summary>
        /// <value>The fixed capture radius.</value>
        unsafe public double FixedCaptureRadius
        {
            get { return Floats[3]; }
            set { Floats[3] = (Single)value; }
        }

        /// <summary>
        /// Gets or sets the estimated offset.
        /// </summary>
        /// <value>The estimated offset.</value>
        unsafe public double EstimateOffset
        {
            get { return Floats[4]; }
            set { Floats[4] = (Single)value; }
        }


        /// <summary>
        /// Gets or sets the horizontal error scale.
        /// </summary>
        /// <value>The horizontal error scale.</value>
        unsafe public double HorizontalErrorScale
        {
            get { return Floats[5]; }
            set { Floats[5] = (Single)value; }
        }

        /// <summary>
        /// Return the underling cube parameters structure pointer
        /// </summary>
        unsafe public NativeParameterBlock* native
        {
            // This is null after Dispose. A pointer fetched before Dispose then refers to freed
            // memory.
            get { return parameters_; }
        }


        /// <summary>
        /// Static clean properties object. Each call returns a new indendent parameter set.
        /// </summary>
        unsafe public static CubeParameters Default
        {
            get
            {
                // Each call allocates a new native block, and the caller owns and disposes it. The
                // capture percent is given as a percentage, so 5.0 means 5%, not a fraction.
                CubeParameters ret = new CubeParameters();
                ret.description_ = "Default";
                // 5%
                ret.Floats[1] = 5.0f;
                // Not used...
                ret.Floats[3] = 0.5f;
                // Horizontal Error Scale
                ret.Floats[5] = 2.95f;
                // Estimated Offset
                ret.Floats[4] = 4.0f;
                return ret;
            }
        }

        /// <summary>
        /// Static clean properties object. Each call returns a new indendent parameter set.
        /// </summary>
        unsafe public static CubeParameters DeepWater
        {
            get
            {
                // Each call allocates a new native block that the caller must dispose.
                CubeParameters ret = new CubeParameters();
                ret.description_ = "Deep Water";
                // 20%
                ret.Floats[1] = 20.0f;
                // Not used...
                ret.Floats[3] = 2f;
                // Horizontal Error Scale
                ret.Floats[5] = 2.95f;
                // Estimated Offset
                ret.Floats[4] = 3.0f;
                return ret;
            }
        }

        /// <summary>
        /// Static clean properties object. Each call returns a new indendent parameter set.
        /// </summary>
        unsafe public static CubeParameters ShallowWater
        {
            get
            {
                // Each call allocates a new native block that the caller must dispose.
                CubeParameters ret = new CubeParameters();
                ret.description_ = "Shallow Water";
                // 4%
                ret.Floats[1] = 4.0f;
                // Not used...
                ret.Floats[3] = 0.4f;
                // Horizontal Error Scale
                ret.Floats[5] = 0.5f;
                // Estimated Offset
                ret.Floats[4] = 2.0f;
                return ret;
            }
        }
    }

}
