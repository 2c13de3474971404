using System;

namespace TALTEREX {
    class Maths {
        // Return the angle between two vectors on a plane
        // The angle is from vector 1 to vector 2, positive anticlockwise
        // The result is between -pi -> pi
        public static double get_angle_between_two_vectors_Z_Y(double ax, double ay, double bx, double by, bool return_Degrees) {
            double dotp = ax * bx + ay * by;
            double Hyp1 = Math.Sqrt(Math.Pow(ax, 2.0) + Math.Pow(ay, 2.0));
            double Hyp2 = Math.Sqrt(Math.Pow(bx, 2.0) + Math.Pow(by, 2.0));

            // Acos only gives 0..pi, so the sign comes from the next step. A zero-length vector
            // makes the divisor 0 and the result NaN.
            double angle = Math.Acos(dotp / (Hyp1 * Hyp2));

            // The sign of the cross product sets the direction. For example a=(1,0),
            // b=(0,1) gives +pi/2, and b=(0,-1) gives -pi/2 because the turn is clockwise.
            if (ax * by - ay * bx < 0) angle *= -1.0;

            // 360/(2*pi) converts radians to degrees, so pi becomes 180.
            if (return_Degrees) angle *= (360.0 / (2.0 * Math.PI));

            return angle;
        }

        // Return the angle between two vectors on a plane
        // The angle is from vector 1 to vector 2, positive anticlockwise
        // The result is between -pi -> pi
        public static double get_angle_between_two_vectors_X_Y(double ax, double ay, double bx, double by, bool return_Degrees) {
            double dotp = ax * bx + ay * by;
            double Hyp1 = Math.Sqrt(Math.Pow(ax, 2.0) + Math.Pow(ay, 2.0));
            double Hyp2 = Math.Sqrt(Math.Pow(bx, 2.0) + Math.Pow(by, 2.0));

            // The body matches the Z_Y version, so it follows the same rules: NaN for a zero
            // vector, with the sign taken from the cross product.
            double angle = Math.Acos(dotp / (Hyp1 * Hyp2));

            if (ax * by - ay * bx < 0) angle *= -1.0;

            if (return_Degrees) angle *= (360.0 / (2.0 * Math.PI));

            return angle;
        }

           
        public struct RollPitchYaw {
            public double Roll;
            public double Pitch;
            public double Yaw;
        }

        public static RollPitchYaw get_Roll_Picth_Yaw(double Accel_X, double Accel_Y, double Accel_Z) {
            RollPitchYaw Values = new RollPitchYaw();

            //roll: Rotation around the X-axis. -180 deg <= roll <= 180 deg 
            //pitch: Rotation around the Y-axis. -180 deg <= pitch <= 180 deg 
            //yaw: Rotation around the Z-axis. -180 deg <= yaw <= 180 deg 

            // The following equasions are valid for 90 degree rotation

            if (Accel_Y >= 0) {
                // Atan keeps the result in -pi/2..pi/2. When Accel_Y is negative, the result is
                // mirrored and shifted by pi so that roll reaches past 90 degrees.
                Values.Roll = Math.Atan(Accel_X / Math.Sqrt(Math.Pow(Accel_Z, 2.0) + Math.Pow(Accel_Y, 2.0)));
            }
            else {
                // For example, if Accel_Y < 0 and Accel_X = 0, roll is pi.
                Values.Roll = -Math.Atan(Accel_X / Math.Sqrt(Math.Pow(Accel_Z, 2.0) + Math.Pow(Accel_Y, 2.0))) + Math.PI;
            }

            // All results are in radians. If X, Y and Z are all 0, this is 0/0 and gives NaN.
            Values.Yaw = Math.Atan(Accel_Z / Math.Sqrt(Math.Pow(Accel_X, 2.0) + Math.Pow(Accel_Y, 2.0)));
            // If Accel_Y is 0, the division gives +/-infinity and Atan returns +/-pi/2. Pitch
            // stays within -pi/2..pi/2.
            Values.Pitch = Math.Atan(Math.Sqrt(Math.Pow(Accel_X, 2.0) + Math.Pow(Accel_Z, 2.0)) / Accel_Y);

            return Values;
        }


        // Math.Sin(ax) etc takes angle as radians

        // X: Roll - Around Accel_X
        // Y: Pitch - Around Accel_Y
        // Z: Yaw - Around Accel_Z
    }
}
