using System;

namespace SOLRITRAArc
{
    /// <summary>
    /// ARC scan heads. The underlying number is the head's stand-off in mm: the height of its
    /// curved track above the pipe surface.
    /// </summary>
    public enum ArcModel
    {
        _36To48 = 75
    }
}

namespace TALTEREX
{
    /// <summary>
    /// Geometry of an ARC head on a pipe. The head's track is concentric with the pipe at the
    /// model's stand-off, so a travel of W mm along the track sweeps W / (R + stand-off) radians
    /// and scans that angle times R on the pipe surface of radius R.
    /// </summary>
    public class ArcCompensation
    {
        /// <summary>
        /// Returns the length in mm scanned on the pipe surface for a head travel of scanWidth mm,
        /// and gives the swept angle in degrees in scanAngle.
        /// </summary>
        public double GetPipeScanLength(double scanWidth, double pipeDiameter, SOLRITRAArc.ArcModel model, ref double scanAngle)
        {
            double radius = pipeDiameter / 2;
            double angle = scanWidth / (radius + (int)model);
            scanAngle = angle * 180 / Math.PI;
            return angle * radius;
        }
    }
}
