using Ionic.Zip;
using System;
using System.Data;
using System.Linq;
using garsaTra.Logging;
using System.Windows.Forms;


namespace garsaTra.Common
{
    /// <summary>
    /// Offsets auto-lunch rows (type 2) against hours worked on the same day. Flags are static, so
    /// calls running at the same time would overwrite each other's settings.
    /// </summary>
    public class AutoLunchRollUp
    {
        private static Boolean _rollUpStopDate = false;
        private static Boolean _exportIncompleteRecords = false;

        /// <summary>
        /// ProcessAutoLunch
        /// </summary>
        /// <param name="AutoLunchDataTable">DataTable to search</param>
        /// <param name="RollUpStopDate"></param>
        /// <returns></returns>
        public static DataTable ProcessAutoLunch(DataTable AutoLunchDataTable, Boolean RollUpStopDate, Boolean ExportIncompleteRecords)
        {
            DataTable dt = AutoLunchDataTable;

            _rollUpStopDate = RollUpStopDate;
            _exportIncompleteRecords = ExportIncompleteRecords;

            string searchStr;
            string sort;
            string subStr;

            /*Changed the select to select the records in the following order to lower the # of search loops. 
             * --Sort and Search on WorkDate/Employee/Site
             *   If  CurrRow Regular, or OT1, or OT2 or  <> 0.0 
             *   to to in the datatable then find recods that match these critria 
             *   update the CurrRow and set Regular,OT1, or OT2 of found record to 0.0 
             *   Subtract CurrRow  Regular,OT1, or OT2 from found record. 
             *     If found rocord Regular, OT1, OT2 == 0.0 
             *         set the counters ot teh AutoLucnh roecord. Reg.OT1, OT2 = 0.0 and exit from the loop  -- we are done
             *     Else if there are more record goto  Fild -- loop to find next match
             *    Else we are done.
             * --Sort and Search on WorkDate/Employee
             *   If  CurrRow Regular, or OT1, or OT2 or  <> 0.0
             *   to to in the datatable then find recods that match these critria
             *   update the CurrRow and set Regular,OT1, or OT2 of found record to 0.0 
             *   Subtract CurrRow  Regular,OT1, or OT2 from found record.
             *     If found rocord Regular, OT1, OT2 = 0.0 
             *         set the counters ot teh AutoLucnh roecord. Reg.OT1, OT2 = 0.0 and exit from the loop  -- we are done
             *     Else if there are more record goto  Fild -- loop to find next match
             *     
             */

            // Loop auto lunch rows that are not yet processed
            foreach (DataRow row in dt.Select("TimeRecordTypeID = 2 AND PolicyStatus <> 0 AND Processed = 0"))
            {
                //-- Sort and Search on WorkDate/Employee/SiteID
                searchStr = "WorkDate = '" + Convert.ToDateTime(row["WorkDate"]).ToString("yyyy-MM-dd") + "' AND EmployeeGUID = '" + row["EmployeeGUID"].ToString() + "' AND StartSiteGUID = '" + row["StartSiteGUID"].ToString() + "'";
                sort = "Timespan DESC";
                subStr = "TimeRecordTypeID <> 2 AND HoursWorked > 0 AND " + searchStr + " AND StartActivityGUID = '" + row["StartActivityGUID"].ToString() + "'";
                DataRow[] rows = dt.Select(subStr, sort);
                
                // Deductions are expected as negative Regular, OT1 and OT2 amounts. Null values
                // stop the whole run, and rows already changed stay changed.
                if ((row["Regular"] == DBNull.Value) || (row["OT2"] == DBNull.Value) || (row["OT1"] == DBNull.Value))
                {
                    throw new Exception("Auto Lunch Rollup Policy Error. Please re-apply policies in TimeSummit for selected records!");
                }

                decimal amountToPayBackRegular = Convert.ToDecimal(row["Regular"]);
                decimal amountToPayBackOT1 = Convert.ToDecimal(row["OT1"]);
                decimal amountToPayBackOT2 = Convert.ToDecimal(row["OT2"]);

                // Offsets are drawn from the largest Timespan first. Match order is: same site and
                // activity, then same site with another activity, then other sites.
                if (rows.GetUpperBound(0) > -1)
                {
                    foreach (DataRow rowCharge in rows)
                    {
                        //Check if the target records for processing exist.
                        if (amountToPayBackRegular != (decimal)0.0 || amountToPayBackOT1 != (decimal)0.0 || amountToPayBackOT2 != (decimal)0.0)
                        {
                            CombineAutoLunchRecord(rowCharge, row, ref amountToPayBackRegular, ref amountToPayBackOT1, ref amountToPayBackOT2);
                        }
                    }
                }

                //-- Check So that only in the events that the AMT to pay back is not enough do we perform the Work Date/Employee/ only scenario.
                //-- Check if anything still exists in amountToPayBackRegular
                if (amountToPayBackRegular != (decimal)0.0 || amountToPayBackOT1 != (decimal)0.0 || amountToPayBackOT2 != (decimal)0.0)
                {
                    //-- Sort and Search for regular scenario
                    sort = "Timespan DESC";
                    subStr = "TimeRecordTypeID <> 2 AND HoursWorked > 0 AND " + searchStr + " AND StartActivityGUID <> '" + row["StartActivityGUID"].ToString() + "'";
                    rows = dt.Select(subStr, sort);
                    if (rows.GetUpperBound(0) > -1)
                    {
                        foreach (DataRow rowCharge in rows)
                        {
                            //Check if the target records for processing exist.
                            if (amountToPayBackRegular != (decimal)0.0 || amountToPayBackOT1 != (decimal)0.0 || amountToPayBackOT2 != (decimal)0.0)
                            {
                                CombineAutoLunchRecord(rowCharge, row, ref amountToPayBackRegular, ref amountToPayBackOT1, ref amountToPayBackOT2);
                            }
                        }
                    }
                }

                //Search the same work date and employee at other sites
                if (amountToPayBackRegular != (decimal)0.0 || amountToPayBackOT1 != (decimal)0.0 || amountToPayBackOT2 != (decimal)0.0)
                {
                    sort = "Timespan DESC";
                    // Neither the WorkDate text nor the GUID values are escaped; a quote in a
                    // value would break the filter.
                    subStr = "TimeRecordTypeID <> 2 AND HoursWorked > 0 AND  WorkDate = '" + Convert.ToDateTime(row["WorkDate"]).ToString("yyyy-MM-dd") + "' AND EmployeeGUID = '" + row["EmployeeGUID"].ToString() + "' AND StartSiteGUID <> '" + row["StartSiteGUID"].ToString() + "'";
                    rows = dt.Select(subStr, sort);
                    if (rows.GetUpperBound(0) > -1)
                    {
                        foreach (DataRow rowCharge in rows)
                        {
                            //Check if the target records for processing exist.
                            if (amountToPayBackRegular != (decimal)0.0 || amountToPayBackOT1 != (decimal)0.0 || amountToPayBackOT2 != (decimal)0.0)
                            {
                                CombineAutoLunchRecord(rowCharge, row, ref amountToPayBackRegular, ref amountToPayBackOT1, ref amountToPayBackOT2);
                                
                            }
                        }
                    }

                }

                // Only a row reduced to zero on every bucket is marked processed. Anything left
                // over flags Error and leaves Processed as it was.
                if (amountToPayBackRegular == (decimal)0.0 && amountToPayBackOT1 == (decimal)0.0 && amountToPayBackOT2 == (decimal)0.0)
                {
                    //Checking to make sure there is no left over hours to update in auto lunch record. If end up with zero for the hours for each category, 
                    //hide from the UI view and export file.
                    row["Processed"] = true;
                }
                else
                {
                    //Auto lunch can not be adjusted.
                    Log.Verbose("Auto Lunch Rollup processing error.");
                    row["Error"] = 1;
                }
            }
            return dt;
        }

