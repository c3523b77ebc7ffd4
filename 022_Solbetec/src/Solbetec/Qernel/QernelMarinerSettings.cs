/*
 * Holds the display options for a chart view (presentation style, scale factors, depth thresholds,
 * show/hide toggles and the lists of hidden view and text groups) and tracks in one dirty flag
 * whether any of them changed. Most setters OR an old-versus-new comparison into that flag, so it
 * stays set until ResetChangedFlag clears it. ShowViewGroup and ShowTextGroup do the same for the
 * hidden lists, and a few setters route through them. Serialize and Deserialize store the settings
 * as a tagged, versioned binary record in one fixed field order. Clone and Copy duplicate an
 * instance while giving it its own lists.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Solbetec.Qernel
{
    /// <summary>
    /// This class manages the settings of an QernelMariner.
    /// </summary>
    public class QernelMarinerSettings : ICloneable, IDisposable
    {
        /// <summary>
        /// Number of the first stream layout, which ends after the hidden text group list.
        /// </summary>
        private static int Version_1 = 1;
        /// <summary>
        /// Version 2 adds ShowOverRadar at the end of the stream, version 3 Tide after it.
        /// </summary>
        private static int CurrentVersion = 3;

        #region Enumerations
        /// <summary>
        /// Stored in the stream as the member's Int32 value (Base 0, Standard 1, Other 2), so
        /// reordering members changes how saved streams are read back.
        /// </summary>
        public enum ViewClasses
        {
            Base,
            Standard,
            Other
        }

        /// <summary>
        /// Members carry explicit numbers, and those numbers are what the hidden text list stores
        /// and serializes. Last takes the next number after NationalLanguageText, which is 32.
        /// </summary>
        public enum TextGroups
        {
            ClearanceBearingName = 11,
            PositionNames = 21,
            LightDescription = 23,
            Notes = 24,
            SeabedNature = 25,
            GeographicNames = 26,
            MagneticVariationSweptDepth = 27,
            BerthNumber = 29,
            NationalLanguageText = 31,
            Last
        }

        /// <summary>
        /// Written to the stream as its Int32 value (Simplified 0, Traditional 1, Modern 2), so
        /// member order is part of the stored format.
        /// </summary>
        public enum Presentations
        {
            Simplified,
            Traditional,
            Modern
        }

        /// <summary>
        /// Each member's fixed code is what the hidden view list stores and what Serialize writes
        /// as an Int32. Changing a code makes previously saved streams hide a different group, or a
        /// value no member names.
        /// </summary>
        public enum ViewGroups
        {
           Cursor                                   = 11010,    // cursor
           ScaleBar                                 = 11030,    // scale bar
           NorthArrow                               = 11040,    // north arrow
           NoData                                   = 11050,    // no data
           DataLimit                                = 11060,    // data limit

           LandArea                                 = 12010,    // land area
           DangersAboveWater                        = 12200,    // dangers above water
           Bridge                                   = 12210,    // bridge
           ShoreLine                                = 12400,    // shore line
           CoastLine                                = 12410,    // coast line
           Dock                                     = 12420,    // dock

           SafetyContour                            = 13010,    // safety contour
           DepthArea                                = 13030,    // depth area

           DangersUnderWater                        = 14010,    // dangers under water

           TrafficLane                              = 15010,    // traffic lane
           RecommendedTrafficLane                   = 15020,    // recommended traffic lane
           RadioCallingInPoint                      = 15060,    // radio calling in point

           Buoy                                     = 17010,    // buoy
           LightVessel                              = 17011,    // light vessel
           Beacon                                   = 17020,    // beacon

           UnknownObject                            = 21010,    // unknown object
           OversScale                               = 21030,    // overs scale
           GeoNames                                 = 21060,    // geo names

           CoastalFeatures                          = 22010,    // coastal features
           RadarConspicuous                         = 22210,    // radar conspicuous
           VisualConspicuous                        = 22220,    // visual conspicuous
           BuiltUpArea                              = 22240,    // built up area

           AreaAboveSafetyContour                   = 23010,    // area above safety contour
           SweptArea                                = 23030,    // swept area

           SeabedDangers                            = 24010,    // seabed dangers

           LeadingLine                              = 25010,    // leading line
           RecommendedTrack                         = 25020,    // recommended track
           FerryRoute                               = 25030,    // ferry route
           RadarLine                                = 25040,    // radar line

           RestrictedArea                           = 26010,    // restricted area
           FerryRouteArea                           = 26040,    // ferry route area
           CautionArea                              = 26050,    // caution area
           InformationArea                          = 26200,    // information area
           FishingGround                            = 26210,    // fishing ground
           AnchorageArea                            = 26220,    // anchorage area
           PipelineArea                             = 26230,    // pipeline area
           DumpingGround                            = 26240,    // dumping ground
           CargoTranshipment                        = 26250,    // cargo transhipment area

           Daymark                                  = 27025,    // daymark
           DirectionBuoyage                         = 27040,    // direction of buoyage
           Topmarks                                 = 27050,    // topmarks
           Light                                    = 27070,    // light
           FogSignal                                = 27080,    // fog signal
           Radar                                    = 27200,    // radar
           Racon                                    = 27210,    // racon
           RadarReflector                           = 27230,    // radar reflector

           PilotBoarding                            = 28010,    // pilot boarding
           SignalStation                            = 28020,    // signal station

           DataQuality                              = 31010,    // data quality
           NauticalPublication                      = 31020,    // nautical publication
           Annotations                              = 31021,    // text description
           Information                              = 31030,    // information region
           ScaleCoverage                            = 31040,    // scale and coverage
           MagneticInformation                      = 31080,    // magnetic information

           Hills                                    = 32010,    // hills
           Vegetation                               = 32030,    // vegetation
           Water                                    = 32050,    // water
           Tideway                                  = 32070,    // tideway
           ConspicuousShore                         = 32220,    // conspicuous features
           Airport                                  = 32240,    // airport
           Roads                                    = 32250,    // roads
           Power                                    = 32270,    // power

           HarbourFacility                          = 32410,    // harbour facility
           DistanceMark                             = 32430,    // distance mark
           BerthingFacility                         = 32440,    // berthing facility
           Gridiron                                 = 32460,    // gridiron

           Soundings                                = 33010,    // soundings
           DepthContours                            = 33020,    // depth contours
           DepthContourLabels                       = 33021,    // depth contour labels, used to toggle contour line labels
           WaterTurbulence                          = 33040,    // water turbulence
           TidalInformation                         = 33050,    // tidal information
           CurrentInformation                       = 33060,    // current information

           SeabedNature                             = 34010,    // seabed nature
           SpringWeed                               = 34020,    // spring and weed
           FisheryObjects                           = 34040,    // fishery objects
           SafeSeabed                               = 34050,    // safe seabed
           SubmarineCables                          = 34070,    // submarine cables

           ContinentalShelf                         = 36010,    // continental shelf area
           HarbourArea                              = 36020,    // harbour area
           FisheryZone                              = 36040,    // fishery zone
           ContiguousZone                           = 36050,    // contiguous zone

           RadarStation                             = 38010,    // radar station
           CoastguardStation                        = 38030,    // coastguard station
           SmallCraftFacilities                     = 38210     // small craft facilities
        }
        #endregion

        // members
        bool _changed;

        /// <summary>
        /// Each settings field below is read and written through a property of the same name. Most
        /// of those setters set the dirty flag only when the new value differs from the stored one.
        /// </summary>
        ViewClasses _viewClass;
        Presentations _presentation;
        double _areaTransparency;
        bool _showShallowPattern;
        bool _useSCAMIN;                  // toggles the use of a scale minimum visibility attribute
        bool _showSymbolizedAreaBoundaries;
        bool _showOverRadar;

        /// <summary>
        /// Multipliers stored exactly as assigned, with no range check; the constructor starts all
        /// three at 1.0.
        /// </summary>
        double _iconScaleFactor;
        double _lineScaleFactor;
        double _textScaleFactor;
        bool _showFullLengthSectorLightLines;
        bool _showCellBorders;
        bool _showInformationPoints;
        bool _showLightDescription;
        bool _showShallowSoundings;
        bool _showDeepSoundings;
        bool _showTwoShades;

        /// <summary>
        /// Depth thresholds. The constructor sets shallow 5, deep 25, safety contour 20, safety
        /// depth 20 and intertidal 0, and no setter compares them with each other.
        /// </summary>
        double _shallowContour;
        double _deepContour;
        double _safetyContour;
        double _safetyDepth;
        double _intertidalContour;
        /// <summary>
        /// Read back only from streams of version 3 or later.
        /// </summary>
        double _tide;

        /// <summary>
        /// A group counts as hidden when it is in the list and visible when it is absent. The Show
        /// methods add an entry only if it is not already there, but Deserialize,
        /// SetDefaultHiddenGroups and direct list access can add duplicates.
        /// </summary>
        List<ViewGroups> _hiddenViewGroups;
        List<TextGroups> _hiddenTextGroups;

        /// <summary>
        /// The seven text groups that ShowPlaceNamesLabels reads and toggles as one unit;
        /// LightDescription and ClearanceBearingName are not part of it.
        /// </summary>
        static TextGroups[] PlaceNameLabels = new TextGroups[]
        {
            TextGroups.PositionNames,
            TextGroups.Notes,
            TextGroups.SeabedNature,
            TextGroups.GeographicNames,
            TextGroups.MagneticVariationSweptDepth,
            TextGroups.BerthNumber,
            TextGroups.NationalLanguageText
        };

        /// <summary>
        /// Initializes a new instance of the QernelMarinerSettings class.
        /// </summary>
        public QernelMarinerSettings()
        {
            // Fields are assigned directly rather than through the properties, so setting up the
            // defaults leaves the changed flag false.
            _changed = false;

            _viewClass = ViewClasses.Other;
            _presentation = Presentations.Traditional;
            _areaTransparency = 1.0;
            _showShallowPattern = false;
            _useSCAMIN = false;
            _showSymbolizedAreaBoundaries = true;
            _showOverRadar = false;

            _iconScaleFactor = 1.0;
            _lineScaleFactor = 1.0;
            _textScaleFactor = 1.0;
            _showFullLengthSectorLightLines = false;
            _showCellBorders = false;
            _showInformationPoints = false;
            _showLightDescription = false;
            _showShallowSoundings = true;
            _showDeepSoundings = true;
            _showTwoShades = false;

            _shallowContour = 5.0;
            _deepContour = 25.0;
            _safetyContour = 20.0;
            _safetyDepth = 20.0;
            _intertidalContour = 0.0;
            _tide = 0.0;

            // Both lists start empty, so every group is visible until SetDefaultHiddenGroups, a
            // Show call or Deserialize hides some.
            _hiddenViewGroups = new List<ViewGroups>();
            _hiddenTextGroups = new List<TextGroups>();
        }

        public virtual object Clone()
        {
            // The shallow copy includes the changed flag, so a clone of a modified instance also
            // reports Changed as true.
            QernelMarinerSettings o = MemberwiseClone() as QernelMarinerSettings;

            // MemberwiseClone shares the list references, so fresh lists are built here. Without
            // them, hiding a group on the clone would also hide it on the original.
            o._hiddenViewGroups = new List<ViewGroups>(_hiddenViewGroups);
            o._hiddenTextGroups = new List<TextGroups>(_hiddenTextGroups);

            return o;
        }

        /// <summary>
        /// Layout: the tag string (BinaryWriter prefixes it with its length, 1 + 20 bytes), an
        /// Int32 version, enums as Int32, doubles as 8 bytes and bools as 1 byte. Each list is an
        /// Int32 count followed by Int32 entries. A default instance with both lists empty comes to
        /// 132 bytes, and each hidden group adds 4.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            // Deserialize compares the first string it reads against this tag and returns false on
            // any mismatch.
            writer.Write("QernelMarinerSettings");
            writer.Write(CurrentVersion);

            // Enums go out as their Int32 values, so the member numbers are part of the stored
            // format.
            writer.Write((int)_viewClass);
            writer.Write((int)_presentation);
            writer.Write(_areaTransparency);
            writer.Write(_showShallowPattern);
            writer.Write(_useSCAMIN);
            writer.Write(_showSymbolizedAreaBoundaries);

            writer.Write(_iconScaleFactor);
            writer.Write(_lineScaleFactor);
            writer.Write(_textScaleFactor);
            writer.Write(_showFullLengthSectorLightLines);
            writer.Write(_showCellBorders);
            writer.Write(_showInformationPoints);
            writer.Write(_showLightDescription);
            writer.Write(_showShallowSoundings);
            writer.Write(_showDeepSoundings);
            writer.Write(_showTwoShades);

            writer.Write(_shallowContour);
            writer.Write(_deepContour);
            writer.Write(_safetyContour);
            writer.Write(_safetyDepth);
            writer.Write(_intertidalContour);

            // Each list is written as a count followed by one Int32 per entry, in list order and
            // including any duplicates.
            writer.Write(_hiddenViewGroups.Count);
            foreach (ViewGroups group in _hiddenViewGroups)
            {
                writer.Write((int)group);
            }

            writer.Write(_hiddenTextGroups.Count);
            foreach (TextGroups group in _hiddenTextGroups)
            {
                writer.Write((int)group);
            }

            // These are written last so the version 1 layout stays a prefix of the current one.
            // Any new field must be appended after them, with CurrentVersion raised and a matching
            // version check added in Deserialize.
            writer.Write(_showOverRadar);
            writer.Write(_tide);
        }

        /// <summary>
        /// On a tag mismatch this returns false without assigning any field, though the tag string
        /// has already been consumed from the reader. On a match, fields are read in exactly
        /// Serialize's order and assigned directly, so the changed flag is untouched. A stream that
        /// ends early makes BinaryReader throw EndOfStreamException after the earlier fields are
        /// already overwritten.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Deserialize(BinaryReader reader)
        {
            string head = reader.ReadString();
            if (head.Equals("QernelMarinerSettings"))
            {
                // Versions 2 and 3 each append one field, read only when the stream's version
                // has it. A stream with a version above CurrentVersion is read with the current
                // layout, and anything it adds after Tide stays unread in the reader.
                int version = reader.ReadInt32();

                _viewClass = (ViewClasses)reader.ReadInt32();
                _presentation = (Presentations)reader.ReadInt32();
                _areaTransparency = reader.ReadDouble();
                _showShallowPattern = reader.ReadBoolean();
                _useSCAMIN = reader.ReadBoolean();
                _showSymbolizedAreaBoundaries = reader.ReadBoolean();

                _iconScaleFactor = reader.ReadDouble();
                _lineScaleFactor = reader.ReadDouble();
                _textScaleFactor = reader.ReadDouble();
                _showFullLengthSectorLightLines = reader.ReadBoolean();
                _showCellBorders = reader.ReadBoolean();
                _showInformationPoints = reader.ReadBoolean();
                _showLightDescription = reader.ReadBoolean();
                _showShallowSoundings = reader.ReadBoolean();
                _showDeepSoundings = reader.ReadBoolean();
                _showTwoShades = reader.ReadBoolean();

                _shallowContour = reader.ReadDouble();
                _deepContour = reader.ReadDouble();
                _safetyContour = reader.ReadDouble();
                _safetyDepth = reader.ReadDouble();
                _intertidalContour = reader.ReadDouble();

                // Clearing first makes the stream's entries replace the current ones instead of
                // adding to them. The enum cast accepts any Int32, so an unknown code is kept as
                // an unnamed value.
                _hiddenViewGroups.Clear();
                // A count of zero or below runs no iterations and leaves the list empty.
                int count = reader.ReadInt32();
                for (int i = 0; i < count; ++i)
                {
                    _hiddenViewGroups.Add((ViewGroups)reader.ReadInt32());
                }

                _hiddenTextGroups.Clear();
                count = reader.ReadInt32();
                for (int i = 0; i < count; ++i)
                {
                    _hiddenTextGroups.Add((TextGroups)reader.ReadInt32());
                }

                // For a version 1 stream neither field is read, so ShowOverRadar and Tide keep
                // whatever this instance held before the call. A version 2 stream does the same
                // for Tide only.
                if (version > 1)
                {
                    _showOverRadar = reader.ReadBoolean();
                }
                if (version > 2)
                {
                    _tide = reader.ReadDouble();
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Appends the three groups to whatever is already hidden, without the presence check that
        /// ShowViewGroup makes and without setting the changed flag. Calling it twice therefore
        /// lists each group twice.
        /// </summary>
        public void SetDefaultHiddenGroups()
        {
            _hiddenViewGroups.Add(ViewGroups.OversScale);
            _hiddenViewGroups.Add(ViewGroups.Information);
            _hiddenViewGroups.Add(ViewGroups.DataQuality);
        }

        public void Copy(QernelMarinerSettings source)
        {
            // The flag is set before any property, so Changed is true afterwards even when source
            // already matches this instance. A null source throws NullReferenceException on the
            // next line, after the flag is already set.
            _changed = true;

            // Values go through the property setters, so ShowInformationPoints and
            // ShowLightDescription also edit the hidden lists here.
            ViewClass = source._viewClass;
            Presentation = source._presentation;
            AreaTransparency = source._areaTransparency;
            ShowShallowPattern = source._showShallowPattern;
            UseSCAMIN = source._useSCAMIN;
            ShowSymbolizedAreaBoundaries = source._showSymbolizedAreaBoundaries;

            IconScaleFactor = source._iconScaleFactor;
            LineScaleFactor = source._lineScaleFactor;
            TextScaleFactor = source._textScaleFactor;
            ShowFullLengthSectorLightLines = source._showFullLengthSectorLightLines;
            ShowCellBorders = source._showCellBorders;
            ShowInformationPoints = source._showInformationPoints;
            ShowLightDescription = source._showLightDescription;
            ShowShallowSoundings = source._showShallowSoundings;
            ShowDeepSoundings = source._showDeepSoundings;
            ShowTwoShades = source._showTwoShades;

            ShallowContour = source._shallowContour;
            DeepContour = source._deepContour;
            SafetyContour = source._safetyContour;
            SafetyDepth = source._safetyDepth;
            IntertidalContour = source._intertidalContour;
            Tide = source._tide;

            // Assigned through the field, like the lists below.
            _showOverRadar = source._showOverRadar;

            // The lists are replaced after the properties are set. This order matters because the
            // ShowInformationPoints and ShowLightDescription setters above also edit the hidden
            // groups, and this step overwrites those edits with the source's lists.
            _hiddenViewGroups.Clear();
            // If source is this same instance, the Clear above has already emptied the shared
            // list, so the count is zero and the hidden groups end up empty. The same holds for
            // the text list.
            if (source._hiddenViewGroups.Count > 0)
            {
                _hiddenViewGroups.AddRange(source._hiddenViewGroups);
            }

            _hiddenTextGroups.Clear();
            if (source._hiddenTextGroups.Count > 0)
            {
                _hiddenTextGroups.AddRange(source._hiddenTextGroups);
            }
        }

        /// <summary>
        /// Gets/Sets a value indicating whether any settings have changed.
        /// </summary>
        [XmlIgnore()]
        public bool Changed
        {
            // The U1 marshalling attributes here and on the other bool members make the value
            // cross native interop as a single byte.
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _changed; }
            // Assigning false is ignored once the flag is set. After construction,
            // ResetChangedFlag is the only member that clears it.
            [param: MarshalAs(UnmanagedType.U1)]
            set { if (!_changed) _changed = value; }
        }

        public ViewClasses ViewClass
        {
            get { return _viewClass; }
            // Pattern shared by the tracked setters: the comparison result is ORed into the flag.
            // For example, with ViewClass at Other, assigning Other leaves the flag as it was, and
            // assigning Base sets it. Assigning Other again afterwards still leaves it true.
            set { _changed |= _viewClass != value; _viewClass = value;}
        }

        public Presentations Presentation
        {
            get { return _presentation; }
            set { _changed |= _presentation != value; _presentation = value; }
        }

        public double AreaTransparency
        {
            get { return _areaTransparency; }
            // Stored with no range check; the constructor's default is 1.0. Because NaN never
            // equals itself, assigning NaN sets the flag on every assignment.
            set { _changed |= _areaTransparency != value; _areaTransparency = value; }
        }

        public bool ShowShallowPattern
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _showShallowPattern; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { _changed |= _showShallowPattern != value; _showShallowPattern = value; }
        }

        /// <summary>
        /// Gets/Sets whether to use the SCAMIN(Scale Minimum) attribute to display objects
        /// in an appropriate scale.
        /// </summary>
        public bool UseSCAMIN
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _useSCAMIN; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { _changed |= _useSCAMIN != value; _useSCAMIN = value; }
        }

        /// <summary>
        /// Setting for displaying symbolized area boundaries.
        /// </summary>
        public bool ShowSymbolizedAreaBoundaries
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _showSymbolizedAreaBoundaries; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { _changed |= _showSymbolizedAreaBoundaries != value; _showSymbolizedAreaBoundaries = value; }
        }

        /// <summary>
        /// Gets/Sets whether the symbols are draw over or under the radar images.
        /// </summary>
        public bool ShowOverRadar
        {
            // Written to the stream from version 2 on; the constructor sets it to false.
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _showOverRadar; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { _showOverRadar = value; }
        }

        /// <summary>
        /// Icon multiplier stored as given; the constructor's default is 1.0.
        /// </summary>
        public double IconScaleFactor
        {
            get { return _iconScaleFactor; }
            set { _changed |= _iconScaleFactor != value; _iconScaleFactor = value; }
        }

        public double LineScaleFactor
        {
            get { return _lineScaleFactor; }
            set { _changed |= _lineScaleFactor != value; _lineScaleFactor = value; }
        }

        /// <summary>
        /// Gets/Sets the scale factor that is used with text.
        /// </summary>
        public double TextScaleFactor
        {
            get { return _textScaleFactor; }
            // Like the icon and line factors, the value is kept without validation, and only a
            // different value marks a change.
            set { _changed |= _textScaleFactor != value; _textScaleFactor = value; }
        }

        public bool ShowFullLengthSectorLightLines
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _showFullLengthSectorLightLines; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { _changed |= _showFullLengthSectorLightLines != value; _showFullLengthSectorLightLines = value; }
        }

        public bool ShowCellBorders
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _showCellBorders; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { _changed |= _showCellBorders != value; _showCellBorders = value; }
        }

        public bool ShowInformationPoints
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _showInformationPoints; }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                _changed |= _showInformationPoints != value;
                _showInformationPoints = value;
                // Keeps ViewGroups.Information in step with this flag, and ShowViewGroup runs its
                // own change check. Trace: the default is false but Information is not hidden.
                // Assigning false then changes nothing on the line above, yet ShowViewGroup adds
                // Information to the hidden list and sets the flag.
                ShowViewGroup(ViewGroups.Information, value);
            }
        }

        /// <summary>
        /// Setting to show/hide the description of lights.
        /// </summary>
        public bool ShowLightDescription
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _showLightDescription; }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                _changed |= _showLightDescription != value;
                _showLightDescription = value;
                // Keeps TextGroups.LightDescription in step with this flag. Because ShowTextGroup
                // checks the list separately, the flag can be set here even when the bool value
                // itself did not change.
                ShowTextGroup(TextGroups.LightDescription, value);
            }
        }

        public bool ShowShallowSoundings
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _showShallowSoundings; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { _changed |= _showShallowSoundings != value; _showShallowSoundings = value; }
        }

        public bool ShowDeepSoundings
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _showDeepSoundings; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { _changed |= _showDeepSoundings != value; _showDeepSoundings = value; }
        }

        public bool ShowTwoShades
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _showTwoShades; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { _changed |= _showTwoShades != value; _showTwoShades = value; }
        }

        /// <summary>
        /// Threshold stored as given; the constructor's default is 5.0.
        /// </summary>
        public double ShallowContour
        {
            get { return _shallowContour; }
            set { _changed |= _shallowContour != value; _shallowContour = value; }
        }

        /// <summary>
        /// Threshold stored as given; the constructor's default is 25.0.
        /// </summary>
        public double DeepContour
        {
            get { return _deepContour; }
            set { _changed |= _deepContour != value; _deepContour = value; }
        }

        /// <summary>
        /// Defaults to 20.0, the same value SafetyDepth starts with, and is set independently of
        /// it.
        /// </summary>
        public double SafetyContour
        {
            get { return _safetyContour; }
            set { _changed |= _safetyContour != value; _safetyContour = value; }
        }

        public double SafetyDepth
        {
            get { return _safetyDepth; }
            set { _changed |= _safetyDepth != value; _safetyDepth = value; }
        }

        /// <summary>
        /// Defaults to 0.0, and like the other thresholds is written in every stream version.
        /// </summary>
        public double IntertidalContour
        {
            get { return _intertidalContour; }
            set { _changed |= _intertidalContour != value; _intertidalContour = value; }
        }

        /// <summary>
        /// Defaults to 0.0; Deserialize reads it only from version 3 streams.
        /// </summary>
        public double Tide
        {
            get { return _tide; }
            set { _changed |= _tide != value; _tide = value; }
        }

        /// <summary>
        /// Returns the live list, so callers' edits take effect at once but never touch the changed
        /// flag. The setter replaces the reference without copying the list or marking a change.
        /// </summary>
        public List<ViewGroups> HiddenViewGroups
        {
            get { return _hiddenViewGroups; }
            set { _hiddenViewGroups = value; }
        }

        /// <summary>
        /// Read-only reference to the live list; entries added or removed through it do not set the
        /// changed flag.
        /// </summary>
        public List<TextGroups> HiddenTextGroups
        {
            get { return _hiddenTextGroups; }
        }

        /// <summary>
        /// Gets/Sets whether to show geographic place name labels.
        /// </summary>
        public bool ShowPlaceNamesLabels
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // True only when none of the seven place-name groups is hidden. For example, if
                // only Notes is hidden, the getter returns false, although six of the groups are
                // still shown.
                foreach (TextGroups g in PlaceNameLabels)
                {
                    if (_hiddenTextGroups.Contains(g))
                        return false;
                }

                return true;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                // Compares against the combined getter, then lets each ShowTextGroup call add its
                // own check. With only Notes hidden, assigning false changes nothing on this line,
                // but hiding PositionNames and the rest sets the flag.
                _changed |= value != ShowPlaceNamesLabels;
                foreach (TextGroups g in PlaceNameLabels)
                {
                    ShowTextGroup(g, value);
                }
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool ViewGroupVisible(ViewGroups group)
        {
            // A group is visible exactly when the hidden list does not contain it.
            return !_hiddenViewGroups.Contains(group);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool TextGroupVisible(TextGroups group)
        {
            // Same membership test as ViewGroupVisible, against the hidden text list.
            return !_hiddenTextGroups.Contains(group);
        }

        public void ShowViewGroup(ViewGroups group, [MarshalAs(UnmanagedType.U1)]bool show)
        {
            // show equals Contains exactly when the call alters the list: showing a hidden group
            // or hiding a visible one. Showing a visible group or hiding a hidden one leaves the
            // flag as it was.
            _changed |= show == _hiddenViewGroups.Contains(group);
            if (show)
            {
                // Remove drops only the first match. A group listed twice, for example after
                // Deserialize, stays hidden after one show call.
                _hiddenViewGroups.Remove(group);
            }
            else
            {
                // The presence check keeps a group from being listed twice by repeated hide calls.
                if (!_hiddenViewGroups.Contains(group))
                {
                    _hiddenViewGroups.Add(group);
                }
            }
        }

        public void ShowTextGroup(TextGroups group, [MarshalAs(UnmanagedType.U1)]bool show)
        {
            // Same rule as ShowViewGroup: the flag is set only when the call actually adds or
            // removes an entry.
            _changed |= show == _hiddenTextGroups.Contains(group);
            if (show)
            {
                // Only the first occurrence is removed, so a duplicated text group needs one show
                // call per copy to become visible.
                _hiddenTextGroups.Remove(group);
            }
            else
            {
                if (!_hiddenTextGroups.Contains(group))
                {
                    _hiddenTextGroups.Add(group);
                }
            }
        }

        public void ResetChangedFlag()
        {
            // Clears the flag unconditionally, whatever state the settings are in. Nothing else
            // clears it once it has been set.
            _changed = false;
        }

        #region IDisposable Support
        /// <summary>
        /// Nothing in this class needs releasing, so the body is empty. Being virtual, it can be
        /// overridden to release a subclass's resources.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
        }

        public void Dispose()
        {
            // In this class, disposing changes no field, so the settings can still be read and
            // serialized afterwards.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
