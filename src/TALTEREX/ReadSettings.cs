using System;


 
namespace TALTEREX
{
    /// <summary>
    /// Helper class to read values from storage. If value exists then that value is returned otherwise
    /// a previous value (which is guaranteed to exist for each type).
    /// </summary>
    class ReadSettings
    {
        //temp value is used to remember last good value...
        static int TempInt32;
        /// <summary>
        /// Each TempX holds the Var from the latest call that reached the conversion. A failing
        /// call may return that value instead of its own Var.
        /// </summary>
        static double TempDouble;
        static float TempFloat;
        static bool TempBool;
        static Common.GridType TempGridType;
        static SmoothingType TempSmoothingType;
        static Common.GateTrigger TempGateTrigger;
        static string TempString;


        /// <summary>
        /// Get a value from the databse, and return as a string
        /// </summary>
        /// <param name="Var"></param>
        /// <param name="Row"></param>
        public static string Get_String(string Var, Object Row)
        {
            try
            {
                // Returns Row as text; on an exception it returns the Var passed in.
                TempString = Var;
                Var = Convert.ToString(Row);
                return Var;
            }
            catch (Exception)
            {
                Var = TempString;
                return Var;
            }
        }
        public static int Get_Int32(int Var, Object Row)
        {
            try
            {
                int Test;
                // Row is read as text; a value that does not parse as an integer returns Var.
                // Example: "42" gives 42, while "4.2" returns Var unchanged.
                if (!Int32.TryParse(Convert.ToString(Row), out Test)) {
                    return Var;
                }
                if (Row != DBNull.Value)
                {
                    TempInt32 = Var;
                    Var = Convert.ToInt32(Row);
                    return Var;
                }
                else
                {
                    // Returns the Var of an earlier call, not this call's Var.
                    Var = TempInt32; //restore previous value
                    return Var;
                }
                
            }
            catch (Exception)
            {
                Var = TempInt32; //restore previous value
                return Var;
            }
        }
        public static double Get_Double(double Var, Object Row)
        {
            try
            {
                // For DBNull this returns the Var passed in.
                if (Row != DBNull.Value)
                {
                    TempDouble = Var;
                    Var = Convert.ToDouble(Row);
                    return Var;
                }
                else
                {
                    return Var; //keep this call's default
                }
            }
            catch (Exception)
            {
                Var = TempDouble; //restore previous value
                return Var;
            }
        }
        public static float Get_Float(float Var, Object Row)
        {
            try
            {
                TempFloat = Var;
                // Parsed as a double and then narrowed, so precision beyond float is lost; for
                // example, "0.1" becomes 0.1f.
                Var = (float)Convert.ToDouble(Row);
                return Var;
            }
            catch (Exception)
            {
                Var = TempFloat; //restore previous value
                return Var;
            }
        }
        public static bool Get_Boolean(bool Var, Object Row)
        {
            try
            {
                TempBool = Var;
                // Accepts "True" or "false" text in any case, and numbers (0 is false). Text such
                // as "1" throws and returns Var.
                Var = Convert.ToBoolean(Row);
                return Var;
            }
            catch (Exception)
            {
                Var = TempBool; //restore previous value
                return Var;
            }
        }
        public static Common.GridType Get_GridType(Common.GridType Var, Object Row)
        {
            try
            {
                TempGridType = Var;
                // Enum.Parse is case-sensitive and also accepts numeric text, even a number that
                // names no member. A null Row throws and returns Var.
                Var = (Common.GridType)Enum.Parse(typeof(Common.GridType), Row.ToString());
                return Var;
            }
            catch (Exception)
            {
                Var = TempGridType; //restore previous value
                return Var;
            }
        }
        public static SmoothingType Get_SmoothingType(SmoothingType Var, Object Row)
        {
            try
            {
                TempSmoothingType = Var;
                // Same parsing rules as Get_GridType.
                Var = (SmoothingType)Enum.Parse(typeof(SmoothingType), Row.ToString());
                return Var;
            }
            catch (Exception)
            {
                Var = TempSmoothingType; //restore previous value
                return Var;
            }
        }
        public static Common.GateTrigger Get_GateLogicType(Common.GateTrigger Var, Object Row)
        {
            try
            {
                TempGateTrigger = Var;
                // Same parsing rules as Get_GridType.
                Var = (Common.GateTrigger)Enum.Parse(typeof(Common.GateTrigger), Row.ToString());
                return Var;
            }
            catch (Exception)
            {
                Var = TempGateTrigger; //restore previous value
                return Var;
            }
        }
    }
}