        /// <summary>
        /// UpdateAutoLunchExportStatus
        /// </summary>
        /// <param name="dt">DataTable</param>
        public static void UpdateAutoLunchExportStatus(DataTable dt)
        {
            //If rolled up records are being exported then we need to mark this as exported.
            foreach (DataRow AutoLunchRow in dt.Select("TimeRecordTypeID = 2"))
            {
               // Uses the last row this lunch was rolled into. Rows that were never rolled up
               // match nothing and are skipped.
               DataRow[] rows = dt.Select("TimeRecordGUID = '" + AutoLunchRow["RollUpRow"] + "'");
                if (rows.GetUpperBound(0) > -1)
                {
                    if (Convert.ToInt32(AutoLunchRow["Error"]) == 0)
                    {
                        // Copies the Exported flag from that target row onto the lunch row.
                        AutoLunchRow["Exported"] = Convert.ToBoolean(rows[0]["Exported"]);
                    }
                    else
                    {
                        Log.Verbose("Update Auto Lunch processing either returned no items or auto lunch value can not be fully adjusted.");
                    }
                }
            }
        }

        /// <summary>
        /// CombineAutoLunchRecord
        /// </summary>
        /// <param name="TargetRow">DataRow</param>
        /// <param name="AutoLunchRow">DataRow</param>
        /// <param name="AutoLunchRegular">decimal</param>
        /// <param name="AutoLunchOT1">decimal</param>
        /// <param name="AutoLunchOT2">decimal</param>
        private static void CombineAutoLunchRecord(DataRow TargetRow, DataRow AutoLunchRow, ref decimal AutoLunchRegular, ref decimal AutoLunchOT1, ref decimal AutoLunchOT2)
        {
            if ((TargetRow["Regular"] == DBNull.Value) || (TargetRow["OT2"] == DBNull.Value) || (TargetRow["OT1"] == DBNull.Value))
            {
                throw new Exception("Auto Lunch Rollup Policy Error. Please re-apply policies in TimeSummit for selected records!");
            }

            //If the policy was special we don't know if it was regular or OT. In a perfect world the actual regular time
            //would get exported but not worried about special policies. For specials the min hrs worked would be adjusted (if premium was found).
            //If "both" premium and min hr worked policy was used then we would down OT ratyher then getting stuck with decimals.
            if (Convert.ToInt32(TargetRow["PolicyStatus"]) == 0)
            {
                //If non normal the distrubution pool is all work hrs and based off special policy hours added.
                decimal priorHours = AutoLunchRegular;
                TargetRow["HoursWorked"] = ProcessAutoLunchColumnValue( Convert.ToDecimal(TargetRow["HoursWorked"]), Convert.ToDecimal(AutoLunchRow["HoursWorked"]), ref AutoLunchRegular);

                if (_rollUpStopDate == true)
                {
                    // Moves StopDate by the amount just absorbed, which is the balance owed before
                    // this row minus what is still owed (a negative number). The hours balance is
                    // kept in the Regular balance.
                    TargetRow["StopDate"] = Convert.ToDateTime(TargetRow["StopDate"]).AddHours(Convert.ToDouble(priorHours - AutoLunchRegular));
                }
            }
            else
            {
                // Each bucket is touched only while it still owes hours (it is negative), so a
                // zero OT bucket never adds time back.
                if (AutoLunchRegular < (decimal)0.0)
                {
                    //assuming if hrs worked is 0 and only min hrs worked then the record is already 0
                    //condition check was added for special only scenarios.
                    decimal priorRegular = AutoLunchRegular;
                    TargetRow["Regular"] = ProcessAutoLunchColumnValue(Convert.ToDecimal(TargetRow["Regular"]), Convert.ToDecimal(AutoLunchRow["Regular"]), ref AutoLunchRegular);
                    if (_rollUpStopDate == true)
                    {
                        TargetRow["StopDate"] = Convert.ToDateTime(TargetRow["StopDate"]).AddHours(Convert.ToDouble(priorRegular - AutoLunchRegular));
                    }
                }

                //Changed rule to make sure an OT value of 0 results in no add back to the Auto Lunch.
                if (AutoLunchOT1 < (decimal)0.0)
                {
                    decimal priorOT1 = AutoLunchOT1;
                    TargetRow["OT1"] = ProcessAutoLunchColumnValue(Convert.ToDecimal(TargetRow["OT1"]), Convert.ToDecimal(AutoLunchRow["OT1"]), ref AutoLunchOT1);
                    if (_rollUpStopDate == true)
                    {
                        TargetRow["StopDate"] = Convert.ToDateTime(TargetRow["StopDate"]).AddHours(Convert.ToDouble(priorOT1 - AutoLunchOT1));
                    }
                }
                //Changed rule to make sure an OT value of 0 results in no add back to the Auto Lunch.
                if (AutoLunchOT2 < (decimal)0.0)
                {
                    decimal priorOT2 = AutoLunchOT2;
                    TargetRow["OT2"] = ProcessAutoLunchColumnValue(Convert.ToDecimal(TargetRow["OT2"]), Convert.ToDecimal(AutoLunchRow["OT2"]), ref AutoLunchOT2);
                    if (_rollUpStopDate == true)
                    {
                        TargetRow["StopDate"] = Convert.ToDateTime(TargetRow["StopDate"]).AddHours(Convert.ToDouble(priorOT2 - AutoLunchOT2));
                    }
                }

                AutoLunchRow["RollUpRow"] = TargetRow["TimeRecordGUID"];
            
                // Targets reduced to zero in every bucket are marked processed too, which hides
                // them as well.
                if(Convert.ToInt32(TargetRow["TimeRecordTypeID"]) != 2 && Convert.ToInt32(TargetRow["PolicyStatus"]) != 0 
                    && Convert.ToDecimal(TargetRow["Regular"]) == (decimal)0.00 && 
                   Convert.ToDecimal(TargetRow["OT1"]) == (decimal)0.00 && Convert.ToDecimal(TargetRow["OT2"]) == (decimal)0.00)
                {
                    TargetRow["Processed"] = true;
                }
            }

         }

        /// <summary>
        /// ProcessAutoLunchColumnValue
        /// </summary>
        /// <param name="WorkAmt">decimal</param>
        /// <param name="LunchAmt">decimal</param>
        /// <param name="AlvAmt">decimal</param>
        /// <returns>decimal type value</returns>
        private static decimal ProcessAutoLunchColumnValue(decimal WorkAmt, decimal LunchAmt, ref decimal AlvAmt)
        {
            if (WorkAmt > decimal.Zero)
            {
               if (WorkAmt <= Math.Abs(AlvAmt))
                    {
                        decimal diff = WorkAmt;
                        WorkAmt = (decimal)0.0;
                        // LunchAmt is a local copy, so these changes never reach the caller.
                        LunchAmt = LunchAmt + diff;
                        AlvAmt = AlvAmt + diff;
                    }
                    else
                    {
                        WorkAmt = WorkAmt + AlvAmt;
                        AlvAmt = (decimal)0.0;
                        LunchAmt = (decimal)0.0;
                    }
            }

            return WorkAmt;
        }

   }
}
