using System;
using System.Collections;
using System.Data;

using garsaTra.Logging;


namespace garsaTra.Policies
{
	public class DataMethods
	{
		public DataMethods()
		{
		}

		/// <summary>
		/// convert DbNullValues to Zero
		/// </summary>
		public static void DbNullToZero(DataRow dr, string HoursWorkedColumn)
		{
			// The overtime code reads these columns with decimal casts, which fail on DBNull, so
			// nulls become zero first.
			if(dr.IsNull("Regular"))
			{
				dr["Regular"] = 0;
			}

			if(dr.IsNull("OT1"))
			{
				dr["OT1"] = 0;
			}

			if(dr.IsNull("OT2"))
			{
				dr["OT2"] = 0;
			}

			if(dr.IsNull(HoursWorkedColumn))
			{
				dr[HoursWorkedColumn] = 0;
			}
		}

		/// <summary>
		/// returns the distinct values from the given DataTable based on the given value;
		/// an optional string array set of columns to also return.
		/// </summary>
		/// <param name="dTable">the DataTable to examine for distinct values.</param>
		/// <param name="valueName">the column name within the given DataTable for the purpose of consolidating.</param>
		/// <param name="AdditionalColumns">any additional columns that should be returned.</param>
		/// <returns>a DataTable containing the distinct value(s) and any additional columns to return.</returns>
		public static System.Data.DataTable GetDistinctValues(System.Data.DataTable dTable, string valueName, params string[] AdditionalColumns)
		{
			Log.Verbose("DataMethods.GetDistinctValues Start");
			// The hashtable is used only for its keys, to tell whether a value has been seen; the
			// stored empty string is unused.
			System.Collections.Hashtable HolderTable = new Hashtable();
			System.Data.DataTable dtDistinctList = new DataTable("DistinctValues");

			//create a structure holding the value column and the additional columns.
			dtDistinctList.Columns.Add(valueName, typeof(string));
			for(int i=0;i<AdditionalColumns.Length;i++)
			{
				// Empty column names are skipped both when building the table and when copying, so
				// the two loops stay in step.
				if(AdditionalColumns[i].Length > 0)
				{
					dtDistinctList.Columns.Add(AdditionalColumns[i], typeof(string));
				}
			}

			foreach(DataRow dRow in dTable.Rows)
			{
				// Only the first row for each value is kept, so additional columns come from that
				// row and later duplicates are dropped. Example: values A, B, A give two rows.
				if(!HolderTable.ContainsKey(dRow[valueName]))
				{
					HolderTable.Add(dRow[valueName],"");
					Log.Information("DataMethods.GetDistinctValues found distinct Value: " + valueName);
					DataRow newRow;
					newRow = dtDistinctList.NewRow();

					newRow[valueName] = dRow[valueName];

					for(int i=0;i<AdditionalColumns.Length;i++)
					{
						if(AdditionalColumns[i].Length > 0)
						{
							newRow[AdditionalColumns[i]] = dRow[AdditionalColumns[i]];
						}
					}
					dtDistinctList.Rows.Add(newRow);
				}
			}

			Log.Verbose("DataMethods.GetDistinctValues End");
			return dtDistinctList;
		}

