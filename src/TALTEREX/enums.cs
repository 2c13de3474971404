/*
 * Defines option sets as int-backed enums with implicit values. Each member equals its position
 * counting from zero, so inserting or reordering members renumbers every later one.
 */
namespace TALTEREX
{
    public enum SOLRITRA_Mode
    {
        Full,
        Control_Only,
        Desktop_Edition,
        Multichannel_Probe_Edition

    }

    public enum SmoothingType
    {
        Peak_Average,
        Exponential_Decay,
        Envelope,
        Envelope_With_Smoothing,
        None
    }
    /// <summary>
    /// Rectifier modes as UT.UT.setRectifier holds them (the order of the UT settings list); 3 is RF,
    /// which the rectifiers pass through.
    /// </summary>
    public enum RectifierAction
    {
        /// <summary>
        /// The three modes take the values 0 to 2, so the RF value 3 has no member of its own.
        /// </summary>
        FullWave,
        HalfWave_Positive,
        HalfWave_Negative
    }
    public enum AssetType
    {
        FlatPlate,
        Pipe,
        Tank,
        Vessel,
        General
    }
    public enum GateType
    {
        Peak,
        Flank,
        Fixed,
        Amplitude
    }
    public enum MathOperation
    {
        Subtract,
        Add,
        Min,
        Max
    }
    public enum TimeOutputFormat
    {
        Digital,
        Textual
    }
    public enum StatisticsMode
    {
        Global,
        Area
    }
    public enum EnvelopeType
    {
        /// <summary>
        /// EnvelopeOff is 0, so a default-initialised field reads as off, and No in TrackingGate
        /// works the same way.
        /// </summary>
        EnvelopeOff,
        EnvelopeOn
    }
    public enum TrackingGate
    {
        No,
        Yes
    }
}
