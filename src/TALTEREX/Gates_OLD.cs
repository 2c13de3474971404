/*
 * Keeps a shared array of gate records in Common.GateList that grows by one on each add and
 * shrinks by one on each remove. AddGate fills a reused record with caller values plus fixed
 * defaults, then places it in a new last slot. RemoveGate rebuilds the array without the chosen
 * index. InitialiseGates or ClearAllGates must create the array before the other methods read its
 * length.
 */
using System;
using System.Collections.Generic;
using TALTEREX;
using System.Drawing;
using Microsoft.DirectX;

namespace TALTEREX
{
    class Gates_OLD
    {
        /// <summary>
        /// Scratch record reused by every AddGate call, which overwrites the fields it sets before
        /// storing it.
        /// </summary>
        CommonEnums.Gate TempGate;

        public void InitialiseGates()
        {
            // Starts with two default entries, so the count begins at 2.
            Common.GateList = new CommonEnums.Gate[2];
        }

        public void ClearAllGates()
        {
            Common.GateList = new CommonEnums.Gate[0];
        }

        public int GetCount()
        {
            return Common.GateList.Length;
        }

        public void AddGate(String moniker, GateType GateType, float CurrentMeasurment, int IndexofGateToMeasureFrom, Color Colour, Vector2[] GatePosition, TrackingGate TrackingGate, int width)
        {
            TempGate.CurrentMeasurment = CurrentMeasurment;
            TempGate.GateType = GateType;
            TempGate.Name = moniker;
            TempGate.GateCoordinates = GatePosition;
            TempGate.IndexofGateToMeasureFrom = IndexofGateToMeasureFrom;
            TempGate.Colour = Colour;
            TempGate.ColourARGB = Colour.ToArgb();
            TempGate.UseGate = true;
            TempGate.isTrackingGate = TrackingGate;
            // These settings are fixed defaults, not parameters.
            TempGate.SelectedGateThickness = 1;
            TempGate.Velocity = 5.96f;
            TempGate.FlankOffset = 0;
            TempGate.DynamicPeakSelection = 20;
            TempGate.FlankToSelect = 1;
            TempGate.Width = width;

            //Add the gate to the list
            CommonEnums.Gate[] tempArray = new CommonEnums.Gate[Common.GateList.Length + 1];
            // Old entries keep their indices; with three gates the new one lands at index 3.
            Common.GateList.CopyTo(tempArray, 0);
            Common.GateList = new CommonEnums.Gate[tempArray.Length];
            tempArray.CopyTo(Common.GateList, 0);
            Common.GateList[Common.GateList.Length - 1] = TempGate; //Add to last element of array
        }

        public Boolean RemoveGate(int GateIndex)
        {
            try
            {
                // On an empty list the negative length throws, which is caught and returns false.
                CommonEnums.Gate[] tempArray = new CommonEnums.Gate[Common.GateList.Length - 1];

                int tempCount = 0;
                // Indices 0 and 1 can never be removed. Removing index 2 from four gates keeps 0,
                // 1 and 3.
                if (GateIndex >= 2)
                {
                    //Copy everything except the selected gate over to temp list
                    for (int i = 0; i < Common.GateList.Length; i++)
                    {
                        // An index past the end overfills tempArray and throws, so the list stays
                        // unchanged and false is returned.
                        if (GateIndex != i)
                        {
                            tempArray[tempCount] = Common.GateList[i];
                            tempCount++;
                        }
                    }

                    //Copy over the rest
                    Common.GateList = new CommonEnums.Gate[tempArray.Length];
                    tempArray.CopyTo(Common.GateList, 0);

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception exception)
            {
                return false;
            }
        }
    }
}