		/// <summary>
		///  Determines whether the row goes into distinct hour category (Regular/OT1/OT2), or is split between the three;
		///  modifies passed references accordingly.
		/// </summary>
        public static void OTRecordAdjust(DayOTItem OTItem, System.Data.DataRow Dr
			, ref decimal DailyAmt
			, ref decimal DailyTotal
			, ref decimal RegularTotal
			, ref decimal OverTime1Total
			, ref bool OverTime
			, ref bool DoubleOverTime
			)
		{
			//reset the amounts
			Dr["Regular"]=0.0;
			// All three buckets are zeroed first so that amounts from an earlier pass over the
			// same row do not remain.
			Dr["OT1"]=0.0;
			Dr["OT2"]=0.0;

            //if both OT's & double are not being used they all go to their respective destinations based on the rule

            if (OTItem.OT == 0 && OTItem.OT2 < 0)			//OT is zero and not OT2
            {
                Dr["Regular"] = 0.0;
                Dr["OT1"] = Dr["HoursWorked"];
                Dr["OT2"] = 0.0;
                return;
            }

            if (OTItem.OT2 == 0 && OTItem.OT < 0)			//OT2 is zero and not OT
            {
                Dr["Regular"] = 0.0;
                Dr["OT1"] = 0.0;
                Dr["OT2"] = Dr["HoursWorked"];
                return;
            }


            //case where time was entered manually AND it's negative:
            // if the amount is negative (but not an adjustment type) then put it into
            // regular by default
            if (DailyAmt < 0)
            {
                // amt is the running total before this negative entry. Example: total 9, entry -2
                // gives amt 11.
                decimal amt = DailyTotal + System.Math.Abs(DailyAmt);
                decimal value = DailyAmt;

                if (DoubleOverTime)
                {
                    //if these negative hours are pushing total back into OT territory
                    if (System.Math.Abs(DailyAmt) >= (amt - OTItem.OT2Hours))
                    {
                        Dr["Ot2"] = OTItem.OT2Hours - amt;
                        DoubleOverTime = false;
                        value = value - (decimal)Dr["Ot2"];
                    }
                    else
                    {
                        Dr["Ot2"] = value;
                        value = 0.0m;
                    }
                }

                if (OverTime && value < 0)
                {
                    //if these negative hours are pushing total back into OT territory
                    if (System.Math.Abs(DailyAmt) >= (amt - OTItem.OTHours))
                    {
                        Dr["Ot1"] = OTItem.OTHours - amt;
                        OverTime = false;
                        value = value - (decimal)Dr["Ot1"];
                    }
                    else
                    {
                        Dr["Ot1"] = value;
                        value = 0.0m;
                    }
                }

                Dr["Regular"] = value;
                return;
            }


            //normal case: positive amount that's already been counted by the rules above:	 

            if (OverTime && (DailyTotal <= OTItem.OT2Hours || OTItem.OT2 < 0))
            {
                Log.Information("Overtime");
                Dr["OT1"] = DailyAmt;
                Dr["Regular"] = 0;
            }
            else if (DoubleOverTime)
            {
                Log.Information("Double Overtime");
                Dr["OT2"] = DailyAmt;
                Dr["OT1"] = 0;
                Dr["Regular"] = 0;
            }

            else
            {
                // Only the entry that first crosses the OT1 threshold is split. Example: OTHours
                // 8, running total 9, earlier regular 6: OT1 gets 1 and Regular gets 2.
                if (OverTime == false && OTItem.OT >= 0 && OTItem.OTHours < DailyTotal)
                {
                    if (OTItem.OT2 >= 0 && OTItem.OT2Hours < DailyTotal)	//OT2
                    {
                        Dr["OT2"] = DailyTotal - OTItem.OT2Hours;
                        Dr["OT1"] = OTItem.OT2Hours - OTItem.OTHours;
                        Dr["Regular"] = OTItem.OTHours - RegularTotal;
                        DoubleOverTime = true;
                    }
                    else
                    {
                        Dr["OT1"] = DailyTotal - OTItem.OTHours;	//calculate OT1
                        Dr["Regular"] = DailyTotal - (decimal)Dr["OT1"] - RegularTotal;
                    }
                    OverTime = true;

                    Log.Information("Overtime Calculation OT1: {0}, hoursWorked: {1}", Dr["OT1"].ToString(), DailyAmt);
                }

                if (OTItem.OT2Hours >= 0 && DoubleOverTime == false && OTItem.OT2Hours < DailyTotal)
                {
                    if (DailyTotal > OTItem.OT2Hours)	//calculateOT2
                    {
                        Dr["OT2"] = DailyTotal - OTItem.OT2Hours;
                        DoubleOverTime = true;
                    }
                    if (OTItem.OT >= 0)
                    {
                        Dr["OT1"] = DailyAmt - (decimal)Dr["OT2"];
                        Dr["Regular"] = DailyAmt - (decimal)Dr["OT2"] - (decimal)Dr["OT1"];
                    }
                    else if (DailyTotal >= OTItem.OT2Hours && OTItem.OT2Hours > 0 && OTItem.OT > 0)
                    {
                        Dr["OT1"] = DailyAmt - (decimal)Dr["OT2"];
                    }
                    else if (OTItem.OT > 0)
                    {
                        Dr["OT1"] = DailyAmt - (decimal)Dr["OT2"];
                    }
                    else
                    {
                        Dr["Regular"] = DailyAmt - (decimal)Dr["OT2"];
                    }

                    Log.Information("Double Over Calculation OT1: {0}, OT2: {1} hoursWorked: {2}"
                        , Dr["OT1"].ToString(), Dr["OT2"].ToString(), DailyAmt);
                }
            }
            // if there is no OT at all, we just put it in regular
            if ((decimal)Dr["Regular"] == 0 && (decimal)Dr["OT1"] == 0 && (decimal)Dr["OT2"] == 0 && DailyAmt != 0)
            {
                Dr["Regular"] = DailyAmt;
            }

            Log.Information("Regular: {0}", DailyAmt);
        }
	}
}
